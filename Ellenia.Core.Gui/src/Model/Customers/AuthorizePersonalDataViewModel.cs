/*
 * Runs a dialog in which the operator re-enters a customer's name, Pesel and document number, to
 * be checked against the stored customer before access to that customer's personal data is
 * granted. Show reloads the customer by Id and reads from CoreSettings how many identifiers are
 * required. OnValidate compares the typed values with the record. OnSaving then records the grant
 * on the current principal for the customer's Id.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Customers;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Customers;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Ellenia.Core.Gui.Model.Customers
{
    public class AuthorizePersonalDataViewModel : DialogModel<Customer>
    {
        private readonly ICoreCustomerService _customerService;

        public AuthorizePersonalDataViewModel() : base(new AuthorizePersonalDataView())
        {
            _customerService = ServiceLocator.GetService<ICoreCustomerService>();
        }

        /// <summary>
        /// Required number of identifiers; OnValidate caps it at the number the record actually
        /// holds, so a value of 0 makes every field optional.
        /// </summary>
        public int PersonalDataAuthorizationMethod { get; set; }

        /// <summary>
        /// Only customer.Id is read; the record is fetched again through the service, so validation
        /// compares against stored values and not the caller's copy.
        /// </summary>
        public bool Show(Customer customer)
        {
            Item = _customerService.GetCustomer(customer.Id);
            PersonalDataAuthorizationMethod = ServiceLocator.GetService<CoreSettings>().PersonalDataAuthorizationMethod;
            return Show();
        }

        protected override bool OnValidate(int page)
        {
            var customerVerifyCount = new[] { Item.Name, Item.Pesel, Item.DocNumber }.Where(x => !string.IsNullOrEmpty(x)).Count();
            var notEmptyVerifyCount = new[] { Name, Pesel, DocNumber }.Where(x => !string.IsNullOrEmpty(x)).Count();
            // Example: the record has a name and a Pesel but no document number (count 2) and the
            // setting is 3, so min is 2. If only the name is typed (1 < 2), the empty Pesel is
            // flagged, and the empty document number is not, since the record has none.
            var min = Math.Min(customerVerifyCount, PersonalDataAuthorizationMethod);
            var msg = $"Wymagane jest podanie conajmniej {PersonalDataAuthorizationMethod} identyfikatorów klienta";
            // An empty field is an error when the record has that value and fewer than min
            // fields are filled. The mismatch check runs only if this one passes.
            if (this.Validate(() => Name, x => string.IsNullOrEmpty(x) && (!string.IsNullOrEmpty(Item.Name) && notEmptyVerifyCount < min), msg))
                this.Validate(() => Name, x => !string.IsNullOrEmpty(x) && !Equals(x, Item.Name), "Niezgodne nazwisko, imię");

            if (this.Validate(() => Pesel, x => string.IsNullOrEmpty(x) && (!string.IsNullOrEmpty(Item.Pesel) && notEmptyVerifyCount < min), msg))
                this.Validate(() => Pesel, x => !string.IsNullOrEmpty(x) && !Equals(x, Item.Pesel), "Niezgodny numer PESEL");

            if (this.Validate(() => DocNumber, x => string.IsNullOrEmpty(x) && (!string.IsNullOrEmpty(Item.DocNumber) && notEmptyVerifyCount < min), msg))
                this.Validate(() => DocNumber, x => !string.IsNullOrEmpty(x) && !Equals(x, Item.DocNumber), "Niezgodny numer dokumentu");
            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            PrincipalHelper.Principal.AuthorizePersonalDataAccess(Item.Id);
            return base.OnSaving();
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, () => Name); }
        }

        private string _pesel;
        public string Pesel
        {
            get { return _pesel; }
            set { SetProperty(ref _pesel, value, () => Pesel); }
        }

        private string _docNumber;
        public string DocNumber
        {
            get { return _docNumber; }
            set { SetProperty(ref _docNumber, value, () => DocNumber); }
        }

        /// <summary>
        /// Strips every space from both strings and compares ignoring case, so "AB 12" matches
        /// "ab12". A null first string gives false, and so does a null second string against a
        /// non-null first.
        /// </summary>
        private bool Equals(string str1, string str2)
        {
            return str1?.Replace(" ", "")?.Equals(str2?.Replace(" ", ""), StringComparison.CurrentCultureIgnoreCase) ?? false;
        }
    }
}
