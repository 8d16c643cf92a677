/*
 * Holds one VAT rate row: a symbol, an old value and an editable new value. The new value is kept
 * in two forms that stay in step, a nullable decimal and its text. The text "zw" marks an exempt
 * rate, which is stored as a negative number.
 */
using Ellenia.Core.Gui.Model.Base;
using System;
namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter
{
	public class VatRateViewModel : ViewModel
	{
		private decimal? _newValue;
		private string _newValueText;
		public bool ReadOnly
		{
			get;
			set;
		}
		public string Symbol
		{
			get;
			set;
		}
		public string OldValue
		{
			get;
			set;
		}
		public decimal? NewValue
		{
			get
			{
				return this._newValue;
			}
			// Goes through NewValueText, which parses the text again. For example, 23 becomes
			// "23.00" and then 23 again, while any negative value such as -5 becomes "zw" and is
			// stored as -1.
			set
			{
				this._newValue = value;
				if (!this._newValue.HasValue)
				{
					this.NewValueText = null;
					return;
				}
				if (this._newValue.Value < 0m)
				{
					this.NewValueText = "zw";
					return;
				}
				this.NewValueText = this._newValue.Value.ToString("N2");
			}
		}
		public string NewValueText
		{
			get
			{
				return this._newValueText;
			}
			set
			{
				decimal exemptValue = -1;
				// Empty or unparsable text clears the number, and "zw" in any letter case gives
				// -1.
				base.SetProperty<string>(ref this._newValueText, value, () => this.NewValueText);
				if (string.IsNullOrEmpty(this._newValueText))
				{
					this._newValue = null;
					return;
				}
				if (this._newValueText.ToLower() == "zw")
				{
					this._newValue = new decimal?(exemptValue);
					return;
				}
				decimal parsedValue;
				if (decimal.TryParse(this._newValueText, out parsedValue))
				{
					this._newValue = new decimal?(parsedValue);
					return;
				}
				this._newValue = null;
			}
		}
	}
}
