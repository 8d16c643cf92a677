/*
 * Holds the criteria a user enters for a list of loan contracts. BuildCriterions turns them into
 * query criterions and appends a readable summary to CriterionDescription. When enough
 * personal-data criteria are given, it also grants the current principal access to the matching
 * customers' data. Status codes mix the loan statuses from LoanStatusBuilder with negative
 * pseudo-statuses and with codes starting with "2" that pick an overdue-days band. ClearCriterions
 * resets the filter values and Copy duplicates them into a new instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public class LoansFilterModel : PointFilterModel
    {
        private readonly ICoreCustomerService _customerService;
        private readonly IStoreService _storeService;
        private int _status;
        private int _type;
        public int _periodType;
        private DateTime? _fromDate;
        private DateTime? _toDate;
        private string _contractNo;
        private string _name;
        private string _pesel;
        private string _description;
        private string _things;

        public LoansFilterModel()
        {
            _customerService = ServiceLocator.GetService<ICoreCustomerService>();
            _storeService = ServiceLocator.GetService<IStoreService>();
            // Under either of these default-filter settings the list opens at status -2, which
            // BuildCriterions turns into Status < 4.
            if (new[] { DefaultFilterUnclosed.InRegistry, DefaultFilterUnclosed.InBothCases }.Contains(Global.Settings.DefaultFilterUnclosed))
            {
                Status = -2;
            }
            PersonalDataAuthorizationMethod = Global.Settings.PersonalDataAuthorizationMethod;
            // When the principal is in role "101", CriteriaInfo shows the resource text and
            // BuildCriterions skips the personal-data authorization step.
            PersonalDataUnauthorizedAccess = PrincipalHelper.Principal.IsInRole("101");
        }

        public bool PersonalDataUnauthorizedAccess { get; set; }
        public int PersonalDataAuthorizationMethod { get; set; }

        public int Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value, () => Status); }
        }

        public string CriteriaInfo
        {
            get
            {
                if (PersonalDataUnauthorizedAccess)
                {
                    return Resources.FILTER_TEXT_INFO;
                }

                // Method 1 asks for one criterion and any other value asks for two. The same
                // number is the threshold compared against the count of filled fields in
                // BuildCriterions.
                string authorizationMethod = PersonalDataAuthorizationMethod == 1 ? "jednego" : "dwóch";
                return $"Dostęp do danych wybranego klienta wymaga podania co najmniej {authorizationMethod} z następujących kryteriów: Pożyczkobiorca, Pesel / Nr dokumentu.";
            }
        }

        public IDictionary<int, string> Statuses
        {
            get
            {
                // A new dictionary is built on each call. Keys -1 to -4 must not already be among
                // the builder's statuses, because the collection initializer calls Add, which
                // throws on a duplicate key.
                var statuses = new Dictionary<int, string>(new LoanStatusBuilder(Global.Settings.OverdueDays).Statuses)
                {
                    { -1, "-" },
                    { -2, "Niezakończona" },
                    { -3, "Towar na stanie" },
                    { -4, "Wyróżniona" }
                };
                return statuses;
            }
        }

        public int Type
        {
            get { return _type; }
            set { SetProperty(ref _type, value, () => Type); }
        }
        /// <summary>
        /// Key 0 means no type filter; BuildCriterions filters by type only when Type is above 0.
        /// </summary>
        public IDictionary<int, string> Types
        {
            get
            {
                return new Dictionary<int, string>
                {
                    { 0, "" },
                    { 1, "Przewłaszczenie"},
                    { 2, "Poręczenie"},
                    { 3, "Weksel"},
                    { 4, "Raty" }
                };
            }
        }
        public int PeriodType
        {
            get { return _periodType; }
            set { SetProperty(ref _periodType, value, () => PeriodType); }
        }
        public IDictionary<int, string> PeriodTypes
        {
            get
            {
                return new Dictionary<int, string>
                {
                    { 0, "Data umowy"},
                    { 1, "Termin spłaty"},
                    { 2, "Data przewłaszczenia" },
                    { 3, "Data rozwiązania" },
                    { 4, "Termin rozliczenia" }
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

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, () => Name); }
        }

        public string Pesel
        {
            get { return _pesel; }
            set { SetProperty(ref _pesel, value, () => Pesel); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value, () => Description); }
        }

        public string Things
        {
            get { return _things; }
            set { SetProperty(ref _things, value, () => Things); }
        }

        /// <summary>
        /// Starts from the base criterions and adds one criterion, plus one summary fragment, for
        /// each filled field.
        /// </summary>
        public override IList<ICriterion> BuildCriterions()
        {
            var criterions = base.BuildCriterions();
            if (!string.IsNullOrWhiteSpace(ContractNo))
            {
                criterions.Add(DocNumberCriterion("ContractNo", ContractNo));
                CriterionDescription += string.Format("  Numer umowy: {0}", ContractNo);
            }
            string date = null;
            string dateLabel = null;
            // Maps PeriodType to the date column to filter on. An unlisted value leaves the column
            // null.
            switch (PeriodType)
            {
                case 0:
                    date = "Date";
                    dateLabel = PeriodTypes[PeriodType];
                    break;
                case 1:
                    date = "DueDate";
                    dateLabel = PeriodTypes[PeriodType];
                    break;
                case 2:
                    date = "AlienationDate";
                    dateLabel = PeriodTypes[PeriodType];
                    break;
                case 3:
                    date = "StatusDate";
                    dateLabel = PeriodTypes[PeriodType];
                    // Status 6 is required only when a date bound is actually set.
                    if (FromDate != null || ToDate != null)
                    {
                        criterions.Add(Expression.Eq("Status", 6));
                    }
                    break;
                case 4:
                    date = "RefundDate";
                    // This case uses its own label instead of the PeriodTypes entry.
                    dateLabel = "Data rozliczenia";
                    break;
            }
            if (FromDate != null)
            {
                criterions.Add(Expression.Ge(date, FromDate.Value));
                CriterionDescription += string.Format("  {0} od: {1}", dateLabel, FromDate.Value.ToShortDateString());
            }
            if (ToDate != null)
            {
                // The upper bound is exclusive on the following day, so a ToDate of day D matches
                // any time during D.
                criterions.Add(Expression.Lt(date, ToDate.Value.AddDays(1)));
                CriterionDescription += string.Format("  {0} do: {1}", dateLabel, ToDate.Value.ToShortDateString());
            }
            if (!string.IsNullOrEmpty(Name))
            {
                // The client name matches either the Name or the Plenipotentiary column.
                criterions.Add(Expression.Or(Expression.MultiLike("Name", Name), Expression.MultiLike("Plenipotentiary", Name)));
                CriterionDescription += string.Format("  Nazwa klienta: {0}", Name);
            }
            if (!string.IsNullOrEmpty(Pesel))
            {
                // The one field matches either the PESEL or the document number.
                criterions.Add(Expression.Or(Expression.Like("Pesel", Pesel), Expression.Like("DocNumber", Pesel)));
                CriterionDescription += string.Format("  Pesel / Nr dokumentu: {0}", Pesel);
            }
            if (!string.IsNullOrEmpty(Things))
            {
                // Goods text is resolved to loan contract ids through the store service first,
                // then matched against Id.
                criterions.Add(Expression.In("Id", GetIdsForThings(Things)));
                CriterionDescription += string.Format("  Towary: {0}", Things);
            }
            if (Status != 0)
            {
                if (Status > 0)
                {
                    // Codes whose digits start with "2" (2, 20, 21 and so on) all select Status 2,
                    // narrowed by an OverdueDays range. Example with OverdueDays keys 30, 60, 90:
                    // code 2 gives OverdueDays < 30, code 20 gives 30 to under 60, and code 22
                    // gives at least 90 with no upper bound.
                    if (Status.ToString().StartsWith("2"))
                    {
                        int? minDays;
                        int? maxDays;
                        GetOverdueDaysRange(Status, out minDays, out maxDays);
                        if (minDays.HasValue)
                        {
                            criterions.Add(Expression.Ge("OverdueDays", minDays));
                        }
                        if (maxDays.HasValue)
                        {
                            criterions.Add(Expression.Lt("OverdueDays", maxDays));
                        }
                        criterions.Add(Expression.Eq("Status", 2));
                    }
                    else
                    {
                        criterions.Add(Expression.Eq("Status", Status));
                    }
                }
                else if (Status == -2)
                {
                    // "Unfinished" means any status below 4.
                    criterions.Add(Expression.Lt("Status", 4));
                }
                else if (Status == -3)
                {
                    criterions.Add(Expression.Eq("Sold", false));
                    // Keeps contracts that are not sold and whose status is neither 5 nor 6.
                    criterions.Add(Expression.Not(Expression.In("Status", new[] { 5, 6 })));
                }
                else if (Status == -4)
                {
                    criterions.Add(Expression.Gt("Mark", LoanMark.None));
                }
                // Status must be a key of Statuses, or the indexer throws KeyNotFoundException.
                CriterionDescription += string.Format("  Status: {0}", Statuses[Status]);
            }
            if (Type > 0)
            {
                criterions.Add(Expression.Eq("Type", Type));
                CriterionDescription += string.Format("  Typ umowy: {0}", Types[Type]);
            }
            if (!string.IsNullOrWhiteSpace(Description))
            {
                // Matches the contract's own description, or any contract with a Thing whose
                // description matches, using a subquery on Thing's Contract.Id.
                criterions.Add(Expression.Or(Expression.MultiLike("Description", Description),
                    Subqueries.In("Id", "Contract.Id", typeof(Thing), new List<ICriterion> { Expression.MultiLike("Description", Description) })));
                CriterionDescription += string.Format("  Dodatkowe uwagi/Towar: {0}", Description);
            }
            // "%" is stripped and the values trimmed before counting, so wildcards alone do not
            // count as a criterion. Example: with method 2 and only a name entered, the count is 1
            // < 2 and no access is granted. Customer ids are looked up only when the threshold is
            // met, and access is granted only if some ids are found.
            if (!PersonalDataUnauthorizedAccess)
            {
                var name = Name?.Replace("%", "")?.Trim();
                var pesel = Pesel?.Replace("%", "")?.Trim();
                if (new[] { name, pesel }.Where(x => !string.IsNullOrEmpty(x)).Count() >= PersonalDataAuthorizationMethod)
                {
                    var ids = _customerService.GetCustomerIds(name, pesel);
                    if (ids.Any())
                    {
                        PrincipalHelper.Principal.AuthorizePersonalDataAccess(ids);
                    }
                }
            }
            return criterions;
        }

        /// <summary>
        /// Reads the keys of Global.Settings.OverdueDays in their stored order. FirstOrDefault over
        /// int? yields null once Skip passes the last key, which leaves that bound open.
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

        private int[] GetIdsForThings(string things)
        {
            return _storeService.GetContractIdsForThing(ContractType.Loan, things).ToArray();
        }

        /// <summary>
        /// Status returns to 0 (no status filter), not to the -2 default the constructor may set.
        /// The personal-data properties are left as they are.
        /// </summary>
        public override void ClearCriterions()
        {
            base.ClearCriterions();
            ContractNo = null;
            Name = null;
            Pesel = null;
            Description = null;
            FromDate = null;
            ToDate = null;
            Status = 0;
            Type = 0;
            PeriodType = 0;
            Things = null;
        }

        /// <summary>
        /// The new instance runs its own constructor, with service lookups, default status and
        /// personal-data settings, before these values overwrite it. Only the properties listed
        /// here are carried over; base-class state comes from that constructor.
        /// </summary>
        public LoansFilterModel Copy()
        {
            return new LoansFilterModel
            {
                ContractNo = ContractNo,
                Name = Name,
                Pesel = Pesel,
                Description = Description,
                FromDate = FromDate,
                ToDate = ToDate,
                Status = Status,
                Type = Type,
                PeriodType = PeriodType,
                Things = Things
            };
        }
    }
}
