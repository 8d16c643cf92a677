/*
 * Configures purchase contract schemes together with their withdrawal fees. WithdrawalRates keeps
 * four WithdrawalItem slots. They are filled either by assigning RawData, a semicolon-separated
 * list of "days=rate=value" that is parsed at once, or by FromList, which writes RawData back
 * through SetRawData. ToList, GetItem and ToString only see slots whose Days is not zero.
 */
namespace Ellenia.Pawnshop.Services.Model.Config
{
	using Ellenia.Core.Services.Model;
	using Ellenia.Core.Services.Model.Config;
	using Ellenia.Core.Services.Model.Extensions;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

    /// <summary>
    /// Schemat do umowy kupna-sprzedaży.
    /// </summary>
    [Serializable]
    public class PurchaseScheme : Scheme
    {
        #region Constructors...

        /// <summary>
        /// SubType values, each mapped to its own label in RefersTo; the constructor starts at
        /// STANDARD.
        /// </summary>
        public const int STANDARD = 1;
        public const int REDEMPTION = 2;
        public const int PRELIMINARY = 3;
        public const int RESERVATION = 4;

        /// <summary>
        /// Values for MinProfitType; MinByAmount counts AMOUNT and CONTRACT as amount-based, but
        /// not PRECENT.
        /// </summary>
        public const int MIN_PROFIT_AMOUNT = 0;
        public const int MIN_PROFIT_PRECENT = 2;
        public const int MIN_PROFIT_CONTRACT = 1;

        public const int CHARGES_DAILY = 0;
        public const int CHARGES_WEEKLY = 1;

        /// <summary>
        /// Scheme type 3 with manual numbering; WithdrawalRates is not created here and stays null
        /// until it is assigned.
        /// </summary>
        public PurchaseScheme()
        {
            NumberType = NumberingType.Manually;
            Type = 3;
            TypeDesc = "Umowy kupna-sprzedaży";

            SubType = 1;
        }
        #endregion


        #region Properties...
        
		/// <summary>
		/// Typ schematu.
		/// </summary>
		public int SubType { get; set; }

        /// <summary>
        /// Rodzaj naliczania opłat CK_DAILY | CK_WEEKLY.
        /// </summary>
        public int ChargeKind { get; set; }

		/// <summary>
		/// Procentowa marża przy liczeniu dziennego naliczenia opłat.
		/// </summary>
		public decimal? ProfitRate { get; set; }

		/// <summary>
		/// Dzienna marża przy liczeniu dziennego naliczenia opłat.
		/// </summary>
		public decimal? ProfitDailyRate { get; set; }

		/// <summary>
		/// Dzienna marża dla przeterminowanych opłat.
		/// </summary>
		public decimal? OverdueProfitDailyRate { get; set; }

		/// <summary>
		/// Minimalna marża.
		/// </summary>
		public decimal? MinProfit { get; set; }

		/// <summary>
		/// Tryb naliczania minimalnej marży. MIN_PROFIT_*.
		/// </summary>
		public int MinProfitType { get; set; }

		/// <summary>
		/// Domyslna ilość dni.
		/// </summary>
		public int? DefaultDays { get; set; }

		/// <summary>
		/// Maksymalna ilość dni.
		/// </summary>
		public int? MaxDays { get; set; }

		/// <summary>
		/// Informacje o tym, co ma być drukowane na naklejce.
		/// </summary>
		public PrintContractLabel Label { get; set; }

		/// <summary>
		/// Procent zaliczki dla umowy typu Z prawem odkupu
		/// </summary>
		public decimal? AdvanceRate { get; set; }

        /// <summary>
        /// Stawki odstąpnego.
        /// </summary>
        public WithdrawalRates WithdrawalRates { get; set; }

		/// <summary>
		/// Wartość zarabiana przez sklep.
		/// </summary>
		public decimal Discount { get; set; }

        /// <summary>
        /// Przesunięcie, oznaczania kontraktu jako przeterminowany
        /// </summary>
        public int OverdueShift { get; set; }
        #endregion


        #region Override...
        public override bool CanDuplicate
        {
            get { return true; }
        }

        public bool MinByAmount
        {
            get { return MinProfitType == MIN_PROFIT_AMOUNT || MinProfitType == MIN_PROFIT_CONTRACT; }
        }

        public override string RefersTo
        {
            get
            {
                switch (SubType)
                {
                    case STANDARD: return "Standardowa";
                    case REDEMPTION: return "Z prawem odkupu";
                    case PRELIMINARY: return "Przedwstępna";
                    case RESERVATION: return "Z rezerwacją";
                    default: return base.RefersTo;
                }
            }
        }
        #endregion

        public override int DefaultSortBy
        {
            get { return (int)SortOrder.Purchase; }
        }
    }

    /// <summary>
    /// Odstąpne
    /// </summary>
    [Serializable]
    public class WithdrawalRates
    {
        /// <summary>
        /// Every slot starts as an empty item with Days 0, so on a fresh instance ToList and
        /// ToString can read Days and find nothing to show.
        /// </summary>
        public WithdrawalRates()
        {
            Withdrawal0 = new WithdrawalItem();
            Withdrawal1 = new WithdrawalItem();
            Withdrawal2 = new WithdrawalItem();
            Withdrawal3 = new WithdrawalItem();
        }

