/*
 * Holds the customer search form and turns it into query criteria. Each text, status and date
 * field is bound through SetProperty, and BuildCriterions adds a criterion only for the fields
 * that are filled in, appending a Polish label for each one to CriterionDescription. For users
 * outside role "101", BuildCriterions also looks up the customers matching the name, PESEL and
 * document entered, provided at least PersonalDataAuthorizationMethod of those three are filled.
 * It then grants the current principal access to their personal data, so building criteria has
 * that side effect. ClearCriterions resets the form fields for a new search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Core.Gui.Model
{
    public class CustomersFilterModel : FilterModel
    {
        private readonly ICoreCustomerService _customerService;

        public CustomersFilterModel()
        {
            _customerService = ServiceLocator.GetService<ICoreCustomerService>();
            PersonalDataAuthorizationMethod = ServiceLocator.GetService<CoreSettings>().PersonalDataAuthorizationMethod;
            // True for users in role "101"; for these users BuildCriterions skips the
            // personal-data lookup and authorization step.
            PersonalDataUnauthorizedAccess = PrincipalHelper.Principal.IsInRole("101");
        }

        #region parameters
        public bool PersonalDataUnauthorizedAccess { get; set; }

        /// <summary>
        /// Read from settings. It is the minimum number of name, PESEL and document fields that
        /// must be filled before access is granted, and CriteriaInfo treats 1 as "one" and any
        /// other value as "two".
        /// </summary>
        public int PersonalDataAuthorizationMethod { get; set; }

        #endregion

        #region criteria

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, () => Name); }
        }

        private string _address;
        public string Address
        {
            get { return _address; }
            set { SetProperty(ref _address, value, () => Address); }
        }

        private string _pesel;
        public string Pesel
        {
            get { return _pesel; }
            set { SetProperty(ref _pesel, value, () => Pesel); }
        }

        private string _phone;
        public string Phone
        {
            get { return _phone; }
            set { SetProperty(ref _phone, value, () => Phone); }
        }

        private string _othersData;
        public string OthersData
        {
            get { return _othersData; }
            set { SetProperty(ref _othersData, value, () => OthersData); }
        }

        private string _remarks;
        public string Remarks
        {
            get { return _remarks; }
            set { SetProperty(ref _remarks, value, () => Remarks); }
        }

        private string _nip;
        public string Nip
        {
            get { return _nip; }
            set { SetProperty(ref _nip, value, () => Nip); }
        }

        private string _docNumber;
        public string DocNumber
        {
            get { return _docNumber; }
            set { SetProperty(ref _docNumber, value, () => DocNumber); }
        }

        public bool HasLoans { get; set; }

        /// <summary>
        /// -1 is the "any status" value: it maps to an empty entry in Statuses and makes
        /// BuildCriterions add no status criterion.
        /// </summary>
        private int _status = -1;
        public int Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value, () => Status); }
        }

        /// <summary>
        /// Builds a new dictionary on each read, pairing status codes 0 to 3 with Polish labels
        /// plus the empty -1 entry.
        /// </summary>
        public IDictionary<int, string> Statuses
        {
            get { return new Dictionary<int, string> { { -1, "" }, { 0, "Klient" }, { 1, "Klient stały" }, { 2, "Klient nierzetelny" }, { 3, "Klient zablokowany" } }; }
        }

        public string CriteriaInfo
        {
            get
            {
                var count = PersonalDataAuthorizationMethod == 1 ? "jednego" : "dwóch";

                return "Brak uprawnień do podglądu danych osobowych. Dostęp do danych wybranego klienta wymaga podania co najmniej " + count + " z następujących kryteriów: Nazwisko imię, Pesel, Numer dokumentu.";
            }
        }

        private DateTime? _fromDate;
        public DateTime? FromDate
        {
            get { return _fromDate; }
            set { SetProperty(ref _fromDate, value, () => FromDate); }
        }

        private DateTime? _toDate;
        public DateTime? ToDate
        {
            get { return _toDate; }
            set { SetProperty(ref _toDate, value, () => ToDate); }
        }
        #endregion

        public override IList<ICriterion> BuildCriterions()
        {
            var criterions = base.BuildCriterions();

            if (HasLoans)
            {
                criterions.Add(Expression.Eq("HasLoans", HasLoans));
            }

            if (!string.IsNullOrEmpty(Name))
            {
                criterions.Add(Expression.MultiLike("Name", Name));
                CriterionDescription += string.Format("  Nazwa klienta: {0}", Name);
            }

            if (!string.IsNullOrEmpty(Address))
            {
                criterions.Add(Expression.MultiLike("Address", Address));
                CriterionDescription += string.Format("  Adres klienta: {0}", Address);
            }

            if (!string.IsNullOrEmpty(Phone))
            {
                // Appending "%" turns Phone, Pesel, DocNumber, Nip and OthersData into prefix
                // matches, so "600" matches "600123456".
                criterions.Add(Expression.Like("Phone", Phone + "%"));
                CriterionDescription += string.Format("  Telefon: {0}", Phone);
            }

            if (Status >= 0)
            {
                criterions.Add(Expression.Eq("Status", Status));
                CriterionDescription += string.Format("  Status: {0}", Status);
            }

            if (!string.IsNullOrEmpty(Remarks))
            {
                criterions.Add(Expression.MultiLike("Info", Remarks));
                CriterionDescription += string.Format("  Uwagi: {0}", Remarks);
            }

            if (!string.IsNullOrEmpty(Pesel))
            {
                criterions.Add(Expression.Like("Pesel", Pesel + "%"));
                CriterionDescription += string.Format("  PESEL: {0}", Pesel);
            }

            if (!string.IsNullOrEmpty(DocNumber))
            {
                criterions.Add(Expression.Like("DocNumber", DocNumber + "%"));
                CriterionDescription += string.Format("  Dok. tożsamości: {0}", DocNumber);
            }

            if (!string.IsNullOrEmpty(Nip))
            {
                // The prefix is checked against both Nip and NormalizedNip, so a row matches if
                // either column starts with the entered text.
                criterions.Add(Expression.Or(Expression.Like("Nip", Nip + "%"), Expression.Like("NormalizedNip", Nip + "%")));
                CriterionDescription += string.Format("  Nip: {0}", Nip);
            }

            if (!string.IsNullOrEmpty(OthersData))
            {
                string value = OthersData + "%";

                // Nested Or chain: a customer matches if any of Parameter1 to Parameter5 starts
                // with the entered text.
                criterions.Add(Expression.Or(
                    Expression.Like("Parameter1", value),
                    Expression.Or(Expression.Like("Parameter2", value),
                        Expression.Or(Expression.Like("Parameter3", value),
                            Expression.Or(Expression.Like("Parameter4", value), Expression.Like("Parameter5", value))))));

                CriterionDescription += string.Format("  Dane dodatkowe: {0}", OthersData);
            }

            if (FromDate != null)
            {
                criterions.Add(Expression.Ge("InputDate", FromDate.Value));
                CriterionDescription += @"  Data wprowadzenia od: " + FromDate.Value.ToShortDateString();
            }

            if (ToDate != null)
            {
                // Less-than the next day makes the end date inclusive: a ToDate at midnight of day
                // D keeps every entry up to 23:59:59 of D.
                criterions.Add(Expression.Lt("InputDate", ToDate.Value.AddDays(1)));
                CriterionDescription += @"  Data wprowadzenia do: " + ToDate.Value.ToShortDateString();
            }

            if (!PersonalDataUnauthorizedAccess)
            {
                // Wildcards and surrounding spaces are stripped before counting, so a field
                // holding only "%" or spaces does not count toward the threshold. For example,
                // Name "Kow%" with Pesel and DocNumber empty gives a count of 1: that triggers the
                // lookup when the method is 1 but not when it is 2.
                var name = Name?.Replace("%", "")?.Trim();
                var pesel = Pesel?.Replace("%", "")?.Trim();
                var doc = DocNumber?.Replace("%", "")?.Trim();

                if (new[] { name, pesel, doc }.Where(x => !string.IsNullOrEmpty(x)).Count() >=
                    PersonalDataAuthorizationMethod)
                {
                    var customers = _customerService.GetCustomerIds(name, pesel, doc);

                    // Access is granted only when the lookup returns at least one customer id.
                    if (customers.Any())
                    {
                        PrincipalHelper.Principal.AuthorizePersonalDataAccess(customers);
                    }
                }
            }

            return criterions;
        }


        /// <summary>
        /// Resets the text criteria to empty and Status to -1, so the next BuildCriterions call
        /// adds none of those criteria.
        /// </summary>
        public override void ClearCriterions()
        {
            base.ClearCriterions();
            Name = string.Empty;
            Address = string.Empty;
            Pesel = string.Empty;
            Phone = string.Empty;
            Nip = string.Empty;
            Remarks = string.Empty;
            OthersData = string.Empty;
            DocNumber = string.Empty;
            Status = -1;
        }
    }
}
