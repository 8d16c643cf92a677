/*
 * Dialog that shows a prolongation amount and its costs, each with a description, plus remarks.
 */
namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Pawnshop.Gui.Properties;
    using Ellenia.Pawnshop.Gui.View.Contracts;

    public class ProlongateDetailsViewModel : DialogModel
    {
        private decimal _amount;

        private decimal _costs;

        public ProlongateDetailsViewModel()
            : base(new ProlongateDetailsView())
        {
            // Hiding Save leaves the user no save button, so the dialog only displays values.
            SaveVisible = false;
        }

        public bool Show(decimal amount, string amountDesc, decimal costs, string costsDesc, string remarks)
        {
            Amount = amount;
            AmountDesc = amountDesc;
            Costs = costs;
            CostsDesc = costsDesc;
            Remarks = remarks;
            return Show();
        }

        /// <summary>
        /// AmountDesc, CostsDesc and Remarks raise no change notification, unlike Amount and Costs,
        /// so Show assigns them before the dialog is raised.
        /// </summary>
        public string AmountDesc { get; set; }

        public string CostsDesc { get; set; }

        public string Remarks { get; set; }

        public decimal Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value, () => Amount); }
        }

        public decimal Costs
        {
            get { return _costs; }
            set { SetProperty(ref _costs, value, () => Costs); }
        }
    }
}