        private string _rawData;
        public string RawData
        {
            get { return _rawData; } 
            // Setting RawData parses it at once. Slots that the text does not reach keep their
            // previous items, e.g. "7=0=50" replaces only Withdrawal0.
            set
            {
                _rawData = value;
                ParseWithdrawalRates();
            }
        }

        public WithdrawalItem Withdrawal0 { get; set; }
        public WithdrawalItem Withdrawal1 { get; set; }
        public WithdrawalItem Withdrawal2 { get; set; }
        public WithdrawalItem Withdrawal3 { get; set; }

        private void ParseWithdrawalRates()
        {
            if (!string.IsNullOrEmpty(_rawData))
            {
                // Each segment is split on '=' into days, rate and value, and a missing rate or
                // value defaults to 0. A days field that is not an integer, including an empty
                // segment, makes int.Parse throw. Example: "7=0=50;30=0=80" gives items (7,0,50)
                // and (30,0,80).
                var items = _rawData.Split(';').Select(x =>
                {
                    var values = x.Split('=');
                    var days = values.Length > 0 ? int.Parse(values[0]) : 0;
                    var rate = values.Length > 1 ? ParseDecimal(values[1]) : 0;
                    var value = values.Length > 2 ? ParseDecimal(values[2]) : 0;

                    return new WithdrawalItem(days, rate, value);
                }).ToArray();

                // Only the first four segments are used; any further ones are ignored.
                if (items.Length > 0) Withdrawal0 = items[0];
                if (items.Length > 1) Withdrawal1 = items[1];
                if (items.Length > 2) Withdrawal2 = items[2];
                if (items.Length > 3) Withdrawal3 = items[3];
            }
        }

        private decimal ParseDecimal(string data)
        {
            decimal result;
            // First tries the current culture, then retries with '.' turned into ','; e.g. "12.5"
            // that fails under a comma-decimal culture succeeds as "12,5". Anything still
            // unparsable becomes 0.
            if (Decimal.TryParse(data, out result)) return result;
            if (Decimal.TryParse(data.Replace('.', ','), out result)) return result;

            return 0;
        }

        public void ClearRawData()
        {
            // Only the cached text is dropped; the four slots keep their values.
            _rawData = null;
        }

        public void SetRawData()
        {
            // Writes the field, not the property, so no re-parse happens. All four slots are
            // serialized, and empty ones appear as "0=0=0".
            _rawData = string.Join(";", new[] { Withdrawal0, Withdrawal1, Withdrawal2, Withdrawal3 }.AsEnumerable());
        }

        public IList<WithdrawalItem> ToList()
        {
            // Returns items in slot order without sorting them by days.
            return new[] { Withdrawal0, Withdrawal1, Withdrawal2, Withdrawal3 }.Where(x => x.Days != 0).ToList();
        }

        public WithdrawalItem GetItem(int days)
        {
            // Takes the last item yielded by MagicTakeWhile for the predicate Days < days. When
            // none is yielded, an empty item with all values 0 is returned instead of null.
            return ToList().MagicTakeWhile(x => x.Days < days).LastOrDefault() ?? new WithdrawalItem();
        }

        public static WithdrawalRates FromList(IList<WithdrawalItem> items)
        {
            var result = new WithdrawalRates();

            // Up to four items are copied in order and the rest are ignored. Slots without an item
            // stay empty, and SetRawData then rebuilds the text form.
            var count = items.Count();
            if (count > 0) result.Withdrawal0 = items[0];
            if (count > 1) result.Withdrawal1 = items[1];
            if (count > 2) result.Withdrawal2 = items[2];
            if (count > 3) result.Withdrawal3 = items[3];

            result.SetRawData();

            return result;
        }

        public override string ToString()
        {
            StringBuilder result = new StringBuilder();
            var withdrawals = ToList();

            for (int i = 0; i < withdrawals.Count(); i++)
            {
                var item = withdrawals[i];
                result.Append(String.Format("- {0:N2} zł, gdy odstąpienie nastąpi ", item.Value));

                if (i == 0)
                {
                    result.Append(String.Format("w terminie do {0}", item.Days));
                }
                else
                {
                    // Each range is built from the previous item's Days, and the last item reads
                    // "after" that previous limit rather than its own. Example with days 7, 14 and
                    // 30: "do 7", "od 7 do 14", "po upływie 14".
                    var lastItem = withdrawals[i - 1];

                    // A single-item list never reaches this branch, so its one line is "w terminie
                    // do" its days.
                    if (i == withdrawals.Count - 1)
                        result.Append(String.Format("po upływie {0}", lastItem.Days));
                    else
                        result.Append(String.Format("w terminie od {0} do {1}", lastItem.Days, item.Days));
                }

                result.AppendLine(" dni od daty zawarcia umowy");
            }

            // TrimEnd removes the final newline; an empty list gives an empty string.
            return result.ToString().TrimEnd();
        }
    }

    [Serializable]
    public class WithdrawalItem
    {
        public WithdrawalItem() { }

        public WithdrawalItem(int days, decimal rate, decimal value)
        {
            Days = days;
            Rate = rate;
            Value = value;
        }

        public int Days { get; set; }
        public decimal Rate { get; set; }
        public decimal Value { get; set; }

        public override string ToString()
        {
            // Uses the same days=rate=value layout that ParseWithdrawalRates reads, with numbers
            // formatted in the current culture.
            return String.Format("{0}={1}={2}", Days, Rate, Value);
        }
    }
}
