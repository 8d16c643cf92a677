/*
 * Holds the purchase-contract filter choices for a customer view and converts them into query
 * criteria plus a readable summary in CriterionDescription. Setters go through SetProperty. The
 * PeriodTypes, ContractTypes and ContractStates getters rebuild their code-to-label dictionaries
 * on every read. BuildCriterions extends the base criteria in a fixed order: contract number, a
 * date range on the column chosen by PeriodType, the contract type, then a state condition. The
 * state filter uses the same overdue-bucket scheme as the loan filter in this document, but
 * several codes turn into compound conditions on Status, RedemptionDate, Sold or Mark.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class CustomerPurchasesFilterModel : Core.Gui.Model.CustomerDetailsFilterModel
    {
        #region Prywatne właściwości

        private string _contractNo;
        private int _periodType;
        private DateTime? _fromDate;
        private DateTime? _toDate;
        private int _contractType;
        /// <summary>
        /// Holds a key of ContractStates, where 0 means no state filter.
        /// </summary>
        private int _contractState;

        #endregion

        #region Publiczne właściwości
        public string ContractNo
        {
            get { return _contractNo; }
            set { SetProperty(ref _contractNo, value, () => ContractNo); }
        }

        public int PeriodType
        {
            get { return _periodType; }
            set { SetProperty(ref _periodType, value, () => PeriodType); }
        }

        /// <summary>
        /// Codes must match the switch in BuildCriterions. Here code 1 filters RedemptionDate
        /// rather than a due date.
        /// </summary>
        public IDictionary<int, string> PeriodTypes
        {
            get
            {
                return new Dictionary<int, string>
                           {
                               {0, "Data umowy"},
                               {1, "Termin odkupu"},
                               {2, "Data przejęcia"},
                               {3, "Data rozwiązania"}
                           };
            }
        }

        public DateTime? FromDate
        {
            get { return _fromDate; }
            set { SetProperty(ref _fromDate, value, () => FromDate); }
        }

        public DateTime? ToDate
        {
            get { return _toDate; }
            set { SetProperty(ref _toDate, value, () => ToDate); }
        }

        public int ContractType
        {
            get { return _contractType; }
            set { SetProperty(ref _contractType, value, () => ContractType); }
        }

        /// <summary>
        /// Key 0 means no type filter. BuildCriterions filters only when ContractType is above zero
        /// and looks up the label here, so a value above 4 throws.
        /// </summary>
        public IDictionary<int, string> ContractTypes
        {
            get
            {
                return new Dictionary<int, string>
                           {
                               {0, ""},
                               {1, "Standardowa"},
                               {2, "Z prawem odkupu"},
                               {3, "Przedwstępna"}, 
                               {4, "Z rezerwacją"},
                           };
            }
        }

        public IDictionary<int, string> ContractStates
        {
            get
            {
                // The builder's status with key 1 is removed before the four negative codes are
                // added. Add throws ArgumentException if the remaining builder statuses already
                // hold any of -1 to -4.
                var contractStates = (new PurchaseStatusBuilder(Global.Settings.OverdueDays).Statuses)
                    .Where(x => x.Key != 1).ToDictionary(x => x.Key, y => y.Value);

                contractStates.Add(-1, "-");
                contractStates.Add(-2, "Niezakończona");
                contractStates.Add(-3, "Towar na stanie");
                contractStates.Add(-4, "Wyróżniona");

                return contractStates;
            }
        }

        public int ContractState
        {
            get { return _contractState; }
            set { SetProperty(ref _contractState, value, () => ContractState); }
        }
        #endregion

        #region Wsparcie dla raportów

        public override IList<ICriterion> BuildCriterions()
        {
            var criterions = base.BuildCriterions();

            // ClearCriterions sets an empty string, which this check treats the same as null.
            if(!string.IsNullOrWhiteSpace(ContractNo))
            {
                criterions.Add(DocNumberCriterion("ContractNo", ContractNo));
                CriterionDescription += string.Format("  Numer umowy: {0}", ContractNo);
            }

            string periodPeroperty = null;
            string periodDescription = null;
            switch (PeriodType)
            {
                case 0:
                    periodPeroperty = "Date";
                    periodDescription = "Data umowy";
                    break;
                case 1:
                    periodPeroperty = "RedemptionDate";
                    periodDescription = "Termin odkupu";
                    break;
                case 2:
                    periodPeroperty = "AlienationDate";
                    periodDescription = "Data przejęcia";
                    break;
                case 3:
                    periodPeroperty = "StatusDate";
                    periodDescription = "Data rozwiązania";

                    // Filtering by termination date also requires status 6, and this is added only
                    // when a date bound exists.
                    if (FromDate != null || ToDate != null)
                    {
                        criterions.Add(Expression.Eq("Status", 6));
                    }
                    
                    break;
            }

            if (FromDate != null)
            {
                // The start bound is inclusive. The end bound below uses the next day's midnight
                // with Lt, so the whole ToDate day is included: a ToDate of the 10th gives column
                // < the 11th.
                criterions.Add(Expression.Ge(periodPeroperty, FromDate));
                CriterionDescription += string.Format(
                    "  {0} od: {1}", periodDescription, FromDate.Value.ToShortDateString());
            }

            if (ToDate != null)
            {
                criterions.Add(Expression.Lt(periodPeroperty, ToDate.Value.AddDays(1)));
                CriterionDescription += string.Format(
                    "  {0} do: {1}", periodDescription, ToDate.Value.ToShortDateString());
            }

            if (ContractType > 0)
            {
                criterions.Add(Expression.Eq("Type", ContractType));
                CriterionDescription += string.Format("  Typ umowy: {0}", ContractTypes[ContractType]);
            }

            if (ContractState != 0)
            {
                // The test is on the text. Positive codes beginning with 2 (2, 21, 22 and so on)
                // are overdue buckets, while negative codes start with a minus sign and fall
                // through to the switch.
                if (ContractState.ToString().StartsWith("2"))
                {
                    // przedział dni po terminie
                    int? min;
                    int? max;
                    GetOverdueDaysRange(ContractState, out min, out max);

                    if (min != null)
                        criterions.Add(Expression.Ge("OverdueDays", min));

                    if (max != null)
                        criterions.Add(Expression.Lt("OverdueDays", max));

                    // Every overdue bucket also requires status 2, so the day range only narrows
                    // those contracts.
                    criterions.Add(Expression.Eq("Status", 2));
                }
                else
                {
                    switch (ContractState)
                    {
                        // Code 8 matches contracts not in status 4, 6 or 7 whose RedemptionDate is
                        // on or after DateTime.Today, taken when BuildCriterions runs.
                        case 8:
                            criterions.Add(Expression.Not(Expression.In("Status", new[] {6, 7, 4})));
                            criterions.Add(Expression.Ge("RedemptionDate", DateTime.Today));
                            break;
                        case 4:
                            criterions.Add(Expression.Eq("Status", 4));
                            break;
                        case 7:
                            criterions.Add(Expression.Eq("Status", 7));
                            break;
                        case 6:
                            criterions.Add(Expression.Eq("Status", 6));
                            break;
                        // -2 excludes statuses 4 to 7 and requires a RedemptionDate, so contracts
                        // without one never match.
                        case -2:
                            criterions.Add(Expression.Not(Expression.In("Status", new[] {7, 4, 6, 5})));
                            criterions.Add(Expression.IsNotNull("RedemptionDate"));
                            break;
                        // -3 excludes only status 6, unlike the loan filter, which also excludes
                        // 5.
                        case -3:
                            criterions.Add(Expression.Eq("Sold", false));
                            criterions.Add(Expression.Not(Expression.Eq("Status", 6)));
                            break;
                        case -4:
                            criterions.Add(Expression.Gt("Mark", 0));
                            break;
                    }
                }

                // A code with no case, such as -1, adds no condition but still adds a description.
                // A code missing from ContractStates throws KeyNotFoundException here.
                CriterionDescription += string.Format("  Status umowy: {0}", ContractStates[ContractState]);
            }


            return criterions;
        }

        /// <summary>
        /// Uses the same positional lookup as the loan filter. Status 2 takes the first OverdueDays
        /// key as the exclusive maximum. Any other code n takes the key at index n - 20 as the
        /// inclusive minimum and the key at index n - 19 as the exclusive maximum. A missing index
        /// gives null and drops that bound. For 22 the third and fourth keys are used.
        /// </summary>
        private void GetOverdueDaysRange(int status, out int? min, out int? max)
        {
            min = null;
            max = null;

            if (status == 2)
            {
                max = Global.Settings.OverdueDays.Select(x => (int?)x.Key).FirstOrDefault();
            }
            else
            {
                min = Global.Settings.OverdueDays.Skip(status - 20).Select(x => (int?)x.Key).FirstOrDefault();
                max = Global.Settings.OverdueDays.Skip(status + 1 - 20).Select(x => (int?)x.Key).FirstOrDefault();
            }
        }

        #endregion

        #region Implementacja IResetable

        public override void ClearCriterions()
        {
            // The base reset runs first. Each field is reset through its setter, so SetProperty
            // runs for every change. Code 0 for type, state and period means no type or state
            // filter and the contract-date column.
            base.ClearCriterions();
            ContractNo = string.Empty;
            FromDate = null;
            ToDate = null;
            ContractType = 0;
            ContractState = 0;
            PeriodType = 0;
        }

        #endregion
    }
}
