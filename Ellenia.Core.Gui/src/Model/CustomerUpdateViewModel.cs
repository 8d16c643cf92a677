/*
 * Edits one customer in a multi-page dialog through editable copies of its fields rather than the
 * Customer object itself. The constructors copy the customer into these properties, removing the
 * hyphens from postcodes and ID numbers, the spaces from the bank account and applying the
 * configured letter casing. OnValidate checks the copies, asks about numbers another customer
 * already has, and moves CurrentPage to the page of a failing field. OnSaving formats the copies
 * back into the customer, stamps the Giodo input or modify fields, and saves through
 * ICoreCustomerService. PESEL and REGON share the customer's Pesel field, chosen by Type: 1 uses
 * PESEL, 2 uses REGON.
 */
namespace Ellenia.Core.Gui.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ellenia.Core.Gui.Converters;
    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Core.Gui.Model.Customers;
    using Ellenia.Core.Gui.Verification;
    using Ellenia.Core.Gui.View.Customers;
    using Ellenia.Core.Services.Model;
    using Ellenia.Core.Services.Model.Customers;

    public class CustomerUpdateViewModel : DialogModel<Customer>
    {
        private readonly ICoreCustomerService _customerService;
        /// <summary>
        /// Dialog page the validation jumps to: 0 holds the main fields and IDs, 1 the mailing
        /// address.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// Mailing address the customer came with, kept so that ticking IsMailingAddress off and on
        /// again restores it rather than starting from an empty address.
        /// </summary>
        private readonly Address _originMailingAddress;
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

        /// <summary>
        /// Constructor for a new customer typed by name; the other constructor runs first, then the
        /// city and street are prefilled.
        /// </summary>
        public CustomerUpdateViewModel(string name, Func<CoreSettings> getSettings)
            : this(new Customer { Name = name }, getSettings)
        {
            var coreSettings = getSettings();
            // The company's own city is the default city, overwriting the empty one the chained
            // constructor set.
            this.City = CharacterCasingConverter.ApplyCharacterCasing(PrincipalHelper.Identity.Company.Address.City);
            // The street is set on the Item itself, not through a notifying property, and starts
            // as the configured prefix.
            this.Item.Address.Street = CharacterCasingConverter.ApplyCharacterCasing(coreSettings.AddressPrefix);

            this.HideSourceOfIncome = coreSettings.HideSourceOfIncome;
        }

        /// <summary>
        /// Constructor for an existing or prepared customer; it fills in missing sub-objects so
        /// later code can dereference them.
        /// </summary>
        public CustomerUpdateViewModel(Customer customer, Func<CoreSettings> getSettings) : base(new CustomerUpdateView())
        {
            var coreSettings = getSettings();
            this.HideSourceOfIncome = coreSettings.HideSourceOfIncome;

            this._customerService = ServiceLocator.GetService<ICoreCustomerService>();

            // Without these, the reads of SourceOfIncome below and the writes in OnSaving would
            // throw on a customer that lacks them.
            if (customer.SourceOfIncome == null)
            {
                customer.SourceOfIncome = new SourceOfIncome();
            }
            if (customer.CustomizedDescription == null)
            {
                customer.CustomizedDescription = new CustomizedDescription();
            }

            customer.FamilyName = CharacterCasingConverter.ApplyCharacterCasing(customer.FamilyName);
            customer.Address.Street = CharacterCasingConverter.ApplyCharacterCasing(customer.Address.Street);
            // The document number is uppercased whatever the casing setting says; null stays null.
            customer.DocNumber = customer.DocNumber?.ToUpper();

            this.Item = customer;

            // Must precede the IsMailingAddress assignment: its setter reads this field, and with
            // it still unset a ticked box would replace the customer's address with an empty one.
            this._originMailingAddress = customer.MailingAddress;

            this.IsMailingAddress = customer.MailingAddress != null;

            // splitowanie pól adresu 
            this.Name = CharacterCasingConverter.ApplyCharacterCasing(this.Item.Name);
            this.City = CharacterCasingConverter.ApplyCharacterCasing(this.Item.Address.City);
            // Stored "00-950" is edited as "00950"; OnSaving puts the hyphen back after the second
            // digit.
            this.PostCode = string.IsNullOrWhiteSpace(this.Item.Address.PostCode)
                ? (string)null
                : this.Item.Address.PostCode.Replace("-", "");
            if (this.IsMailingAddress)
            {
                this.MailingAddressCity = customer.MailingAddress.City;
                this.MailingAddressPostCode = string.IsNullOrWhiteSpace(this.Item.MailingAddress.PostCode)
                    ? (string)null
                    : this.Item.MailingAddress.PostCode.Replace("-", "");
                this.MailingAddressStreet = customer.MailingAddress.Street;
                this.MailingAddressNumber = customer.MailingAddress.Number;
            }
            else
            {
                // With no mailing address the street is only prefilled; Item.MailingAddress stays
                // null until the box is ticked.
                this.MailingAddressStreet = coreSettings.AddressPrefix;
            }

            // With verification skipped the number is shown exactly as stored; otherwise its
            // hyphens are removed.
            this.Pesel = this.Item.SkipIdsVerification
                ? this.Item.Pesel
                : string.IsNullOrWhiteSpace(this.Item.Pesel)
                    ? null
                    : this.Item.Pesel.Replace("-", "");
            // REGON is read from the Pesel field because OnSaving stores a type-2 customer's REGON
            // there.
            this.Regon = this.Item.SkipIdsVerification
                ? this.Item.Pesel
                : string.IsNullOrWhiteSpace(this.Item.Pesel)
                    ? null
                    : this.Item.Pesel.Replace("-", "");
            this.Nip = this.Item.SkipIdsVerification
                ? this.Item.Nip
                : string.IsNullOrWhiteSpace(this.Item.Nip) ? null : this.Item.Nip.Replace("-", "");

            // Spaces are removed so the validation and the save formatting see digits only.
            this.BankAccount = this.Item.SourceOfIncome != null && !string.IsNullOrWhiteSpace(this.Item.SourceOfIncome.BankAccount)
                ? this.Item.SourceOfIncome.BankAccount.Replace(" ", "")
                : null;
            this.EmployerName = this.Item.SourceOfIncome.EmployerName;
            this.EmployerAddress = this.Item.SourceOfIncome.EmployerAddress;

            this.SearchEmployerCommand = new DelegateCommand(this.OnSearchEmployer);
            this.SearchBIRCommand = new DelegateCommand(this.OnSearchBIR);

            // Labels for the customer's custom description fields come from the settings.
            this.LoadParameters(coreSettings.CustomizedDescriptions);
        }

        /// <summary>
        /// A new list is built on every read.
        /// </summary>
        public IList<string> DocTypes => new List<string>
                                        {
                                            "dowód osobisty",
                                            "paszport",
                                            "karta pobytu",
                                            "prawo jazdy",
                                            "książeczka wojskowa"
                                        };

        /// <summary>
        /// Copies the edited fields back into Item, saves it and returns true without calling the
        /// base OnSaving.
        /// </summary>
        protected override bool OnSaving()
        {
            this.Item.Name = this.Name;
            this.Item.Address.City = this.City;

            // Example: "00950" gives "00-950"; empty or null input leaves the postcode null.
            var postCode = this.GetRealValue(this.PostCode);
            this.Item.Address.PostCode = string.IsNullOrEmpty(postCode) ? null : $"{postCode.Substring(0, 2)}-{postCode.Substring(2)}";

            // Type 1 stores PESEL and any other type stores REGON in the same Pesel field;
            // unverified numbers are kept raw, verified ones trimmed of edge padding.
            this.Item.Pesel = this.Item.SkipIdsVerification
                ? this.Item.Type == 1 ? this.Pesel : this.Regon
                : this.Item.Type == 1 ? this.GetRealValue(this.Pesel) : this.GetRealValue(this.Regon);

            this.Item.Nip = this.Item.SkipIdsVerification ? this.Nip : this.FormattedNip();

            var bankAccount = this.GetRealValue(this.BankAccount);
            // Groups the digits 2, 4, 4, 4, 4, 4 and the rest: "12345678901234567890123456"
            // becomes "12 3456 7890 1234 5678 9012 3456".
            this.Item.SourceOfIncome.BankAccount = string.IsNullOrEmpty(bankAccount)
                ? null
                : $"{bankAccount.Substring(0, 2)} {bankAccount.Substring(2, 4)} {bankAccount.Substring(6, 4)} {bankAccount.Substring(10, 4)} {bankAccount.Substring(14, 4)} {bankAccount.Substring(18, 4)} {bankAccount.Substring(22)}";

            this.Item.SourceOfIncome.EmployerName = this.EmployerName;
            this.Item.SourceOfIncome.EmployerAddress = this.EmployerAddress;

            if (this.IsMailingAddress)
            {
                this.Item.MailingAddress.City = this.MailingAddressCity;
                var mailingAddressPostCode = this.GetRealValue(this.MailingAddressPostCode);
                this.Item.MailingAddress.PostCode = string.IsNullOrEmpty(mailingAddressPostCode) ? null : $"{mailingAddressPostCode.Substring(0, 2)}-{mailingAddressPostCode.Substring(2)}";
                this.Item.MailingAddress.Street = this.MailingAddressStreet;
                this.Item.MailingAddress.Number = this.MailingAddressNumber;
            }
            else
            {
                // No mailing address is saved when the box is unticked, whatever was entered on
                // page 1.
                this.Item.MailingAddress = null;
            } // if

            // Id 0 marks a customer not yet in the database; it decides which Giodo fields are
            // stamped and whether access is granted below.
            var isNew = this.Item.Id == 0;

            if (isNew)
            {
                this.Item.Giodo.InputDate = DateTime.Now;
                this.Item.Giodo.InputUserSymbol = PrincipalHelper.Identity.Name;
            }
            else
            {
                this.Item.Giodo.ModifyDate = DateTime.Now;
                this.Item.Giodo.ModifyUserSymbol = PrincipalHelper.Identity.Name;
            } // if...else

            // The service returns the customer's id, which for a new customer is its first real
            // id.
            this.Item.Id = this._customerService.UpdateCustomer(this.Item);

            // A new Giodo record gets its id only after the save, looked up by the customer id.
            if (this.Item.Giodo.Id == 0)
            {
                this.Item.Giodo.Id = this._customerService.GetGiodoId(this.Item.Id);
            }

            // Runs after the save, since only then does a new customer have an id to grant the
            // current principal access to.
            if (isNew)
            {
                PrincipalHelper.Principal.AuthorizePersonalDataAccess(this.Item.Id);
            } // if

            return true;
        }

        /// <summary>
        /// Each failing check sets CurrentPage to the page of its field, so when several fail the
        /// last one decides the page shown; the result comes from the base OnValidate.
        /// </summary>
        protected override bool OnValidate(int page)
        {
            // Raises a change for Name before the checks start.
            this.OnPropertyChanged(() => this.Name);

            var question = "Istnieje już zarejestrowany klient o podanym numerze";
            var question2 = "Czy na pewno chcesz kontynuować?";

            if (!this.Validate(
                () => this.Name,
                x => string.IsNullOrWhiteSpace(x),
                this.Item.Type == 1 ? "Nazwisko, imię nie może być puste" : "Nazwa firmy nie może być pusta"))
            {
                this.CurrentPage = 0;
            }

            if (!this.Validate(() => this.City, x => string.IsNullOrWhiteSpace(x), "Miejscowość nie może być pusta"))
            {
                this.CurrentPage = 0;
            }

            if (!this.Validate(() => this.PostCode, x => !this.IsValidPosCode(x), "Niepoprawny numer kodu pocztowego"))
            {
                this.CurrentPage = 0;
            }

            // PESEL is checked only for type 1 and only when verification is on; an empty value
            // passes.
            if (!this.Validate(
                () => this.Pesel,
                x => !this.Item.SkipIdsVerification && this.Item.Type == 1 && !this.IsValidPesel(x),
                "Nieprawidłowy numer PESEL"))
            {
                this.CurrentPage = 0;
            }
            else if (this.CurrentPage == 0 && this.Item.Type == 1)
            {
                var pesel = this.Item.SkipIdsVerification ? this.Pesel : this.GetRealValue(this.Pesel);
                if (!string.IsNullOrEmpty(pesel) && this._customerService.ExistAnotherCustomerWithNumber(this.Item.Id, null, pesel) && !MessageBox.ShowQuestion($"{question} PESEL.\n{question2}"))
                {
                    // The user declined to continue: an always-failing rule marks the field with
                    // the duplicate message.
                    this.Validate(() => this.Pesel, x => true, question);
                }
            }

            if (!this.Validate(
                () => this.Regon,
                x => !this.Item.SkipIdsVerification && this.Item.Type == 2 && !this.IsValidRegon(x),
                "Nieprawidłowy numer REGON"))
            {
                this.CurrentPage = 0;
            }
            else if (this.CurrentPage == 0 && this.Item.Type == 2)
            {
                var regon = this.Item.SkipIdsVerification ? this.Regon : this.GetRealValue(this.Regon);
               
                if (!string.IsNullOrEmpty(regon) && this._customerService.ExistAnotherCustomerWithNumber(this.Item.Id, null, regon) && !MessageBox.ShowQuestion($"{question} REGON.\n{question2}"))
                {
                    this.Validate(() => this.Regon, x => true, question);
                }
            }

            // NIP is checked for every type; the duplicate search compares the hyphenated form
            // OnSaving would store.
            if (!this.Validate(() => this.Nip, x => !this.Item.SkipIdsVerification && !this.IsValidNip(x), "Nieprawidłowy numer NIP"))
            {
                this.CurrentPage = 0;
            }
            else if (this.CurrentPage == 0)
            {
                var nip = this.Item.SkipIdsVerification ? this.Nip : this.FormattedNip();
                if (!string.IsNullOrEmpty(nip) && this._customerService.ExistAnotherCustomerWithNumber(this.Item.Id, nip, null) && !MessageBox.ShowQuestion($"{question} NIP.\n{question2}"))
                {
                    this.Validate(() => this.Nip, x => true, question);
                }
            }

            if (!this.Validate(() => this.BankAccount, x => !this.IsValidBankAccount(x), "Nieprawidłowy numer rachunku bankowego"))
            {
                this.CurrentPage = 0;
            }

            // Mailing address fields are checked only while the box is ticked, and send the dialog
            // to page 1.
            if (this.IsMailingAddress)
            {
                if (!this.Validate(() => this.MailingAddressCity, x => string.IsNullOrWhiteSpace(x), "Miejscowość nie może być pusta"))
                {
                    this.CurrentPage = 1;
                }

                if (!this.Validate(() => this.MailingAddressPostCode, x => !this.IsValidPosCode(x), "Niepoprawny numer kodu pocztowego"))
                {
                    this.CurrentPage = 1;
                }
            }

            return base.OnValidate(page);
        }

        public bool HideSourceOfIncome { get; set; }

        public int CurrentPage
        {
            get
            {
                return this._currentPage;
            }
            set
            {
                this.SetProperty(ref this._currentPage, value, () => this.CurrentPage);
            }
        }

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                this.SetProperty(ref this._name, value, () => this.Name);
            }
        }

        public string City
        {
            get
            {
                return this._city;
            }
            set
            {
                this.SetProperty(ref this._city, value, () => this.City);
            }
        }

        public string PostCode
        {
            get
            {
                return this._postCode;
            }
            set
            {
                this.SetProperty(ref this._postCode, value, () => this.PostCode);
            }
        }

        public string MailingAddressCity
        {
            get
            {
                return this._mailingAddressCity;
            }
            set
            {
                this.SetProperty(ref this._mailingAddressCity, value, () => this.MailingAddressCity);
            }
        }

        public string MailingAddressPostCode
        {
            get
            {
                return this._mailingAddressPostCode;
            }
            set
            {
                this.SetProperty(ref this._mailingAddressPostCode, value, () => this.MailingAddressPostCode);
            }
        }

        public string MailingAddressStreet
        {
            get
            {
                return this._mailingAddressStreet;
            }
            set
            {
                this.SetProperty(ref this._mailingAddressStreet, value, () => this.MailingAddressStreet);
            }
        }

        public string MailingAddressNumber
        {
            get
            {
                return this._mailingAddressNumber;
            }
            set
            {
                this.SetProperty(ref this._mailingAddressNumber, value, () => this.MailingAddressNumber);
            }
        }

        public string Pesel
        {
            get
            {
                return this._pesel;
            }
            set
            {
                this.SetProperty(ref this._pesel, value, () => this.Pesel);
            }
        }

        public string Regon
        {
            get
            {
                return this._regon;
            }
            set
            {
                this.SetProperty(ref this._regon, value, () => this.Regon);
            }
        }

        public string Nip
        {
            get
            {
                return this._nip;
            }
            set
            {
                this.SetProperty(ref this._nip, value, () => this.Nip);
            }
        }

        public string EmployerName
        {
            get
            {
                return this._employerName;
            }
            set
            {
                this.SetProperty(ref this._employerName, value, () => this.EmployerName);
            }
        }

        public string EmployerAddress
        {
            get
            {
                return this._employerAddress;
            }
            set
            {
                this.SetProperty(ref this._employerAddress, value, () => this.EmployerAddress);
            }
        }

        public string BankAccount
        {
            get
            {
                return this._bankAccount;
            }
            set
            {
                this.SetProperty(ref this._bankAccount, value, () => this.BankAccount);
            }
        }

        public string Parameter1 { get; set; }

        public bool Parameter1Visible => !string.IsNullOrWhiteSpace(this.Parameter1);

        public string Parameter2 { get; set; }

        public bool Parameter2Visible => !string.IsNullOrWhiteSpace(this.Parameter2);

        public string Parameter3 { get; set; }

        public bool Parameter3Visible => !string.IsNullOrWhiteSpace(this.Parameter3);

        public string Parameter4 { get; set; }

        public bool Parameter4Visible => !string.IsNullOrWhiteSpace(this.Parameter4);

        public string Parameter5 { get; set; }

        public bool Parameter5Visible => !string.IsNullOrWhiteSpace(this.Parameter5);

        /// <summary>
        /// Writes straight to Item; turning verification back on strips every non-digit from NIP,
        /// PESEL and REGON, so "123-456-78-90" becomes "1234567890" before the checks see it.
        /// </summary>
        public bool SkipIdsVerification
        {
            get
            {
                return this.Item.SkipIdsVerification;
            }
            set
            {
                this.Item.SkipIdsVerification = value;
                this.OnPropertyChanged(() => this.SkipIdsVerification);

                if (!value)
                {
                    this.Nip = this.GetDigitOnly(this.Nip);
                    this.Pesel = this.GetDigitOnly(this.Pesel);
                    this.Regon = this.GetDigitOnly(this.Regon);
                }
            }
        }

        /// <summary>
        /// Builds the stored NIP form 3-3-2-rest: "1234567890" gives "123-456-78-90"; empty input
        /// gives null.
        /// </summary>
        private string FormattedNip()
        {
            var nip = this.GetRealValue(this.Nip);
            if (!string.IsNullOrEmpty(nip))
            {
                return $"{nip.Substring(0, 3)}-{nip.Substring(3, 3)}-{nip.Substring(6, 2)}-{nip.Substring(8)}";
            }

            return null;
        }

        /// <summary>
        /// A postcode passes when empty or when it has at least five characters after trimming.
        /// </summary>
        private bool IsValidPosCode(string value)
        {
            var realValue = this.GetRealValue(value);
            return string.IsNullOrEmpty(realValue) || (realValue.Length >= 5);
        }

        private bool IsValidPesel(string value)
        {
            var realValue = this.GetRealValue(value);
            return string.IsNullOrEmpty(realValue) || Verification.Pesel.IsValid(realValue);
        }

        private bool IsValidRegon(string value)
        {
            var realValue = this.GetRealValue(value);
            return string.IsNullOrEmpty(realValue) || Verification.Regon.IsValid(realValue);
        }

        private bool IsValidNip(string value)
        {
            var realValue = this.GetRealValue(value);
            return string.IsNullOrEmpty(realValue) || Verification.Nip.IsValid(realValue);
        }

        private bool IsValidBankAccount(string value)
        {
            var realValue = this.GetRealValue(value);
            return string.IsNullOrEmpty(realValue) || Iban.IsValid(realValue);
        }

        /// <summary>
        /// Trims underscores, hyphens and spaces from both ends only, inner ones stay: "12345___"
        /// gives "12345", and empty input gives null.
        /// </summary>
        private string GetRealValue(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value.Trim('_', '-', ' ');
        }

        /// <summary>
        /// Labels get a trailing colon when missing, so "Note" becomes "Note:"; a missing or too
        /// short array leaves the label null and its field hidden.
        /// </summary>
        private void LoadParameters(string[] customizedDescriptions)
        {
            Func<int, string> getParameter = index =>
                {
                    if ((customizedDescriptions != null) && (customizedDescriptions.Length > index))
                    {
                        var parameter = customizedDescriptions[index];
                        if (!string.IsNullOrWhiteSpace(parameter) && !parameter.EndsWith(":"))
                        {
                            parameter += ":";
                        } // if
                        return parameter;
                    }
                    return null;
                };
            this.Parameter1 = getParameter(0);
            this.Parameter2 = getParameter(1);
            this.Parameter3 = getParameter(2);
            this.Parameter4 = getParameter(3);
            this.Parameter5 = getParameter(4);
        }

        /// <summary>
        /// True when none of the five labels is set.
        /// </summary>
        public bool ConfigureParameters => !this.Parameter1Visible && !this.Parameter2Visible &&
                                           !this.Parameter3Visible && !this.Parameter4Visible &&
                                           !this.Parameter5Visible;

        public DelegateCommand SearchBIRCommand { get; private set; }

        /// <summary>
        /// Needs a non-empty NIP that passes IsValidNip; the number is sent to the service as
        /// entered.
        /// </summary>
        private void OnSearchBIR()
        {
            if (string.IsNullOrEmpty(this.Nip))
            {
                MessageBox.ShowMessage("Wprowadź NIP klienta i spróbuj ponownie");
                return;
            }
            if (!this.IsValidNip(this.Nip))
            {
                MessageBox.ShowMessage("Wprowadź poprawny NIP klienta i spróbuj ponownie");
                return;
            }
            // Only non-empty values found overwrite the form; Type is always copied, and for type
            // 2 the returned Pesel field fills REGON, matching how REGON is stored.
            var item = this._customerService.BIRSearchCustomer(this.Nip);
            if (item != null)
            {
                if (!string.IsNullOrEmpty(item.Name))
                {
                    this.Name = item.Name;
                } // if
                if (!string.IsNullOrEmpty(item.Address.City))
                {
                    this.City = item.Address.City;
                } // if
                if (!string.IsNullOrEmpty(item.Address.PostCode))
                {
                    this.PostCode = item.Address.PostCode.Replace("-", "");
                } // if
                if (!string.IsNullOrEmpty(item.Address.Street))
                {
                    this.Item.Address.Street = item.Address.Street;
                } // if
                if (!string.IsNullOrEmpty(item.Address.Number))
                {
                    this.Item.Address.Number = item.Address.Number;
                } // if
                if (!string.IsNullOrEmpty(item.Phone))
                {
                    this.Item.Phone = item.Phone;
                } // if
                if (!string.IsNullOrEmpty(item.Email))
                {
                    this.Item.Email = item.Email;
                } // if
                this.Item.Type = item.Type;
                if (item.Type == 2 && !string.IsNullOrEmpty(item.Pesel))
                {
                    this.Regon = item.Pesel;
                }
                // Street, number, phone, email and Type were written straight to Item, so a change
                // is raised for Item to refresh the view.
                this.OnPropertyChanged(() => this.Item);
            } // if
        }

        public DelegateCommand SearchEmployerCommand { get; private set; }

        private void OnSearchEmployer()
        {
            // The employer is copied only when the search dialog returns true.
            var model = new EmployersSearchViewModel();
            if (model.Show())
            {
                this.EmployerName = model.SelectedItem.EmployerName;
                this.EmployerAddress = model.SelectedItem.EmployerAddress;
            }
        }

        public bool IsMailingAddress
        {
            get { return this._isMailingAddress; }
            // Ticking attaches the original mailing address or a new empty one; unticking detaches
            // it but keeps _originMailingAddress for the next tick.
            set
            {
                this.SetProperty(ref this._isMailingAddress, value, () => this.IsMailingAddress);

                if (value)
                {
                    this.Item.MailingAddress = this._originMailingAddress ?? new Address();
                }
                else
                {
                    this.Item.MailingAddress = null;
                } // if...else
            }
        }

        public static bool CanChangeState=> PrincipalHelper.Principal.IsInRole("125");

        public string GetDigitOnly(string value)
        {
            // Null stays null; every non-digit is removed, as in "00-950" giving "00950".
            return value == null ? null : new string(value.Where(x => char.IsDigit(x)).ToArray());
        }
    }
}
