/*
 * Drives a dialog that edits a Customer. The constructor copies the customer's fields into
 * bindable properties, stripping hyphens from postcodes and identity numbers and spaces from the
 * bank account. OnValidate checks those properties across three dialog pages. OnSaving writes them
 * back in formatted form, records who entered or changed the record and when, and stores it
 * through ICustomerService. The customer's Pesel field carries a PESEL when Type is 1 and a REGON
 * otherwise, so the Pesel and Regon properties both start from it and only one is saved. Two
 * commands fill fields from a NIP lookup or an employer picker, and up to five extra labels come
 * from settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Printing;
using Ellenia.Core.Gui.Verification;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Customers;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Pawnshop.Gui.Resources;
using Ellenia.Pawnshop.Gui.Model.Customers;
using Ellenia.Pawnshop.Gui.View.Customers;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class CustomerUpdateViewModel : DialogModel<Customer>
    {
        #region Fields

        /// <summary>
        /// Taken from ServiceLocator in the constructor and used for saving, duplicate-number
        /// checks and the NIP lookup.
        /// </summary>
        private ICustomerService _customerService;

        /// <summary>
        /// Index of the dialog page to show. Validation sets it to 0 for identity data, 1 for the
        /// mailing address and 2 for the bank account.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// The mailing address object the customer had when the dialog opened. IsMailingAddress
        /// restores it when the option is switched back on, so unchecking and rechecking keeps the
        /// earlier values.
        /// </summary>
        private Address _originMailingAddress;

        private string _name;
        private string _city;
        private string _postCode;

        private string _mailingAddressCity;
        private string _mailingAddressPostCode;
        private string _mailingAddressStreet;
        private string _mailingAddressNumber;

        private string _pesel;        
        private string _regon;
        private string _nip;

        private string _employerName;
        private string _employerAddress;
        private string _bankAccount;

        private bool _isMailingAddress;

        #endregion

        #region Constructors

        /// <summary>
        /// For a new customer. After the main constructor has run, City is overwritten with the
        /// pawnshop's own city from Global.
        /// </summary>
        public CustomerUpdateViewModel()
            : this(new Customer())
        {
            City = Global.Pawnshop.Address.City;
        }

        /// <summary>
        /// Expects customer.Address to be non-null, since Address.City and Address.PostCode are
        /// read without a check. SourceOfIncome and CustomizedDescription are created when missing
        /// so that later code can write into them.
        /// </summary>
        public CustomerUpdateViewModel(Customer customer)
            : base(new CustomerUpdateView())
        {
            _customerService = ServiceLocator.GetService<ICustomerService>();

            // Tworzenie pustych pol na zrodlo dochodu klienta na razie.
            if (customer.SourceOfIncome == null)
            {
                customer.SourceOfIncome = new SourceOfIncome();
            }


            if (customer.CustomizedDescription == null)
            {
                customer.CustomizedDescription = new CustomizedDescription();

            }

            // Item must be set before IsMailingAddress is assigned, because that setter writes
            // Item.MailingAddress.
            Item = customer;

            // Captured before IsMailingAddress is set, because its setter falls back to this
            // value; setting it to true reassigns the same object.
            _originMailingAddress = customer.MailingAddress;

            IsMailingAddress = (customer.MailingAddress != null);

            Name = Item.Name;
            City = Item.Address.City;

            // Stored without hyphens. For example, "12-345" becomes "12345", and OnSaving puts the
            // hyphen back after two characters. A blank postcode becomes null.
            PostCode = string.IsNullOrWhiteSpace(Item.Address.PostCode) ? null : Item.Address.PostCode.Replace("-", "");

            if (IsMailingAddress)
            {
              MailingAddressCity = customer.MailingAddress.City;
              MailingAddressPostCode = string.IsNullOrWhiteSpace(Item.MailingAddress.PostCode) ? null : Item.MailingAddress.PostCode.Replace("-", "");

              MailingAddressStreet = customer.MailingAddress.Street;
              MailingAddressNumber = customer.MailingAddress.Number;
            }
            else
            {
              // With no mailing address, the street is prefilled with a fixed prefix so that
              // enabling the address starts from it.
              MailingAddressStreet = "ul. ";
            }

            // With SkipIdsVerification on, the number is shown exactly as stored. Otherwise
            // hyphens are removed so the digit checks and the save-time formatting apply.
            Pesel = Item.SkipIdsVerification ? Item.Pesel : (string.IsNullOrWhiteSpace(Item.Pesel) ? null : Item.Pesel.Replace("-", ""));

            // REGON is read from the same Pesel field, because OnSaving writes Pesel back for Type
            // 1 and Regon otherwise.
            Regon = Item.SkipIdsVerification ? Item.Pesel : (string.IsNullOrWhiteSpace(Item.Pesel) ? null : Item.Pesel.Replace("-", ""));
            Nip = Item.SkipIdsVerification ? Item.Nip : (string.IsNullOrWhiteSpace(Item.Nip) ? null : Item.Nip.Replace("-", ""));

            // Spaces are removed here, and OnSaving regroups the digits.
            BankAccount = Item.SourceOfIncome == null || string.IsNullOrWhiteSpace(Item.SourceOfIncome.BankAccount) ? null : Item.SourceOfIncome.BankAccount.Replace(" ", "");
            EmployerName = Item.SourceOfIncome.EmployerName;
            EmployerAddress = Item.SourceOfIncome.EmployerAddress;

            SearchEmployerCommand = new DelegateCommand(OnSearchEmployer);

            SearchBIRCommand = new DelegateCommand(OnSearchBIR);

            LoadParameters();
        }

        #endregion

        #region Properties

        /// <summary>
        /// A new list is built on every read.
        /// </summary>
        public IList<string> DocTypes
        {
            get { return new List<string> { "dowód osobisty", "paszport", "prawo jazdy", "książeczka wojskowa" }; }
        }

        #endregion

        #region Overriden methods

        /// <summary>
        /// Copies the edited properties back into Item, reformats them, saves through the service
        /// and always returns true.
        /// </summary>
        protected override bool OnSaving()
        {
            Item.Name = Name;

            Item.Address.City = City;

            // The postcode is trimmed of mask characters at its ends, and a hyphen goes after the
            // second character: "12345" becomes "12-345".
            var address = GetRealValue(PostCode);
            Item.Address.PostCode = string.IsNullOrEmpty(address) ? null : string.Format("{0}-{1}", address.Substring(0, 2), address.Substring(2));

            // Only one number is kept: Pesel for Type 1, Regon for any other type. Both go into
            // Item.Pesel, raw when verification is skipped and trimmed otherwise.
            Item.Pesel = Item.SkipIdsVerification ? (Item.Type == 1 ? Pesel : Regon) : (Item.Type == 1 ? GetRealValue(Pesel) : GetRealValue(Regon));
            Item.Nip = Item.SkipIdsVerification ? Nip : FormattedNip();

            // The grouping reads fixed positions up to index 22, so the value needs at least 22
            // characters. For example, "12345678901234567890123456" becomes "12 3456 7890 1234
            // 5678 9012 3456".
            var bankAccount = GetRealValue(BankAccount);
            Item.SourceOfIncome.BankAccount = string.IsNullOrEmpty(bankAccount) ? null : string.Format(
                "{0} {1} {2} {3} {4} {5} {6}", bankAccount.Substring(0, 2), bankAccount.Substring(2, 4), bankAccount.Substring(6, 4),
                bankAccount.Substring(10, 4), bankAccount.Substring(14, 4), bankAccount.Substring(18, 4), bankAccount.Substring(22));

            Item.SourceOfIncome.EmployerName = EmployerName;
            Item.SourceOfIncome.EmployerAddress = EmployerAddress;

            // Item.MailingAddress is non-null here because the IsMailingAddress setter assigned
            // it.
            if (IsMailingAddress)
            {
                Item.MailingAddress.City = MailingAddressCity;

                var mailingAddress = GetRealValue(MailingAddressPostCode);
                Item.MailingAddress.PostCode = string.IsNullOrEmpty(mailingAddress) ? null : string.Format("{0}-{1}", mailingAddress.Substring(0, 2), mailingAddress.Substring(2));

                Item.MailingAddress.Street = MailingAddressStreet;
                Item.MailingAddress.Number = MailingAddressNumber;
            }
            else
            {
                Item.MailingAddress = null;
            }

            // Id 0 marks a record not yet stored, so the entry date and user are filled. A stored
            // record gets the modification date and user instead.
            if (Item.Id == 0)
            {
                Item.Giodo.InputDate = DateTime.Now;
                Item.Giodo.InputUserSymbol = PrincipalHelper.Identity.Name;
            }
            else
            {
                Item.Giodo.ModifyDate = DateTime.Now;
                Item.Giodo.ModifyUserSymbol = PrincipalHelper.Identity.Name;
            }

            // The returned Id is written back, so a new record gets its Id and a later save takes
            // the modification branch.
            Item.Id = _customerService.UpdateCustomer(Item);

            // After the first save the related Giodo record's Id is fetched from the service by
            // customer Id.
            if (Item.Giodo.Id == 0)
            {
                Item.Giodo.Id = _customerService.GetGiodoId(Item.Id);
            }

            return true;
        }

        /// <summary>
        /// Each Validate call passes a condition that marks its field invalid. A failed check moves
        /// CurrentPage to the page holding that field, and later failures override earlier ones.
        /// </summary>
        protected override bool OnValidate(int page)
        {
            const string msg1 = "Istnieje już zarejestrowany klient o podanym numerze";
            const string msg2 = "Czy na pewno chcesz kontynuować?";

            if (!Validate(() => Name, x => string.IsNullOrWhiteSpace(x), Item.Type == 1 ? "Nazwisko, imię nie może być puste" : "Nazwa firmy nie może być pusta"))
            { CurrentPage = 0; }

            if (!Validate(() => City, x => string.IsNullOrWhiteSpace(x), "Miejscowość nie może być pusta"))
            { CurrentPage = 0; }

            // Walidacja na kodzie pocztowym zamieszkania.
            if (!Validate(() => PostCode, x => !IsValidPosCode(x), "Niepoprawny numer kodu pocztowego"))
            { CurrentPage = 0; }

            // Walidacja na PESEL.
            if (!Validate(() => Pesel, 
                    x => !Item.SkipIdsVerification && Item.Type == 1 && !IsValidPesel(x), 
                    "Nieprawidłowy numer PESEL"))
            {
                CurrentPage = 0;
            }
            else if (CurrentPage == 0)
            {
                // Wczytanie PESELa i sprawdzenie, czy istnieją osoby o takim PESELu.
                var pesel = Item.SkipIdsVerification ? Pesel : GetRealValue(Pesel);
                
                // Runs only when the PESEL check passed and CurrentPage is 0. The PESEL rule
                // applies only to Type 1 when verification is not skipped. The service receives
                // Item.Id and the number in the second slot. If the user declines to continue, an
                // always-true condition attaches the duplicate message to the field.
                if (!string.IsNullOrEmpty(pesel) && _customerService.ExistAnotherCustomerWithNumber(Item.Id, null, pesel))
                {
                    // Wyświetlenie pytania.
                    if (!MessageBox.ShowQuestion(string.Format("{0} PESEL.\n{1}", msg1, msg2), true))
                    { Validate(() => Pesel, x => true, msg1); }
                }
            }

            // Walidacja na REGON.
            if (!Validate(() => Regon, 
                    x => !Item.SkipIdsVerification && Item.Type == 2 && !IsValidRegon(x), 
                    "Nieprawidłowy numer REGON"))
            {
                CurrentPage = 0;
            }
            else if (CurrentPage == 0)
            {
                // Wczytanie REGONu i sprawdzenie, czy istnieją osoby o takim REGONie.
                var regon = Item.SkipIdsVerification ? Regon : GetRealValue(Regon);

                // REGON is checked only for Type 2. Its duplicate lookup uses the same second slot
                // as PESEL, since both numbers are stored in the Pesel field.
                if (!string.IsNullOrEmpty(regon) && _customerService.ExistAnotherCustomerWithNumber(Item.Id, null, regon))
                {
                    // Wyświetlenie pytania.
                    if (!MessageBox.ShowQuestion(string.Format("{0} REGON.\n{1}", msg1, msg2), true))
                    { Validate(() => Regon, x => true, msg1); }
                }
            }

            // Walidacja na NIP.
            if (!Validate(() => Nip, 
                    x => !Item.SkipIdsVerification && !IsValidNip(x), 
                    "Nieprawidłowy numer NIP"))
            {
                CurrentPage = 0;
            }
            else if (CurrentPage == 0)
            {
                // Wczytanie NIP i sprawdzenie, czy istnieją osoby o takim NIpie.
                var nip = Item.SkipIdsVerification ? Nip : FormattedNip();

                // NIP is checked whatever the Type. The duplicate lookup uses the hyphenated form
                // that OnSaving stores, passed in the first slot.
                if (!string.IsNullOrEmpty(nip) && _customerService.ExistAnotherCustomerWithNumber(Item.Id, nip, null))
                {
                    // Wyświetlenie pytania.
                    if (!MessageBox.ShowQuestion(string.Format("{0} NIP.\n{1}", msg1, msg2), true))
                    { Validate(() => Nip, x => true, msg1); }
                }
            }

            // Walidacja adresu korespondencyjnego.
            if (IsMailingAddress)
            {
                // Walidacja na miejscowość adresu korespondencyjnego.
                if (!Validate(() => MailingAddressCity, x => string.IsNullOrWhiteSpace(x), "Miejscowość nie może być pusta"))
                { CurrentPage = 1; }

                // Walidacja na kody pocztowe adresu korespondencyjnego.
                if (!Validate(() => MailingAddressPostCode, x => !IsValidPosCode(x), "Niepoprawny numer kodu pocztowego"))
                { CurrentPage = 1; }
            }

            // Walidacja na numer rachunku bankowego.
            if (!Validate(() => BankAccount, x => !IsValidBankAccount(x), "Nieprawidłowy numer rachunku bankowego"))
            { CurrentPage = 2; }

            // The overall result comes from the base class after all field checks have run.
            return base.OnValidate(page);
        }

        #endregion

        #region Public properties

        public int CurrentPage
        {
            get { return _currentPage; }

            set { SetProperty<int>(ref _currentPage, value, () => CurrentPage); }
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty<string>(ref _name, value, () => Name); }
        }

        public string City
        {
            get { return _city; }
            set { SetProperty<string>(ref _city, value, () => City); }
        }

        public string PostCode
        {
            get { return _postCode; }
            set { SetProperty<string>(ref _postCode, value, () => PostCode); }
        }

        public string MailingAddressCity
        {
            get { return _mailingAddressCity; }
            set { SetProperty<string>(ref _mailingAddressCity, value, () => MailingAddressCity); }
        }

        public string MailingAddressPostCode
        {
            get { return _mailingAddressPostCode; }
            set { SetProperty<string>(ref _mailingAddressPostCode, value, () => MailingAddressPostCode); }
        }

        public string MailingAddressStreet
        {
            get { return _mailingAddressStreet; }
            set { SetProperty<string>(ref _mailingAddressStreet, value, () => MailingAddressStreet); }
        }

        public string MailingAddressNumber
        {
            get { return _mailingAddressNumber; }
            set { SetProperty<string>(ref _mailingAddressNumber, value, () => MailingAddressNumber); }
        }

        public string Pesel
        {
            get { return _pesel; }
            set { SetProperty<string>(ref _pesel, value, () => Pesel); }
        }

        public string Regon
        {
            get { return _regon; }
            set { SetProperty<string>(ref _regon, value, () => Regon); }
        }

        public string Nip
        {
            get { return _nip; }
            set { SetProperty<string>(ref _nip, value, () => Nip); }
        }

        public string EmployerName
        {
            get { return _employerName; }
            set { SetProperty<string>(ref _employerName, value, () => EmployerName); }
        }

        public string EmployerAddress
        {
            get { return _employerAddress; }
            set { SetProperty<string>(ref _employerAddress, value, () => EmployerAddress); }
        }

        public string BankAccount
        {
            get { return _bankAccount; }
            set { SetProperty<string>(ref _bankAccount, value, () => BankAccount); }
        }

        /// <summary>
        /// Label text set by LoadParameters, with no change notification. Parameter1Visible is true
        /// only when the label is not blank.
        /// </summary>
        public string Parameter1 { get; set; }

        public bool Parameter1Visible
        {
            get { return !string.IsNullOrWhiteSpace(Parameter1); }
        }

        public string Parameter2 { get; set; }

        public bool Parameter2Visible
        {
            get { return !string.IsNullOrWhiteSpace(Parameter2); }
        }

        public string Parameter3 { get; set; }

        public bool Parameter3Visible
        {
            get { return !string.IsNullOrWhiteSpace(Parameter3); }
        }

        public string Parameter4 { get; set; }

        public bool Parameter4Visible
        {
            get { return !string.IsNullOrWhiteSpace(Parameter4); }
        }

        public string Parameter5 { get; set; }

        public bool Parameter5Visible
        {
            get { return !string.IsNullOrWhiteSpace(Parameter5); }
        }

        /// <summary>
        /// Stored directly on Item. Turning verification off strips every non-digit from Nip, Pesel
        /// and Regon so they meet the digit-based checks.
        /// </summary>
        public bool SkipIdsVerification
        {
            get { return Item.SkipIdsVerification; }
            set
            {
                Item.SkipIdsVerification = value;

                OnPropertyChanged(() => SkipIdsVerification);

                if (!value)
                {
                    Nip = GetDigitOnly(Nip);
                    Pesel = GetDigitOnly(Pesel);
                    Regon = GetDigitOnly(Regon);
                }
              
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Trims mask characters from the NIP's ends and groups it as 3-3-2-rest: "1234567890"
        /// becomes "123-456-78-90". Empty input gives null.
        /// </summary>
        private string FormattedNip()
        {
            var nip = GetRealValue(Nip);

            return string.IsNullOrEmpty(nip) ? null : string.Format("{0}-{1}-{2}-{3}",
                nip.Substring(0, 3), nip.Substring(3, 3), nip.Substring(6, 2), nip.Substring(8));
        }

        /// <summary>
        /// An empty postcode passes. Otherwise at least 5 characters must remain after trimming.
        /// </summary>
        private bool IsValidPosCode(string value)
        {
            var pc = GetRealValue(value);
            return string.IsNullOrEmpty(pc) || pc.Length >= 5;
        }

        /// <summary>
        /// An empty value passes. Otherwise the trimmed value goes to the shared PESEL check, and
        /// the REGON, NIP and IBAN methods below follow the same pattern.
        /// </summary>
        private bool IsValidPesel(string value)
        {
            var pesel = GetRealValue(value);
            return string.IsNullOrEmpty(pesel) || Ellenia.Core.Gui.Verification.Pesel.IsValid(pesel);
        }

        private bool IsValidRegon(string value)
        {
            var regon = GetRealValue(value);
            return string.IsNullOrEmpty(regon) || Ellenia.Core.Gui.Verification.Regon.IsValid(regon);
        }

        private bool IsValidNip(string value)
        {
            var nip = GetRealValue(value);
            return string.IsNullOrEmpty(nip) || Ellenia.Core.Gui.Verification.Nip.IsValid(nip);
        }

        private bool IsValidBankAccount(string value)
        {
            var ba = GetRealValue(value);
            return string.IsNullOrEmpty(ba) || Iban.IsValid(ba);
        }

        /// <summary>
        /// Trims underscores, hyphens and spaces only at the ends: "__12345_" becomes "12345",
        /// while inner hyphens stay. Null or empty input gives null.
        /// </summary>
        private string GetRealValue(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value.Trim(new[] { '_', '-', ' ' });
        }

        #endregion

        /// <summary>
        /// Reads up to five label texts from settings by index. A missing index gives null, and a
        /// non-blank text gets a trailing colon: "Note" becomes "Note:".
        /// </summary>
        private void LoadParameters()
        {
            string[] clientDescriptions = Global.Settings.CustomizedDescriptions;

            Func<int, string> func = (i) =>
            {
                if (clientDescriptions != null && clientDescriptions.Length > i)
                {
                    string dscr = clientDescriptions[i];

                    if (!string.IsNullOrWhiteSpace(dscr) && !dscr.EndsWith(":"))
                    {
                        dscr += ":";
                    }
                    return dscr;
                }
                return null;
            };

            Parameter1 = func(0);
            Parameter2 = func(1);
            Parameter3 = func(2);
            Parameter4 = func(3);
            Parameter5 = func(4);
        }

        /// <summary>
        /// True only when none of the five labels is visible.
        /// </summary>
        public bool ConfigureParameters
        {
            get
            {
                return ((!Parameter1Visible) && (!Parameter2Visible) &&
                   (!Parameter3Visible) && (!Parameter4Visible) && (!Parameter5Visible));
            }
        }

        #region Komendy

        public DelegateCommand SearchBIRCommand { get; private set; }
        /// <summary>
        /// Requires a non-empty, valid NIP before asking the service for company data.
        /// </summary>
        private void OnSearchBIR()
        {
            if (string.IsNullOrEmpty(Nip))
            {
                MessageBox.ShowMessage("Wprowadź NIP klienta i spróbuj ponownie", false);
                return;
            }

            if (!IsValidNip(Nip))
            {
                MessageBox.ShowMessage("Wprowadź poprawny NIP klienta i spróbuj ponownie", false);
                return;
            }

            var c = _customerService.BIRSearchCustomer(Nip);

            if (c != null)
            {
                // Only non-empty values from the lookup replace current ones. Street, number,
                // phone and email go straight onto Item.
                if (!string.IsNullOrEmpty(c.Name))
                    Name = c.Name;

                if (!string.IsNullOrEmpty(c.Address.City))
                    City = c.Address.City;

                if (!string.IsNullOrEmpty(c.Address.PostCode))
                    PostCode = c.Address.PostCode.Replace("-", "");

                if (!string.IsNullOrEmpty(c.Address.Street))
                    Item.Address.Street = c.Address.Street;

                if (!string.IsNullOrEmpty(c.Address.Number))
                    Item.Address.Number = c.Address.Number;

                if (!string.IsNullOrEmpty(c.Phone))
                    Item.Phone = c.Phone;

                if (!string.IsNullOrEmpty(c.Email))
                    Item.Email = c.Email;

                // Type is always overwritten. For Type 2 the REGON arrives in the result's Pesel
                // field.
                Item.Type = c.Type;
                if ((c.Type == 2) && (!string.IsNullOrEmpty(c.Pesel)))
                {
                    Regon = c.Pesel;
                }

                // Raised for Item because several values were written to it directly, bypassing
                // this model's notifying properties.
                OnPropertyChanged(() => Item);
            }
        }

        public DelegateCommand SearchEmployerCommand { get; private set; }
        /// <summary>
        /// Opens the employer search dialog and copies the selection only when Show returns true.
        /// </summary>
        private void OnSearchEmployer()
        {
            var model = new EmployersSearchViewModel();
            if (model.Show())
            {
                EmployerName = model.SelectedItem.EmployerName;
                EmployerAddress = model.SelectedItem.EmployerAddress;
            }
        }

        #endregion

        /// <summary>
        /// Turning the option off drops Item.MailingAddress. Turning it on restores the original
        /// address or creates an empty one.
        /// </summary>
        public bool IsMailingAddress 
        {
            get { return _isMailingAddress; }

            set
            {
                SetProperty(ref _isMailingAddress, value, () => IsMailingAddress);

                if (!value)
                {
                    Item.MailingAddress = null;
                }
                else
                {
                    Item.MailingAddress = _originMailingAddress ?? new Address();
                }
            }        
        }

        /// <summary>
        /// True when the current thread's principal is in the role named by the given string.
        /// </summary>
        public static bool CanChangeState
        {
            get { return System.Threading.Thread.CurrentPrincipal.IsInRole("125"); }
        }

        /// <summary>
        /// Keeps only digit characters, so "123-45 6" becomes "123456". Null input stays null.
        /// </summary>
        public string GetDigitOnly(string value)
          {
            if (value != null)
              return new String(value.Where(x => char.IsDigit(x)).ToArray());

            return null;
          }

}
}
