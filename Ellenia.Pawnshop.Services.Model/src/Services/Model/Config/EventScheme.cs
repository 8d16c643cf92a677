namespace Ellenia.Pawnshop.Services.Model.Config
{
	using Ellenia.Core.Services.Model.Config;
	using System;
	using System.Collections.Generic;
	using System.Linq;

    /// <summary>
    /// Schemat obsługi pożyczek.
    /// </summary>
    [Serializable]
    public class EventScheme : Scheme
    {
        #region Constructors...

		/// <summary>
		/// Bit flags, so one SubType can combine several event traits. For example, 3 (PAYMENT |
		/// PROLONGATE) is a partial payment with prolongation.
		/// </summary>
		public const int PAYMENT = 1;
		public const int PROLONGATE = 2;
		public const int PAWNS = 4;
		public const int AGREEMENT = 8;
        public const int CANCELLATION = 16;
        public const int ALIENATION = 32;
        public const int INSTALLMENT = 64;
        public const int INSTALLMENT_END = 128;
        public const int PARTIAL_PAYMENT_ONLY = 256;
        public const int PAYMENT_CORRECTION = 512;
        public const int SURPLUS_REFUND = 1024;

        public EventScheme()
        {
            Type = 2;
            TypeDesc = "Obsługa pożyczek";
        }
        #endregion


        #region Property...
        
        public int SubType { get; set; }

		/// <summary>
		/// Sposób naliczania opłaty wstępnej.
		/// </summary>
		public int? InitialFeeType { get; set; }

		/// <summary>
		/// Stawka opłaty wstępnej.
		/// </summary>
		public decimal? InitialFeeRate { get; set; }

		/// <summary>
		/// Stawka opłaty.
		/// </summary>
		public decimal? ChargesRate { get; set; }

		/// <summary>
		/// Sposób naliczenia opłaty.
		/// </summary>
		public int? ChargesType { get; set; }

		/// <summary>
		/// Stawka odsetkowa.
		/// </summary>
		public decimal? InterestRate { get; set; }

		/// <summary>
		/// Stawka odsetkowa od zagrożonych.
		/// </summary>
		public decimal? OverdueInterestRate { get; set; }

		/// <summary>
		/// Rodzaj płatności.
		/// </summary>
		public int IdPaymentForm { get; set; }

		/// <summary>
		/// Wartość zarabiana przez sklep.
		/// </summary>
		public decimal? ProfitRate { get; set; }

        /// <summary>
        /// Typ operacji kasowej.
        /// </summary>
        public int? Operation { get; set; }

        /// <summary>
        /// Czy zdarzenie oznacza spłatę.
        /// </summary>
        public bool PaymentAvailable
        {
            get { return (SubType & PAYMENT) == PAYMENT; }
        }

        /// <summary>
        /// Czy zdarzenie oznacza spłatę cześciową której nie towarzyszy przedłużenie spłaty.
        /// </summary>
        public bool PartialPaymentAvailable
        {
            get { return (SubType & PARTIAL_PAYMENT_ONLY) == PARTIAL_PAYMENT_ONLY; }
        }

        /// <summary>
        /// Czy zdarzenie oznacza korektę nadpłaty.
        /// </summary>
        public bool PaymentCorrection
        {
            get { return (SubType & PAYMENT_CORRECTION) == PAYMENT_CORRECTION; }
        }

        /// <summary>
        /// Czy zdarzenie oznacza przedłużenie.
        /// </summary>
        public bool ProlongateAvailable
        {
            get { return (SubType & PROLONGATE) == PROLONGATE; }
        }

        /// <summary>
        /// Czy zdarzenie oznacza rewaloryzację.
        /// </summary>
        public bool PawnsAvailable
        {
            get { return (SubType & PAWNS) == PAWNS; }
        }

        /// <summary>
        /// Czy zdarzenie to zwrot nadpłaty.
        /// </summary>
        public bool IsSurplusRefund
        {
            get { return (SubType & SURPLUS_REFUND) == SURPLUS_REFUND; }
        }

        /// <summary>
        /// Czy zdarzenie oznacza zobowiązanie.
        /// </summary>
        public bool IsCancellation
        {
            get { return (SubType & CANCELLATION) == CANCELLATION; }
        }

        /// <summary>
        /// Czy zdarzenie oznacza całkowitą spłatę i zakończenie umowy.
        /// </summary>
        public bool IsEndingPayment
        {
            get
            {
                // A full payoff is a payment with no partial, prolongation, cancellation or
                // instalment bit. Adding a new flag that also means "not final" requires extending
                // this list.
                return PaymentAvailable && !PartialPaymentAvailable && !ProlongateAvailable && !IsCancellation && !IsInstallment;
            }
        }

        /// <summary>
        /// Czy zdarzenie oznacza cześciową spłatę.
        /// </summary>
        public bool IsPartialPayment
        {
            // A payment counts as partial either when it carries a prolongation or when the
            // partial-only bit is set on its own.
            get { return (PaymentAvailable && ProlongateAvailable) || PartialPaymentAvailable; }
        }

        /// <summary>
        /// Czy zdarzenie oznacza naliczenie opłaty wstępnej.
        /// </summary>
        public bool IsInitialFee
        {
            // Depends only on InitialFeeRate being non-null. A rate of 0 still counts as an
            // initial fee.
            get { return InitialFeeRate != null; }
        }

        /// <summary>
        /// Zdarzenie zawierane na porozumienie.
        /// </summary>
        public bool IsAgreement
        {
            get { return (SubType & AGREEMENT) == AGREEMENT; }
        }

        /// <summary>
        /// Czy jest to zdarzenie typu "Raty".
        /// </summary>
        public bool IsInstallment
        {
            get { return (SubType & INSTALLMENT) == INSTALLMENT; }
        }

        /// <summary>
        /// Czy jest to zdarzenie typu "Koniec rat".
        /// </summary>
        public bool IsInstallmentEnd
        {
            get { return (SubType & INSTALLMENT_END) == INSTALLMENT_END; }
        }

        public bool IsAlienation
        {
            get { return (SubType & ALIENATION) == ALIENATION; }
        }

        /// <summary>
        /// Czy schemat zawiera zdarzenie które ma wpływ na dopasowanie sekwencji do pożyczki typu: Przewłaszczenie.
        /// </summary>
        public bool AppliedToPawns
        {
            get
            {
                // Plain prolongation applies to pawns only when it is neither a revaluation nor an
                // agreement. A revaluation already qualifies through PawnsAvailable.
                return PaymentCorrection || PartialPaymentAvailable || PawnsAvailable
                    || (ProlongateAvailable && !PawnsAvailable && !IsAgreement) || IsAlienation || IsSurplusRefund;
            }
        }

        /// <summary>
        /// Czy zdarzenie ma wpływ na dopasowanie do pożyczki typu: Poręczenie.
        /// </summary>
        public bool AppliedToGuarantors
        {
            get
            {
                // Guarantor and bill-of-exchange matching use the same exclusion rule, so any
                // change to one usually belongs in the other.
                return !PawnsAvailable && !IsAlienation && !IsInstallment && !IsInstallmentEnd && !IsSurplusRefund;
            }
        }

        /// <summary>
        /// Czy zdarzenie ma wpływ na dopasowanie do pożyczki typu: Weksel.
        /// </summary>
        public bool AppliedBillOfChange
        {
            get { return !PawnsAvailable && !IsAlienation && !IsInstallment && !IsInstallmentEnd && !IsSurplusRefund;  }
        }

        /// <summary>
        /// Czy zdarzenie ma wpływ na dopasowanie do pożyczki typu: Raty.
        /// </summary>
        public bool AppliedToInstallment
        {
            get { return IsInstallment || IsInstallmentEnd; }
        }

        /// <summary>
        /// Czy schemat zawiera zdarzenie Zwrot nadpłaty.
        /// </summary>
        public bool IsSurplusRefundWithPayment
        {
            // With Operation null, the lifted & and == yield false, so the check is false and no
            // exception is thrown.
            get { return IsSurplusRefund && (Operation & 1) == 1; }
        }

        /// <summary>
        /// Czy schemat zawiera zdarzenie Zwrot nadpłaty.
        /// </summary>
        public bool IsSurplusRefundWithRefund
        {
            get { return IsSurplusRefund && (Operation & 2) == 2; }
        }
        #endregion

        #region Override...

        public override string RefersTo
        {
            get
            {
                var container = new Dictionary<string, bool>
                {
                    {"Przewłaszczenie", AppliedToPawns},
                    {"Poręczenie", AppliedToGuarantors},
                    {"Weksel", AppliedBillOfChange},
                    {"Raty", AppliedToInstallment}
                };

                // Lists every loan type the event matches, joined with commas. If nothing matches,
                // the result is an empty string.
                return String.Join(", ", container.Where(x=>x.Value).Select(x=>x.Key));
            }
        }
        #endregion

        public override int DefaultSortBy
        {
            get { return (int)SortOrder.PawnEvent; }
        }
    }
}
