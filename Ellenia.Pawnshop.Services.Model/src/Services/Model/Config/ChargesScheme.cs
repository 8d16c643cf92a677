/*
 * Defines the configuration scheme for other charges and reminders. Its SubType is a bit set that
 * says which loan kinds the charge applies to. The four Applied* properties each read and write
 * one bit of SubType. RefersTo turns the set bits into a comma-separated list of Polish labels,
 * and GetSubType maps a LoanType to its matching bit so it can be tested against SubType.
 */
namespace Ellenia.Pawnshop.Services.Model.Config
{
	using Ellenia.Core.Services.Model;
	using Ellenia.Core.Services.Model.Config;
	using Ellenia.Pawnshop.Services.Model.Contracts;
	using System;
	using System.Collections.Generic;
	using System.Linq;

    /// <summary>
    /// Schemat do obsługi za inne opłaty, monity.
    /// </summary>
    [Serializable]
    public class ChargesScheme : Scheme
    {
        #region Constructors...

        /// <summary>
        /// Each constant is a distinct power of two, so several can be combined in SubType; e.g.
        /// PAWNS | INSTALMENT gives 0x09.
        /// </summary>
        public const int PAWNS = 0x01;
		public const int GUARANTORS = 0x02;
        public const int BILL_OF_EXCHANGE = 0x04;
        public const int INSTALMENT = 0x08;

        /// <summary>
        /// New schemes get manual numbering and scheme type 7, and SubType stays 0, so no loan kind
        /// is selected until a flag is set.
        /// </summary>
        public ChargesScheme()
        {
            NumberType = NumberingType.Manually;
            Type = 7;
            TypeDesc = "Opłaty inne, monity";
        }
        #endregion


        #region Property...
        
		/// <summary>
		/// Typ schematu.
		/// </summary>
        public int SubType { get; set; }

		/// <summary>
		/// Ilość dni przetermionowania.
		/// </summary>
		public int? OverdueDays { get; set; }

		public decimal ChargeAmount { get; set; }

		public int ChargeType { get; set; }

		public string ChargeDescription { get; set; }

		/// <summary>
		/// Czy ma obowiązywać dla przewłaszczenia.
		/// </summary>
		public bool AppliedToPawns
		{
			get { return (SubType & PAWNS) == PAWNS; }
            // True ORs the bit in and false masks it out with its complement, leaving the other
            // bits intact; e.g. SubType 0x0B set to false gives 0x0A.
            set { SubType = value ? SubType | PAWNS : SubType & ~PAWNS; }
		}

		/// <summary>
		/// Czy ma obowiązywać dla poręczenia.
		/// </summary>
		public bool AppliedToGuarantors
		{
			get { return (SubType & GUARANTORS) == GUARANTORS; }
            set { SubType = value ? SubType | GUARANTORS : SubType & ~GUARANTORS; }
		}

        /// <summary>
        /// Czy ma obowiązywać dla weksla.
        /// </summary>
        public bool AppliedBillOfChange
        {
            get { return (SubType & BILL_OF_EXCHANGE) == BILL_OF_EXCHANGE; }
            set { SubType = value ? SubType | BILL_OF_EXCHANGE : SubType & ~BILL_OF_EXCHANGE; }
        }

        /// <summary>
        /// Czy ma obowiązywać dla raty.
        /// </summary>
        public bool AppliedToInstallmant
        {
            get { return (SubType & INSTALMENT) == INSTALMENT; }
            set { SubType = value ? SubType | INSTALMENT : SubType & ~INSTALMENT; }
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
                    {"Raty", AppliedToInstallmant}
                };

                // Only labels whose flag is set are joined. SubType 0 gives an empty string, and
                // SubType 5 yields the pawn and bill-of-exchange labels.
                return String.Join(", ", container.Where(x => x.Value).Select(x => x.Key));
            }
        }
        #endregion

        /// <summary>
        /// Returns exactly one bit, ready for testing with SubType &amp; bit; any LoanType other
        /// than the four handled here throws a plain Exception.
        /// </summary>
        public static int GetSubType(LoanType type)
        {
            if (type == LoanType.Pawns)
                return PAWNS;

            if (type == LoanType.Guarantors)
                return GUARANTORS;

            if (type == LoanType.BillOfExchange)
                return BILL_OF_EXCHANGE;

            if (type == LoanType.Installment)
                return INSTALMENT;

            throw new Exception("Invalid type");
        }

        public override bool CanDuplicate
        {
            get { return true; }
        }

        public override int DefaultSortBy
        {
            get { return (int)SortOrder.Charge; }
        }
    }
}
