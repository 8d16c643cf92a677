namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    /// <summary>
    /// Stored contract status codes. Loans and purchases share one column but use different codes
    /// for "current" (1 and 8), which is why several names stand for the same code.
    /// </summary>
    public static class ContractStatus
    {
        public const int New = 0;
        /// <summary>Loan in progress ("Bieżąca").</summary>
        public const int Active = 1;
        public const int InProgress = Active;
        /// <summary>Overdue ("Zaległa"); a reminder has been or can be sent.</summary>
        public const int Overdue = 2;
        public const int Monit = Overdue;
        /// <summary>Pledge or purchase taken over ("Przejęta").</summary>
        public const int Saled = 4;
        public const int Nullity = Saled;
        public const int Atrophied = Saled;
        public const int Alienated = Saled;
        public const int Extended = Saled;
        /// <summary>Loan paid off ("Spłacona").</summary>
        public const int Archived = 5;
        public const int Closed = Archived;
        public const int Renewed = Archived;
        /// <summary>Cancelled or dissolved ("Anulowana", "Rozwiązana").</summary>
        public const int Canceled = 6;
        public const int Reverse = Canceled;
        public const int Expired = Canceled;
        /// <summary>Purchase bought back ("Odkupiona").</summary>
        public const int Redeemed = 7;
        public const int Realized = Redeemed;
        /// <summary>Purchase in progress ("Bieżąca").</summary>
        public const int Current = 8;
        public const int Redeemable = Current;
        public const int Default = Current;
        /// <summary>Loan whose sale surplus is settled ("Rozliczona").</summary>
        public const int Settled = 10;
        /// <summary>Loan with a sold pledge, surplus not yet settled.</summary>
        public const int Sold = 11;
        public const int WaitForSale = Sold;
        /// <summary>The loan register refuses a loan taken over, sold or settled, as its details screen does.</summary>
        public const int Confiscated = Sold;
        public const int Loss = Settled;
    }

    /// <summary>
    /// The status codes of a loan under the names some screens and services give them.
    /// </summary>
    public static class LoanStatus
    {
        public const int Current = ContractStatus.Active;
        public const int Expired = ContractStatus.Overdue;
        public const int Closed = ContractStatus.Saled;
        public const int ExecutionOfPledge = ContractStatus.Saled;
        public const int SoldPledge = ContractStatus.Sold;
        /// <summary>A loan paid off, as the loan screens name it.</summary>
        public const int Redeemed = ContractStatus.Archived;
    }

    /// <summary>
    /// The status codes of a purchase under the names some screens and services give them.
    /// </summary>
    public static class PurchaseStatus
    {
        public const int Current = ContractStatus.Current;
        public const int Redeemed = ContractStatus.Redeemed;
        public const int Sold = ContractStatus.Saled;
        public const int Claimed = ContractStatus.Reverse;
        public const int Depreciated = ContractStatus.Atrophied;
    }

    public static class PurchaseStatusType
    {
        public const int Terminated = ContractStatus.Canceled;
        public const int Redeemed = ContractStatus.Redeemed;
        public const int Confiscated = ContractStatus.Saled;
    }

    public static class PurchaseSubType
    {
        /// <summary>A purchase whose redemption is deferred.</summary>
        public const int Refinance = PurchaseType.Deferred;
    }

    /// <summary>
    /// The state of a customer's other contracts (none, current, overdue) on the details screens,
    /// and the current status of a loan and of a purchase in the store's state.
    /// </summary>
    public static class ContractState
    {
        public const int None = 0;
        public const int Current = 2;
        public const int Overdue = 3;
        public const int Loan = ContractStatus.Active;
        public const int Purchase = ContractStatus.Current;
    }

    /// <summary>
    /// Values of <see cref="Contract.Mark"/>.
    /// </summary>
    public static class LoanMark
    {
        public const int None = 0;
    }

    /// <summary>
    /// Values of the loan's ChargesType (LoanScheme.ChargesTypes).
    /// </summary>
    public static class ChargesType
    {
        public const int Percentage = 0;
        public const int Amount = 1;
        public const int PercentagePerMonth = 2;
    }

    /// <summary>
    /// Ids of the thing stores that the services name: 2 is the buffer.
    /// </summary>
    public static class Store
    {
        public const int Buffer = 2;
    }

    /// <summary>
    /// Stored status codes of a thing.
    /// </summary>
    public static class ThingStatus
    {
        /// <summary>In the store: a purchased item.</summary>
        public const int Stored = 1;
        public const int Pledged = 2;
        /// <summary>Pledge of a loan taken over (forfeited) into the store.</summary>
        public const int Alienated = 3;
        /// <summary>A taken-over pledge in the store, as the loan screens look for it to confiscate.</summary>
        public const int Store = Alienated;
        /// <summary>Returned to the customer on payoff.</summary>
        public const int Returned = 4;
        /// <summary>New item taken into the store by an intake document.</summary>
        public const int New = 5;
        public const int Reserved = 6;
        public const int Sold = 7;
        public const int Valid = Stored;
        public const int OutOfStock = Alienated;
    }

    /// <summary>
    /// The status codes of a thing under the names the store's state gives them.
    /// </summary>
    public static class ItemStatus
    {
        public const int New = ThingStatus.New;
        public const int Alienated = ThingStatus.Alienated;
        public const int Buyout = ThingStatus.Stored;
    }

    /// <summary>
    /// Values of <see cref="Purchase.Type"/> (the same codes as Purchase.STANDARD ... RESERVATION).
    /// Sale and Modification earn a daily profit, Withdraw works with an advance and withdrawal
    /// charges (<see cref="PurchaseStateCalculator"/>).
    /// </summary>
    public static class PurchaseType
    {
        public const int Standard = Purchase.STANDARD;
        public const int Repurchase = Purchase.REDEMPTION;
        public const int Preliminary = Purchase.PRELIMINARY;
        public const int Deferred = Purchase.RESERVATION;
        public const int Reservation = Deferred;
        public const int Sale = Repurchase;
        public const int Modification = Deferred;
        public const int Withdraw = Preliminary;
        public const int Reliquidation = Standard;
        public const int Resale = Reservation;
    }

    /// <summary>
    /// The purchase types as the printouts name them (<see cref="PurchaseType"/>).
    /// </summary>
    public static class PurchaseKind
    {
        public const int PreciousGoods = PurchaseType.Standard;
        public const int CreditPurchase = PurchaseType.Sale;
        public const int UsedGoods = PurchaseType.Withdraw;
        public const int CreditSale = PurchaseType.Modification;
    }

    /// <summary>
    /// The purchase subtypes that earn a profit; the others settle an advance.
    /// </summary>
    public static class ContractSubType
    {
        public const int Sale = PurchaseType.Sale;
        public const int PurchaseForSale = PurchaseType.Modification;
    }

    /// <summary>
    /// Values of <see cref="Purchase.ChargeKind"/> for a withdrawal purchase: a charge for the
    /// contract plus daily charges, or a fixed charge from the rate table.
    /// </summary>
    public static class WithdrawalChargeKind
    {
        public const int Regular = 0;
        public const int Fix = 1;
    }

    public static class PurchaseProfitChargeKind
    {
        public const int Contract = WithdrawalChargeKind.Regular;
    }

    public static class InstallmentStatus
    {
        public const int Unpaid = 0;
        public const int Overdue = 1;
        public const int Paid = 2;
    }

    public static class TransactionStateKind
    {
        public const int Standard = PurchaseType.Standard;
    }

    /// <summary>
    /// Units of <see cref="Thing.Unit"/>.
    /// </summary>
    public static class Unit
    {
        public const int Piece = 0;
        public const int Pcs = Piece;
        public const int Gram = 1;
    }

    public static class ThingUnit
    {
        public const int Item = Unit.Piece;
    }

    /// <summary>
    /// Values of <see cref="Thing.Type"/>.
    /// </summary>
    public static class ThingType
    {
        public const int New = 1;
        public const int Used = 2;
        public const int ScrapMetal = 3;
    }

    /// <summary>
    /// Label variants of a thing's category (ThingCategory.LabelVariants 0-2) and the gold scrap
    /// label, each printed on its own label printer.
    /// </summary>
    public static class LabelVariant
    {
        public const int Variant2 = 1;
        public const int Variant3 = 2;
        public const int GoldScrap = 3;
    }

    /// <summary>
    /// Values of Settings.DefaultSettlementOrder: the order in which a payment settles the costs.
    /// </summary>
    public static class SettlementOrder
    {
        public const int InitialFeeInterestCharges = 0;
        public const int InitialFeeChargesInterest = 1;
        public const int InterestInitialFeeCharges = 2;
        public const int InterestChargesInitialFee = 3;
        public const int ChargesInitialFeeInterest = 4;
        public const int ChargesInterestInitialFee = 5;
    }
}
