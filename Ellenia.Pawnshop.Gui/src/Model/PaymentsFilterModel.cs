using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// Filter of the payments register (PaymentsViewModel): the period, and which payments are
    /// listed, 1 loan repayments (PaymentView) or 2 payments of purchase contracts
    /// (PurchasePaymentView).
    /// </summary>
    public class PaymentsFilterModel : PeriodFilterModel
    {
        private int _contractType;

        public PaymentsFilterModel()
        {
            ContractType = 1;
        }

        public int ContractType
        {
            get { return _contractType; }
            set { SetProperty(ref _contractType, value, () => ContractType); }
        }

        public IDictionary<int, string> ContractTypes
        {
            get { return new Dictionary<int, string> { { 1, "spłaty pożyczek" }, { 2, "spłaty umów kupna-sprzedaży" } }; }
        }
    }
}
