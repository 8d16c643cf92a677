namespace Ellenia.Pawnshop.Services.Model.Config
{
    /// <summary>
    /// Default place of each scheme kind in the scheme lists (Scheme.DefaultSortBy).
    /// </summary>
    public enum SortOrder
    {
        Pawn = 1,
        PawnEvent = 2,
        Charge = 3,
        Contact = 4,
        Purchase = 5,
        PurchaseEvent = 6,
        Sale = 7,
        InternalOperation = 8,
        OtherOperation = 9
    }

    /// <summary>
    /// Values of Scheme.Type that no scheme class sets in its constructor.
    /// </summary>
    public static class SchemeType
    {
        /// <summary>Reminder (monit) schemes; they are kept with the other charges (ChargesScheme, type 7).</summary>
        public const int WithCommission = 7;
        /// <summary>The invoice correction dialog's wizard pages, passed under this name.</summary>
        public const int InvoiceSale = 5;
    }

    /// <summary>
    /// Values of LoanScheme.Kind for an instalment loan: monthly (0) or weekly instalments.
    /// </summary>
    public static class CreditKind
    {
        public const int _46 = 0;
    }

    /// <summary>
    /// Values of LoanScheme.PawnsLatePaymentFeeType: a one-time fee or a fee per day.
    /// </summary>
    public static class PawnsLatePaymentFeeCalcType
    {
        public const int _OneTime = 0;
        public const int _ByDay = 1;
    }
}
