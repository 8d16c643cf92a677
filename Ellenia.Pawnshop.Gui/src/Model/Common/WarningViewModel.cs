/*
 * Works out change and shortfall for a payment. Setting ToPay or Payment recomputes Spend, Missing
 * and Visible. SpendMoneyViewModel places a SpendMoney in its view, shows it with an owner window
 * and runs a callback on close.
 */
using System;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.Common;

namespace Ellenia.Pawnshop.Gui.Model.Common
{
	public class SpendMoney : ViewModel
	{
		#region ToPay

		private decimal _toPay;
		public decimal ToPay
		{
			get { return _toPay; }
			set
			{
				SetProperty(ref _toPay, value, () => ToPay);
				Calculate();
			}
		}

		#endregion

		#region Payment

		private decimal _payment;
		public decimal Payment
		{
			get { return _payment; }
			set
			{
				SetProperty(ref _payment, value, () => Payment);
				Calculate();
			}
		}

		/// <summary>
		/// Each result is floored at zero, so at most one of the two is positive. Example: ToPay
		/// 120 and Payment 200 give Spend 80, Missing 0 and Visible false. Payment 100 gives Spend
		/// 0, Missing 20 and Visible true. Equal amounts give Visible false.
		/// </summary>
		private void Calculate()
		{
			Spend = Math.Max(0, Payment - ToPay);
			Missing = Math.Max(0, ToPay - Payment);

			Visible = Spend < Missing;
		}

		#endregion

		#region Spend

		private decimal _spend;
		public decimal Spend
		{
			get { return _spend; }
			set { SetProperty(ref _spend, value, () => Spend); }
		}

		#endregion

		#region Missing

		private decimal _missing;
		public decimal Missing
		{
			get { return _missing; }
			set { SetProperty(ref _missing, value, () => Missing); }
		}

		#endregion

		#region Visible

		private bool _visible;
		public bool Visible
		{
			get { return _visible; }
			set { SetProperty(ref _visible, value, () => Visible); }
		}

		#endregion
	}

	public class SpendMoneyViewModel : DialogModel<SpendMoney>
	{
		public SpendMoneyViewModel(SpendMoney spendMoney) : base(new SpendMoneyView())
		{
			Item = spendMoney;
		}

        /// <summary>
        /// Sets the owner before Show, then attaches a Closed handler that calls closed.
        /// </summary>
        public void Show(System.Windows.Window parent, Action closed)
        {
            View.Owner = parent;
            View.Show();
            View.Closed += (sender, e) =>
            {
                closed();
            };
        }
    }
}
