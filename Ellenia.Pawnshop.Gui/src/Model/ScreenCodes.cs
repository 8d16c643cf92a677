using Ellenia.Pawnshop.Gui.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// Values of the contract filters' PeriodType: the date the period filters on.
    /// </summary>
    public static class PeriodType
    {
        /// <summary>Loans: the due date; purchases: the redemption date.</summary>
        public const int DueDate = 1;
        public const int Current = 1;
        /// <summary>Loans: the settlement date.</summary>
        public const int FromRefundDate = 4;
    }

    /// <summary>
    /// The store the store issue dialog (RemoveThingViewModel) issues from: 1 holds the goods.
    /// </summary>
    public static class OperationType
    {
        public const int Confiscation = 1;
    }

    public static class RemoveBookItemType
    {
        public const int Confiscation = OperationType.Confiscation;
    }

    /// <summary>
    /// Kinds of documents ContractViewer.ShowDocument opens.
    /// </summary>
    public static class DocumentType
    {
        public const int Contract = 1;
    }

    public static class LoanReportType
    {
        public const int Event = DocumentType.Contract;
    }

    /// <summary>
    /// Operations of the purchase payment dialog (PurchaseAddPaymentViewModel).
    /// </summary>
    public static class VoucherType
    {
        public const int PurchasePayment = PurchaseAddPaymentViewModel.PROLONGATE;
        public const int PreliminaryTermination = PurchaseAddPaymentViewModel.CANCEL;
    }
}
