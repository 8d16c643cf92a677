namespace Ellenia.Pawnshop.Services.Model.Config
{
	using Ellenia.Core.Services.Model;
	using Ellenia.Core.Services.Model.Config;
	using Ellenia.Pawnshop.Services.Model.Contracts;
	using System;
	using System.Collections.Generic;

    /// <summary>
    /// Schemat umowy pożyczek.
    /// </summary>
    [Serializable]
    public class LoanScheme : Scheme
    {
        #region Constructors...

        /// <summary>
        /// These SubType values are plain ordinals, not bit flags, so a loan scheme has exactly one
        /// kind.
        /// </summary>
        public const int PAWNS = 0;
        public const int GUARANTORS = 1;
        public const int BILL_OF_EXCHANGE = 2;
        public const int INSTALLMENT = 3;

        public LoanScheme()
        {
            NumberType = NumberingType.Manually;
            Type = 1;
            TypeDesc = "Umowy pożyczek";

            // Limits take the statutory values in force on the day the scheme is created, not on
            // the contract date.
            Limits = LoanLimits.Default(DateTime.Today);
            InitialFeeProportional = true;
        }
        #endregion


        #region Properties...
        
		/// <summary>
		/// Typ schematu.
		/// </summary>
        public int SubType { get; set; }
		
		/// <summary>
		/// Rodzaj umowy.
		/// </summary>
		public int Kind { get; set; }

		/// <summary>
		/// Sposób naliczania opłaty wstępnej.
        /// 0 - procentowo, 1 - kwotowo.
		/// </summary>
		public int InitialFeeType { get; set; }

		/// <summary>
		/// Stawka opłaty wstępnej (zależnie od InitialFeeType - procentowa, lub kwotowa).
		/// </summary>
		public decimal InitialFeeRate { get; set; }

        /// <summary>
        /// Czy procentowa opłata wstępna ma być naliczana proporcjonalnie do całej wartości pożyczki,
        /// czy tylko względem kwoty pożyczonej ponad limitowaną.
        /// </summary>
        public bool InitialFeeProportional { get; set; }

		/// <summary>
		/// Stawka odsetkowa.
		/// </summary>
		public decimal InterestRate { get; set; }

		/// <summary>
		/// Stawka odsetkowa od zagrożonych.
		/// </summary>
		public decimal OverdueInterestRate { get; set; }

		/// <summary>
		/// Stawka opłaty (opłata - to koszt).
		/// </summary>
		public decimal ChargesRate { get; set; }

		/// <summary>
		/// Sposób naliczania opłaty.
        /// 0 - procentowo, 1 - kwotowo, 2 - automatycznie.
		/// </summary>
		public int ChargesType { get; set; }

		/// <summary>
		/// Minimalna opłata.
		/// </summary>
		public decimal MinCharges { get; set; }

		/// <summary>
		/// Odsetki w pierwszym dniu.
		/// </summary>
		public bool InterestInFirstDay { get; set; }

        /// <summary>
        /// Rodzaj opłaty za zwłokę w przypadku braku możliwości naliczenia odsetek zylwilnych.
        /// </summary>
        public int? PawnsLatePaymentFeeType { get; set; }

        /// <summary>
        /// Wartość opłaty za zwłokę w przypadku braku możliwości naliczenia odsetek zylwilnych.
        /// </summary>
        public decimal? PawnsLatePaymentFee { get; set; }

        /// <summary>
        /// Wartość opłaty manipulacyjnej dla PWU.
        /// </summary>
        public decimal? PawnsAfterSaleFee { get; set; }

		/// <summary>
		/// Domyślny termin umowy w dniach.
        /// Null oznacza, że pole jest nieaktywne. Termin wyliczany jest na podstawie wyboru opcji z listy rozwijalnej
        /// w polu Termin na formatce umowy.
		/// </summary>
		public int? DefaultDays { get; set; }

		/// <summary>
		/// Informacje o tym, co ma być drukowane na naklejce.
		/// </summary>
		public PrintContractLabel Label { get; set; }

		/// <summary>
		/// Czy typ umowy "Przewłaszczenie".
		/// </summary>
		public bool HasPawns
		{
            get { return SubType == PAWNS; }
		}

		/// <summary>
		/// Czy typ umowy "Poręczenie".
		/// </summary>
		public bool HasGuarantors
	    {
            get { return SubType == GUARANTORS; }
	    }

        /// <summary>
        /// Czy typ umowy "Weksel".
        /// </summary>
        public bool HasBillOfExchange
        {
            get { return SubType == BILL_OF_EXCHANGE; }
        }

        /// <summary>
        /// Czy typ umowy "Raty".
        /// </summary>
        public bool HasInstallment
        {
            get { return SubType == INSTALLMENT; }
        }

		/// <summary>
		/// Wartość zarabiana przez sklep.
		/// </summary>
		public decimal Discount { get; set; }
        #endregion


        #region Override...
        public override bool CanDuplicate
        {
            get { return true; }
        }

        public override string RefersTo
        {
            get
            {
                switch (SubType)
                {
                    case PAWNS: return "Przewłaszczenie";
                    case GUARANTORS: return "Poręczenie";
                    case BILL_OF_EXCHANGE: return "Weksel";
                    case INSTALLMENT: return "Raty";
                    default: return base.RefersTo;
                }
            }
        }
        #endregion

        #region Methods...

        /// <summary>
        /// Słownik dostępnych stawek.
        /// </summary>
        public IDictionary<int, string> ChargesTypes
        {
            // Instalment schemes leave out option 2 (automatic), so a ChargesType of 2 on an
            // instalment scheme has no label here.
            get { return HasInstallment ? new Dictionary<int, string>{{0, "procentowo"}, {1, "kwotowo"}} : new Dictionary<int, string>{{0, "procentowo"}, {1, "kwotowo"}, {2, "automatycznie"}}; }
        }
        #endregion

        #region Limits
        public LoanLimits Limits { get; set; }
        #endregion

        public override int DefaultSortBy
        {
            get { return (int)SortOrder.Pawn; }
        }

        /// <summary>
        /// For pawn schemes, a set PawnsLatePaymentFee marks the scheme as using the newer rules.
        /// Every other subtype always returns false.
        /// </summary>
        public bool NewRegulations
        {
            get
            {
                bool r=false;

                if (SubType == PAWNS)
                {
                    r = PawnsLatePaymentFee != null;
                }
                

                return  r;
            }
        }
    }

    /// <summary>
    /// Statutory cost limits for a loan. The percentages are whole-number percents, so 10 means
    /// 10%.
    /// </summary>
    [Serializable]
    public class LoanLimits
    {
        public int ShortTermMargin { get; set; }
        public decimal TotalPercent { get; set; }
        public decimal TotalPercentShortTerm { get; set; }
        public decimal LoanPercent { get; set; }
        public decimal LoanPercentOnYear { get; set; }
        public decimal? PawnsLatePaymentFee { get; set; }
        public decimal? PawnsAfterSaleFee { get; set; }

        /// <summary>
        /// Order matters: the latest act is tested first, so dates on or after it never fall
        /// through to the corona window or the older defaults.
        /// </summary>
        public static LoanLimits Default(DateTime date)
        {
            if (date >= MaxNonInterestCosts.Act_18_12_2022)
            {
                return new LoanLimits
                {
                    ShortTermMargin = 30,
                    TotalPercentShortTerm = 5,
                    TotalPercent = 45,
                    LoanPercent = 10,
                    LoanPercentOnYear = 10
                };
            }
            // The corona window is half-open, so its end date already falls back to the older
            // limits.
            if (date >= MaxNonInterestCosts.StartCoronaDate && date < MaxNonInterestCosts.EndCoronaDate)
            {
                return new LoanLimits
                {
                    ShortTermMargin = 30,
                    TotalPercentShortTerm = 5,
                    TotalPercent = 45,
                    LoanPercent = 15,
                    LoanPercentOnYear = 6
                };
            }
            else
                return new LoanLimits
                {
                    ShortTermMargin = 0,
                    TotalPercentShortTerm = 0,
                    TotalPercent = 100,
                    LoanPercent = 25,
                    LoanPercentOnYear = 30
                };
        }
    }
}
