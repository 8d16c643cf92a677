/*
 * Holds the filter fields for the purchase contract list and turns them into query criteria.
 * BuildCriterions first takes the base criteria list, then adds one criterion for each field that
 * is filled, and appends a matching readable fragment to CriterionDescription. It also marks
 * access to personal data as authorized when enough customer identifiers are given. The key
 * dictionaries list the choices for the bound lists, and their keys are the same values that
 * BuildCriterions switches on. ClearCriterions resets the fields, and Copy makes a new filter with
 * the same field values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Gui.Properties;
using Expression = Ellenia.Core.Services.Model.Criteria.Expression;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public class PurchasesFilterModel : PointFilterModel
    {
        private readonly ICoreCustomerService _customerService;
        private readonly IStoreService _storeService;

        public PurchasesFilterModel()
        {
            _customerService = ServiceLocator.GetService<ICoreCustomerService>();
            _storeService = ServiceLocator.GetService<IStoreService>();

            // When the company setting asks for unclosed contracts by default, the filter starts
            // on the pseudo-state -2, which is the "unclosed" entry in ContractStates.
            if (new[] { DefaultFilterUnclosed.InRegistry, DefaultFilterUnclosed.InBothCases }.Contains(Global.Settings.DefaultFilterUnclosed))
                ContractState = -2;

            PersonalDataAuthorizationMethod = ((CoreSettings)Global.Settings).PersonalDataAuthorizationMethod;
            // Whether the user holds role "101" decides whether the personal data authorization
            // step in BuildCriterions runs at all, and which text CriteriaInfo shows.
            PersonalDataUnauthorizedAccess = PrincipalHelper.Principal.IsInRole("101");
        }

        public bool PersonalDataUnauthorizedAccess { get; set; }
        public int PersonalDataAuthorizationMethod { get; set; }

        public string CriteriaInfo
        {
            get
            {
                if (PersonalDataUnauthorizedAccess) return Resources.FILTER_TEXT_INFO;

                // An authorization method of 1 asks for one identifier. Any other value produces
                // the text asking for two.
                string authText = PersonalDataAuthorizationMethod == 1 ? "jednego" : "dwóch";
                return "Dostęp do danych wybranego klienta wymaga podania co najmniej " + authText + " z następujących kryteriów: Klient, Pesel / Nr dokumentu.";
            }
        }

        string _contractNo;
        public string ContractNo
        {
            get
            {
                return _contractNo;
            }
            set
            {
                SetProperty(ref _contractNo, value, () => ContractNo);
            }
        }

        string _customerName;
        public string CustomerName
        {
            get
            {
                return _customerName;
            }
            set
            {
                SetProperty(ref _customerName, value, () => CustomerName);
            }
        }

        string _pesel;
        public string Pesel
        {
            get
            {
                return _pesel;
            }
            set
            {
                SetProperty(ref _pesel, value, () => Pesel);
            }
        }

        int _periodType;
        public int PeriodType
        {
            get
            {
                return _periodType;
            }
            set
            {
                SetProperty(ref _periodType, value, () => PeriodType);
            }
        }

        /// <summary>
        /// The keys 0 to 3 are the PeriodType values that BuildCriterions maps to a date column.
        /// </summary>
        public IDictionary<int, string> PeriodTypes
        {
            get
            {
                return new Dictionary<int, string>
				{
					{ 0, "Data umowy" },
					{ 1, "Termin odkupu" },
					{ 2, "Data przejęcia" },
					{ 3, "Data rozwiązania" },
				};
            }
        }

        DateTime? _fromDate;
        public DateTime? FromDate
        {
            get
            {
                return _fromDate;
            }
            set
            {
                SetProperty(ref _fromDate, value, () => FromDate);
            }
        }

        DateTime? _toDate;
        public DateTime? ToDate
        {
            get
            {
                return _toDate;
            }
            set
            {
                SetProperty(ref _toDate, value, () => ToDate);
            }
        }

        int _contractType;
        public int ContractType
        {
            get
            {
                return _contractType;
            }
            set
            {
                SetProperty(ref _contractType, value, () => ContractType);
            }
        }

        public IDictionary<int, string> ContractTypes
        {
            get
            {
                // Key 0 is the blank choice, and BuildCriterions adds a type criterion only for
                // keys above 0.
                return new Dictionary<int, string>
				{
					{ 0, string.Empty },
					{ 1, "Standardowa" },
					{ 2, "Z prawem odkupu" },
					{ 3, "Przedwstępna" },
					{ 4, "Z rezerwacją" },
				};
            }
        }

        /// <summary>
        /// Contains the real purchase statuses except New, plus negative pseudo-states that
        /// BuildCriterions turns into compound conditions. Key -1 has no case of its own, so it
        /// only adds a description line. A new dictionary is built on every read.
        /// </summary>
        public IDictionary<int, string> ContractStates
        {
            get
            {
                var states = new PurchaseStatusBuilder(Global.Settings.OverdueDays).Statuses.Where(x => x.Key != ContractStatus.New).ToDictionary(x => x.Key, y => y.Value);
                states.Add(-1, "-");
                states.Add(-2, "Niezakończona");
                states.Add(-3, "Towar na stanie");
                states.Add(-4, "Wyróżniona");
                return states;
            }
        }

        int _contractState;
        public int ContractState
        {
            get
            {
                return _contractState;
            }
            set
            {
                SetProperty(ref _contractState, value, () => ContractState);
            }
        }

        string _description;
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                SetProperty(ref _description, value, () => Description);
            }
        }

        string _things;
        public string Things
        {
            get
            {
                return _things;
            }
            set
            {
                SetProperty(ref _things, value, () => Things);
            }
        }

        #region PointFilterModel overrides

        public override IList<ICriterion> BuildCriterions()
        {
            IList<ICriterion> criterions = base.BuildCriterions();

            // ContractNo is checked with IsNullOrWhiteSpace, while most other text fields only
            // skip null or empty, so a value made of spaces still filters on those fields.
            if (!string.IsNullOrWhiteSpace(ContractNo))
            {
                criterions.Add(DocNumberCriterion("ContractNo", ContractNo));
                CriterionDescription += string.Format("  Numer umowy: {0}", ContractNo);
            }

            if (!string.IsNullOrEmpty(CustomerName))
            {
                // The name is matched against both the customer and the plenipotentiary.
                criterions.Add(Expression.Or(Expression.MultiLike("Customer", CustomerName), Expression.MultiLike("Plenipotentiary", CustomerName)));
                CriterionDescription = string.Concat(CriterionDescription, string.Format("  Klient: {0}", CustomerName));
            }

            if (!string.IsNullOrEmpty(Pesel))
            {
                // One input box serves for both the personal ID number and the document number.
                criterions.Add(Expression.Or(Expression.Like("Pesel", Pesel), Expression.Like("DocNumber", Pesel)));
                CriterionDescription += string.Format("  Pesel / Nr dokumentu: {0}", Pesel);
            }

            string dateName = null;
            string dateDescription = null;
            switch (PeriodType)
            {
                case 0:
                    dateName = "Date";
                    dateDescription = "Data umowy";
                    break;
                case 1:
                    dateName = "RedemptionDate";
                    dateDescription = "Termin odkupu";
                    break;
                case 2:
                    dateName = "AlienationDate";
                    dateDescription = "Data przejęcia";
                    break;
                case 3:
                    dateName = "StatusDate";
                    dateDescription = "Data rozwiązania";
                    // Filtering by termination date also limits the results to expired contracts,
                    // but only when at least one date bound is given.
                    if (FromDate.HasValue || ToDate.HasValue)
                    {
                        criterions.Add(Expression.Eq("Status", ContractStatus.Expired));
                    }
                    break;
            }

            if (FromDate.HasValue)
            {
                criterions.Add(Expression.Ge(dateName, FromDate.Value));
                CriterionDescription = string.Concat(CriterionDescription, string.Format("  {0} od: {1}", dateDescription, FromDate.Value.ToShortDateString()));
            }

            if (ToDate.HasValue)
            {
                // The upper bound is "less than the next midnight". A ToDate on day D becomes less
                // than the start of day D+1, so all of day D is included.
                criterions.Add(Expression.Lt(dateName, ToDate.Value.AddDays(1)));
                CriterionDescription = string.Concat(CriterionDescription, string.Format("  {0} do: {1}", dateDescription, ToDate.Value.ToShortDateString()));
            }

            if (ContractType > 0)
            {
                criterions.Add(Expression.Eq("Type", ContractType));
                CriterionDescription += string.Format("  Typ umowy: {0}", ContractTypes[ContractType]);
            }

            if (ContractState != 0)
            {
                // Overdue states are recognized because their decimal text starts with "2": the
                // general state 2, and the bands 20, 21 and so on, which GetOverdueDaysRange turns
                // into OverdueDays limits.
                if (ContractState.ToString().StartsWith("2"))
                {
                    int? min, max;
                    GetOverdueDaysRange(ContractState, out min, out max);
						
                    if (min.HasValue)
                    {
                        criterions.Add(Expression.Ge("OverdueDays", min));
                    }

                    if (max.HasValue)
                    {
                        criterions.Add(Expression.Lt("OverdueDays", max));
                    }

                    criterions.Add(Expression.Eq("Status", ContractStatus.Overdue));
                }
                else
                {
                    switch (ContractState)
                    {
                        // The default state means still active: not expired, realized or extended,
                        // and with a redemption date that is today or later.
                        case ContractStatus.Default:
                            criterions.Add(Expression.Not(Expression.In(
                                "Status", 
                                new[] 
                                { 
                                    ContractStatus.Expired, 
                                    ContractStatus.Realized, 
                                    ContractStatus.Extended}
                                )
                            ));
                            criterions.Add(Expression.Ge("RedemptionDate", DateTime.Today));
                            break;
                        case ContractStatus.Extended:
                            criterions.Add(Expression.Eq("Status", ContractStatus.Extended));
                            break;
                        case ContractStatus.Realized:
                            criterions.Add(Expression.Eq("Status", ContractStatus.Realized));
                            break;
                        case ContractStatus.Expired:
                            criterions.Add(Expression.Eq("Status", ContractStatus.Expired));
                            break;
                        // An unclosed contract also excludes renewed ones, and it must have a
                        // redemption date.
                        case -2:
                            criterions.Add(Expression.Not(Expression.In(
                                "Status", 
                                new[] 
						        { 
							        ContractStatus.Realized, 
							        ContractStatus.Extended, 
							        ContractStatus.Expired, 
							        ContractStatus.Renewed
						        }
                                )
                            ));
                            criterions.Add(Expression.IsNotNull("RedemptionDate"));
                            break;
                        case -3:
                            criterions.Add(Expression.Eq("Sold", false));
                            criterions.Add(Expression.Not(Expression.Eq("Status", ContractStatus.Expired)));
                            break;
                        case -4:
                            criterions.Add(Expression.Gt("Mark", 0));
                            break;
                    }
                }

                // The lookup needs ContractState to be a key of ContractStates. A value that is
                // missing would throw there, after its criteria have already been added.
                CriterionDescription = string.Concat(CriterionDescription, string.Format("  Status umowy: {0}", ContractStates[ContractState]));
            }

            if (!string.IsNullOrEmpty(Things))
            {
                criterions.Add(Expression.In("Id", GetIdsForThings(Things)));
                CriterionDescription += string.Format("  Towary: {0}", Things);
            }

            if (!string.IsNullOrWhiteSpace(Description))
            {
                // A contract matches when either its own description or the description of any
                // Thing linked to it through Contract.Id matches.
                criterions.Add(Expression.Or(
                    Expression.MultiLike("Description", Description),
                    Subqueries.In("Id", "Contract.Id", typeof(Thing), new List<ICriterion>
                        {
                            Expression.MultiLike("Description", Description)
                        })
                ));
                CriterionDescription += string.Format("  Dodatkowe uwagi/Towar: {0}", Description);
            }

           
            if (!PersonalDataUnauthorizedAccess)
            {
                // Percent signs are removed and the text is trimmed, so wildcards and spaces do
                // not count as identifying data.
                var customerName = CustomerName?.Replace("%", "")?.Trim();
                var pesel = Pesel?.Replace("%", "")?.Trim();
                
                // Counts how many of the two identifiers are filled and compares the count with
                // the authorization method. With method 2, both the name and the ID or document
                // number are needed. When customers are found, access to their personal data is
                // authorized as a side effect of building the filter.
                if (new[] { customerName, pesel }.Where(x => !string.IsNullOrEmpty(x)).Count() >= PersonalDataAuthorizationMethod)
                {
                    var ids = _customerService.GetCustomerIds(customerName, pesel);
                    if (ids.Any()) PrincipalHelper.Principal.AuthorizePersonalDataAccess(ids);
                }
            }

            return criterions;
        }

        /// <summary>
        /// Bands are read from the OverdueDays keys in the order they are enumerated. If the keys
        /// are 30, 60 and 90, state 2 gives less than 30, state 20 gives 30 up to 60, state 21
        /// gives 60 up to 90, and state 22 gives 90 or more. This is because the key after the last
        /// one is missing, which leaves max null. A missing bound adds no criterion.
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
                max = Global.Settings.OverdueDays.Skip(status - 20 + 1).Select(x => (int?)x.Key).FirstOrDefault();
            }
        }

        private int[] GetIdsForThings(string things)
        {
            return _storeService.GetContractIdsForThing(Ellenia.Pawnshop.Services.Model.Contracts.ContractType.Purchase, things).ToArray();
        }

        /// <summary>
        /// ContractState goes back to 0, meaning no state filter, even when the constructor started
        /// it at -2. Description and Things are set to null, which BuildCriterions treats the same
        /// as empty.
        /// </summary>
        public override void ClearCriterions()
        {
            base.ClearCriterions();

            ContractNo = string.Empty;
            CustomerName = string.Empty;
            Pesel = string.Empty;
            FromDate = null;
            ToDate = null;
            ContractType = 0;
            ContractState = 0;
            PeriodType = 0;
            Description = null;
            Things = null;
        }

        #endregion

        /// <summary>
        /// The object initializer runs after the constructor, so the copied ContractState replaces
        /// any default of -2. The personal data flags are not copied but are read again from the
        /// settings and the principal.
        /// </summary>
        public PurchasesFilterModel Copy()
        {
            return new PurchasesFilterModel
            {
                ContractNo = ContractNo,
                CustomerName = CustomerName,
                Pesel = Pesel,
                Description = Description,
                FromDate = FromDate,
                ToDate = ToDate,
                ContractState = ContractState,
                ContractType = ContractType,
                PeriodType = PeriodType,
                Things = Things
            };
        }
    }
}
