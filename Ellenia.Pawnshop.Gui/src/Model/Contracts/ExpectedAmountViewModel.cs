/*
 * Backs a dialog that shows a description and comment passed in by the caller and collects a
 * decimal Amount from the user.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.Contracts;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
	public class ExpectedAmountViewModel : DialogModel
	{
		public ExpectedAmountViewModel(string description, string comment)
			: base(new ExpectedAmountView())
		{
			Description = description;
			Comment = comment;
		}

		private string _description;
		public string Description
		{
			get { return _description; }
			set { SetProperty(ref _description, value, () => Description); }
		}

		private string _comment;
		public string Comment
		{
			get { return _comment; }
			set { SetProperty(ref _comment, value, () => Comment); }
		}

		/// <summary>
		/// Starts at zero until the user enters a value.
		/// </summary>
		private decimal _amount;
		public decimal Amount
		{
			get { return _amount; }
			set { SetProperty(ref _amount, value, () => Amount); }
		}
	}

}
