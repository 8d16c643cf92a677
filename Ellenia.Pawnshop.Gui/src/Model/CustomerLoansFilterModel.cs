/*
 * Holds the loan filter choices that a customer view binds to, and turns them into query criteria
 * plus a readable summary. Each setter goes through SetProperty. The Statuses, Types and
 * PeriodTypes getters build a fresh code-to-label dictionary on every read. BuildCriterions starts
 * from the base criteria and then adds, in order, the contract number, a date range on the column
 * chosen by PeriodType, a status condition and a contract type. It appends a fragment to
 * CriterionDescription for each one. ClearCriterions returns every filter here to its empty state
 * after the base reset.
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
    public class CustomerLoansFilterModel : Core.Gui.Model.CustomerDetailsFilterModel
    {
        #region Prywatne właściwości

        private int _status;
        private int _type;

        public int _periodType;

        private DateTime? _fromDate;
        private DateTime? _toDate;
        private string _contractNo;

        #endregion

        #region Publiczne właściwosci

        public int Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value, () => Status); }
        }

        /// <summary>
        /// Combines the builder's statuses with four negative codes that BuildCriterions maps to
        /// its own conditions. The collection initializer calls Add, so it throws if the builder's
        /// dictionary already holds -1, -2, -3 or -4.
        /// </summary>
        public IDictionary<int, string> Statuses
        {
            get
            {
                return new Dictionary<int, string>(new LoanStatusBuilder(Global.Settings.OverdueDays).Statuses)
                           {
                               {-1, "-"}, 
                               {-2, "Niezakończona"},
                               {-3, "Towar na stanie"},
                               {-4, "Wyróżniona"}
                           };
            }
        }

        public int Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value, () => Type); }
        }

        /// <summary>
        /// Key 0 means no type filter, since BuildCriterions filters only when Type is above zero.
        /// </summary>
        public IDictionary<int, string> Types
        {
            get
            {
                return new Dictionary<int, string>
                           {
                               {0, ""},
                               {1, "Przewłaszczenie"},
                               {2, "Poręczenie"},
                               {3, "Weksel"},
                               {4, "Raty"},
                           };
            }
        }

        public int PeriodType
        {
            get { return _periodType; }
            set { SetProperty(ref _periodType, value, () => PeriodType); }
        }

        /// <summary>
        /// Keys must match the switch in BuildCriterions, which picks the filtered date column from
        /// this code.
        /// </summary>
        public IDictionary<int, string> PeriodTypes
        {
            get
            {
                return new Dictionary<int, string>
                           {
                               {0, "Data umowy"}, 
                               {1, "Termin spłaty"},
                               {2, "Data przewłaszczenia"},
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

        public string ContractNo
        {
            get { return _contractNo; }
            set { SetProperty(ref _contractNo, value, () => ContractNo); }
        }

        #endregion

        #region Wsparcie dla raportów

        public override IList<ICriterion> BuildCriterions()
        {
            var criterions = base.BuildCriterions();

            // A blank or whitespace-only number, including the null set by ClearCriterions, adds
            // nothing.
            if (!string.IsNullOrWhiteSpace(ContractNo))
            {
                criterions.Add(DocNumberCriterion("ContractNo", ContractNo));
                CriterionDescription += string.Format("  Numer umowy: {0}", ContractNo);
            }

            string periodPeroperty = null;
            string periodDescription = null;
            // Only codes 0 to 3 set a column, and the date bounds below use whatever column this
            // leaves.
            switch (PeriodType)
            {
                case 0:
                    periodPeroperty = "Date";
                    periodDescription = "Data umowy";
                    break;
                case 1:
                    periodPeroperty = "DueDate";
                    periodDescription = "Termin spłaty";
                    break;
                case 2:
                    periodPeroperty = "AlienationDate";
                    periodDescription = "Data przewłaszczenia";
                    break;
                case 3:
                    periodPeroperty = "StatusDate";
                    periodDescription = "Data rozwiązania";

                    // Filtering by termination date also restricts to status 6, but only when a
                    // date bound is set, so choosing this period alone filters nothing.
                    if (FromDate != null || ToDate != null)
                    {
                        criterions.Add(Expression.Eq("Status", 6));
                    }
                    
                    break;
            }

            if (FromDate != null)
            {
                // The lower bound is inclusive.
                criterions.Add(Expression.Ge(periodPeroperty, FromDate));
                CriterionDescription += string.Format(
                    "  {0} od: {1}", periodDescription, FromDate.Value.ToShortDateString());
            }

            if (ToDate != null)
            {
                // The next day's midnight with Lt keeps the whole end day: a ToDate of the 10th
                // becomes column < the 11th.
                criterions.Add(Expression.Lt(periodPeroperty, ToDate.Value.AddDays(1)));
                CriterionDescription += string.Format(
                    "  {0} do: {1}", periodDescription, ToDate.Value.ToShortDateString());
            }

            int? min = null;
            int? max = null;
            if (Status != 0)
            {
                if (Status > 0)
                {
                    // The test is on the text: any positive code whose decimal form begins with 2,
                    // such as 2 or 21, is an overdue bucket that limits OverdueDays and also
                    // requires status 2.
                    if (Status.ToString().StartsWith("2"))
                    {
                        // przedział dni po terminie
                        GetOverdueDaysRange(Status, out min, out max);

                        if (min != null)
                            criterions.Add(Expression.Ge("OverdueDays", min));

                        if (max != null)
                            criterions.Add(Expression.Lt("OverdueDays", max));

                        criterions.Add(Expression.Eq("Status", 2));
                    }
                    else
                    {
                        criterions.Add(Expression.Eq("Status", Status));
                    }
                }
                else if (Status == -2)
                {
                    // -2 matches every status below 4.
                    criterions.Add(Expression.Lt("Status", 4));
                }
                else if (Status == -3)
                {
                    criterions.Add(Expression.Eq("Sold", false));
                    // -3 keeps unsold items whose status is neither 5 nor 6, and -4 below keeps
                    // those with a positive Mark.
                    criterions.Add(Expression.Not(Expression.In("Status", new[] {5, 6})));
                }
                else if (Status == -4)
                {
                    criterions.Add(Expression.Gt("Mark", 0));
                }

                // -1 reaches here with no condition added but still adds a description. A Status
                // that is not a key of Statuses throws KeyNotFoundException here.
                CriterionDescription += string.Format("  Status: {0}", Statuses[Status]);
            }

            if (Type > 0)
            {
                criterions.Add(Expression.Eq("Type", Type));
                // The lookup throws for a Type above 4, because Types has only keys 0 to 4.
                CriterionDescription += string.Format("  Typ umowy: {0}", Types[Type]);
            }

            return criterions;
        }

        /// <summary>
        /// Reads the bucket bounds by position in Global.Settings.OverdueDays. Status 2 has no
        /// lower bound and uses the first key as the exclusive maximum. Any other code n uses the
        /// key at index n - 20 as the inclusive minimum and the key at index n - 19 as the
        /// exclusive maximum. For 21 these are the second and third keys. An index past the end
        /// gives null through FirstOrDefault, so that bound is dropped.
        /// </summary>
        private void GetOverdueDaysRange(int status, out int? min, out int? max)
        {
            min = null;
            max = null;

            if (status == 2)
            {
                max = Global.Settings.OverdueDays.Select(x => (int?) x.Key).FirstOrDefault();
            }
            else
            {
                min = Global.Settings.OverdueDays.Skip(status - 20).Select(x => (int?)x.Key).FirstOrDefault();
                max = Global.Settings.OverdueDays.Skip(status + 1 - 20).Select(x => (int?) x.Key).FirstOrDefault();
            }
        }

        #endregion

        #region Implementacja IResetable

        public override void ClearCriterions()
        {
            // The base reset runs first. Each assignment goes through its setter, so SetProperty
            // runs for every change.
            base.ClearCriterions();
            ContractNo = null;
            FromDate = null;
            ToDate = null;
            Status = 0;
            Type = 0;
            PeriodType = 0;
        }

        #endregion
    }
}
