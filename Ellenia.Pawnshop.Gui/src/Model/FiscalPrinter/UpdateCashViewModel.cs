/*
 * Collects a cash amount in a dialog whose title the caller passes in. Validation records an error
 * for the amount, and the base validation then gives the page result.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.FiscalPrinter;

namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter
{
	public class UpdateCashViewModel : DialogModel
	{
		private decimal _amount;

		public UpdateCashViewModel(string title) : base(new UpdateCashView())
		{
			Title = title;
		}

		public string Title { get; set; }

		public decimal Amount
		{
			get { return _amount; }
			set { SetProperty(ref _amount, value, () => Amount); }
		}

		protected override bool OnValidate(int page)
		{
			// Zero and negative amounts are rejected.
			Validate(() => Amount, x => x <= 0, "Kwota musi być większa od 0");

			return base.OnValidate(page);
		}
	}
}
