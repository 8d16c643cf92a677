/*
 * Edits a company record in a paged dialog. OnInitialize copies values from the Company into
 * bindable properties, normalising letter case and stripping dashes or spaces from postal codes,
 * NIP, REGON and bank account so the fields hold bare digits. OnValidate registers per-field
 * checks and sends the user back to the first page when base validation fails. OnSaving puts the
 * separators back, writes everything into the same Company instance and passes it to the company
 * service. SetMainAddress and EnableMainData together drive MainAddressReadOnly, and turning
 * SetMainAddress off wipes the main address.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Ellenia.Core.Gui.Converters;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Verification;
using Ellenia.Core.Gui.View.Config;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Customers;

namespace Ellenia.Core.Gui.Model.Config
{
    /// <summary>
    /// Item is the Company being edited; the constructor stores it, and every later step reads and
    /// changes that same object.
    /// </summary>
    public class CompanyUpdateViewModel : DialogModel<Company>
    {
        private readonly ICompanyService _companyService;
        private int _currentPage;
        private string _symbol;
        private string _name;
        private string _shortName;
        private string _parentsNames;
        private string _city;
        private string _postCode;
        private string _ownerPostCode;
        private string _mainPostCode;
        private string _bankAccount;
        private string _nip;
        private string _regon;
        private string _taxCode;
        /// <summary>
        /// Whether the optional main address is in use; when false the main address is emptied and
        /// its fields become read-only.
        /// </summary>
        private bool _setMainAddress;
        private bool _mainAddressReadOnly;


        public CompanyUpdateViewModel(Company company)
            : base(new CompanyUpdateView())
        {
            // The service is resolved from the service locator when the dialog is constructed, not
            // when it is saved.
            _companyService = ServiceLocator.GetService<ICompanyService>();
            Item = company;
        }


        protected override void OnInitialize()
        {
            // Dane firmowe
            Item.FirstName = CharacterCasingConverter.ApplyCharacterCasing(Item.FirstName);
            Item.LastName = CharacterCasingConverter.ApplyCharacterCasing(Item.LastName);
            Item.BankName = CharacterCasingConverter.ApplyCharacterCasing(Item.BankName);
            Item.TaxOffice = CharacterCasingConverter.ApplyCharacterCasing(Item.TaxOffice);
            Item.Address.Street = CharacterCasingConverter.ApplyCharacterCasing(Item.Address.Street);
            Item.Address.Commune = CharacterCasingConverter.ApplyCharacterCasing(Item.Address.Commune);
            Item.Address.County = CharacterCasingConverter.ApplyCharacterCasing(Item.Address.County);
            Item.Address.Voivodoship = CharacterCasingConverter.ApplyCharacterCasing(Item.Address.Voivodoship);
            // A missing owner or main address is replaced by an empty Address so bindings and
            // OnSaving can dereference it; OnSaving turns an address that is still empty back into
            // null.
            if (Item.OwnerAddress == null)
            {
                Item.OwnerAddress = new Address();
            }
            else
            {
                // Stored codes carry a dash, e.g. "12-345"; the edit field holds "12345" and
                // OnSaving inserts the dash again.
                OwnerPostCode = string.IsNullOrWhiteSpace(Item.OwnerAddress.PostCode) ? null : Item.OwnerAddress.PostCode.Replace("-", "");
            }
            if (Item.MainAddress == null)
            {
                Item.MainAddress = new Address();
            }
            else
            {
                MainPostCode = string.IsNullOrWhiteSpace(Item.MainAddress.PostCode) ? null : Item.MainAddress.PostCode.Replace("-", "");
            }
            // Assigning through the property runs its setter: an empty main address gives false,
            // which clears the address, nulls MainPostCode again and makes the fields read-only.
            SetMainAddress = !Item.MainAddress.IsEmpty();

            // Description2 is shared: for Type 1 it is edited as ParentsNames, otherwise as
            // ShortName, and OnSaving writes it back from the same property.
            if (Item.Type == 1) // Rodzic
            {
                ParentsNames = CharacterCasingConverter.ApplyCharacterCasing(Item.Description2);
            }
            else
            {
                ShortName = CharacterCasingConverter.ApplyCharacterCasing(Item.Description2);
            }
            Name = CharacterCasingConverter.ApplyCharacterCasing(Item.Name);
            City = CharacterCasingConverter.ApplyCharacterCasing(Item.Address.City);
            Symbol = Item.Symbol;
            PostCode = string.IsNullOrWhiteSpace(Item.Address.PostCode) ? null : Item.Address.PostCode.Replace("-", "");
            Nip = string.IsNullOrWhiteSpace(Item.Nip) ? null : Item.Nip.Replace("-", "");
            Regon = string.IsNullOrWhiteSpace(Item.Regon) ? null : Item.Regon.Replace("-", "");
            // Spaces are removed here, the inverse of the 2-4-4-4-4-4 grouping applied in
            // OnSaving.
            BankAccount = string.IsNullOrWhiteSpace(Item.BankAccount) ? null : Item.BankAccount.Replace(" ", "");
            TaxCode = Item.TaxCode;
            // The base initialisation runs last, after every property has been filled from Item.
            base.OnInitialize();
        }

        /// <summary>
        /// Each Validate call pairs a property with a predicate that is true when the value is
        /// wrong, plus the message to show. Symbol is required only when MultiPoints is true, and
        /// every other check except Name and City accepts an empty value.
        /// </summary>
        protected override bool OnValidate(int page)
        {
            // skrot
            Validate(() => Symbol,
                     x => MultiPoints && string.IsNullOrWhiteSpace(x),
                     "Symbol nie może być pusty");

            // nazwa
            Validate(() => Name,
                     x => string.IsNullOrWhiteSpace(x),
                     "Nazwa firmy nie może być pusta");

            // miasto
            Validate(() => City,
                     x => string.IsNullOrWhiteSpace(x),
                     "Miejscowość nie może być pusta");

            // kod pocztowy
            Validate(() => PostCode,
                     x => !IsValidPosCode(x),
                     "Niepoprawny numer kodu pocztowego");

            // Owner and main postal codes follow the same rule as PostCode: empty, or at least
            // five characters after GetRealValue.
            Validate(() => OwnerPostCode,
                     x => !IsValidPosCode(x),
                     "Niepoprawny numer kodu pocztowego");

            Validate(() => MainPostCode,
                     x => !IsValidPosCode(x),
                     "Niepoprawny numer kodu pocztowego");

            // nip
            Validate(() => Nip,
                     x => !IsValidNip(x),
                     "Nieprawidłowy numer NIP");

            // regon
            Validate(() => Regon,
                     x => !IsValidRegon(x),
                     "Nieprawidłowy numer REGON");

            // konto bankowe
            Validate(() => BankAccount,
                     x => !IsValidBankAccount(x),
                     "Nieprawidłowy numer rachunku bankowego");

            // Tax Code
            Validate(() => TaxCode,
                     x => !IsValidTaxCode(x),
                     "Nieprawidłowy kod urzędu skarbowego (wymagane 4 cyfry)");

            if (!base.OnValidate(page))
            {
                // On failure the dialog returns to page 0, whichever page the user was on.
                CurrentPage = 0;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the edited properties back into Item, re-inserting the separators stripped in
        /// OnInitialize. It then calls UpdateCompany with the current identity's company Id and
        /// name before the base save.
        /// </summary>
        protected override bool OnSaving()
        {
            // Dane firmowe
            Item.Name = Name;
            Item.Address.City = City;

            var postCode = GetRealValue(PostCode);
            // Example: "12345" becomes "12-345"; an empty or separator-only entry is stored as
            // null.
            Item.Address.PostCode = string.IsNullOrEmpty(postCode) ? null : string.Format("{0}-{1}", postCode.Substring(0, 2), postCode.Substring(2));

            var nip = GetRealValue(Nip);
            // The digits are grouped 3-3-2-rest, so "1234567890" becomes "123-456-78-90".
            Item.Nip = string.IsNullOrEmpty(nip) ? null : string.Format("{0}-{1}-{2}-{3}", nip.Substring(0, 3), nip.Substring(3, 3), nip.Substring(6, 2), nip.Substring(8));

            var regon = GetRealValue(Regon);
            // REGON is stored without separators.
            Item.Regon = string.IsNullOrEmpty(regon) ? null : regon;

            var account = GetRealValue(BankAccount);
            // The digits are grouped 2-4-4-4-4-4-rest, so "12345678901234567890123456" becomes "12
            // 3456 7890 1234 5678 9012 3456".
            Item.BankAccount = string.IsNullOrEmpty(account) ? null : string.Format("{0} {1} {2} {3} {4} {5} {6}", account.Substring(0, 2), account.Substring(2, 4), account.Substring(6, 4), account.Substring(10, 4), account.Substring(14, 4), account.Substring(18, 4), account.Substring(22));

            if (Item.Type == 1) // Rodzic
            {
                Item.Description2 = ParentsNames;
            }
            else
            {
                Item.Description2 = ShortName;
            }

            Item.Symbol = Symbol;

            // The owner and main postal codes are checked in OnValidate like the postal code,
            // so Substring does not throw.
            if (Item.OwnerAddress.IsEmpty())
            {
                // An owner address with no content is saved as null rather than as an empty
                // object; the main address below is handled the same way.
                Item.OwnerAddress = null;
            }
            else
            {
                var ownerPostCode = GetRealValue(OwnerPostCode);
                Item.OwnerAddress.PostCode = string.IsNullOrEmpty(ownerPostCode) ? null : string.Format("{0}-{1}", ownerPostCode.Substring(0, 2), ownerPostCode.Substring(2));
            }

            if (Item.MainAddress.IsEmpty())
            {
                Item.MainAddress = null;
            }
            else
            {
                var mainPostCode = GetRealValue(MainPostCode);
                Item.MainAddress.PostCode = string.IsNullOrEmpty(mainPostCode) ? null : string.Format("{0}-{1}", mainPostCode.Substring(0, 2), mainPostCode.Substring(2));
            }

            Item.TaxCode = TaxCode;

            _companyService.UpdateCompany(Item, PrincipalHelper.Identity.Company.Id, PrincipalHelper.Identity.Name);
            return base.OnSaving();
        }

        public int CurrentPage
        {
            get { return _currentPage; }
            set { SetProperty(ref _currentPage, value, () => CurrentPage); }
        }

        /// <summary>
        /// True when the current licence has a positive Id; it makes Symbol mandatory in
        /// OnValidate.
        /// </summary>
        public bool MultiPoints
        {
            get { return License.Current.Id > 0; }
        }

        /// <summary>
        /// Backed directly by Item.ChangeMainData. A change raises notifications for
        /// DisableMainData and SetMainAddress and recomputes MainAddressReadOnly, so the main
        /// address is editable only when EnableMainData and SetMainAddress are both true.
        /// </summary>
        public bool EnableMainData
        {
            get { return Item.ChangeMainData; }
            set
            {
                Item.ChangeMainData = value;
                OnPropertyChanged(() => EnableMainData);
                OnPropertyChanged(() => DisableMainData);
                this.OnPropertyChanged(() => SetMainAddress);
                MainAddressReadOnly = !SetMainAddress || DisableMainData;
            }
        }

        public bool DisableMainData
        {
            get { return !EnableMainData; }
        }

        public string Symbol
        {
            get { return _symbol; }
            set { SetProperty(ref _symbol, value, () => Symbol); }
        }

        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, () => Name); }
        }

        public string ShortName
        {
            get { return _shortName; }
            set { SetProperty(ref _shortName, value, () => ShortName); }
        }

        public string ParentsNames
        {
            get { return _parentsNames; }
            set { SetProperty(ref _parentsNames, value, () => ParentsNames); }
        }

        public string City
        {
            get { return _city; }
            set { SetProperty(ref _city, value, () => City); }
        }

        public string PostCode
        {
            get { return _postCode; }
            set { SetProperty(ref _postCode, value, () => PostCode); }
        }

        public string OwnerPostCode
        {
            get { return _ownerPostCode; }
            set { SetProperty(ref _ownerPostCode, value, () => OwnerPostCode); }
        }

        public string MainPostCode
        {
            get { return _mainPostCode; }
            set { SetProperty(ref _mainPostCode, value, () => MainPostCode); }
        }

        public string BankAccount
        {
            get { return _bankAccount; }
            set { SetProperty(ref _bankAccount, value, () => BankAccount); }
        }

        public string Nip
        {
            get { return _nip; }
            set { SetProperty(ref _nip, value, () => Nip); }
        }

        public string Regon
        {
            get { return _regon; }
            set { SetProperty(ref _regon, value, () => Regon); }
        }

        public string TaxCode
        {
            get { return _taxCode; }
            set { SetProperty(ref _taxCode, value, () => TaxCode); }
        }

        /// <summary>
        /// Accepts empty input, or at least five characters after separators are trimmed from the
        /// ends; only the length is checked.
        /// </summary>
        private bool IsValidPosCode(string value)
        {
            var posCode = GetRealValue(value);
            return string.IsNullOrEmpty(posCode) || posCode.Length >= 5;
        }

        private bool IsValidBankAccount(string value)
        {
            var account = GetRealValue(value);
            // The trimmed value goes to Iban.IsValid; empty input counts as valid.
            return string.IsNullOrEmpty(account) || Iban.IsValid(account);
        }

        private bool IsValidNip(string value)
        {
            var nip = GetRealValue(value);
            return string.IsNullOrEmpty(nip) || Verification.Nip.IsValid(nip);
        }

        private bool IsValidRegon(string value)
        {
            var regon = GetRealValue(value);
            return string.IsNullOrEmpty(regon) || Verification.Regon.IsValid(regon);
        }

        /// <summary>
        /// Trims '_', '-' and ' ' from both ends only, so "__12345_" gives "12345" while an inner
        /// dash stays. Null or empty input gives null, and separator-only input gives an empty
        /// string; callers treat both as empty.
        /// </summary>
        private string GetRealValue(string value)
        {
            return string.IsNullOrEmpty(value) ? null : value.Trim(new[] { '_', '-', ' ' });
        }

        /// <summary>
        /// Empty is allowed; otherwise the value must be exactly four digits, so "0123" passes
        /// while "123" and "12a4" fail. Unlike the other checks, it does not trim.
        /// </summary>
        private bool IsValidTaxCode(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                if (value.Length == 4)
                {
                    return value.All(char.IsDigit);
                }
                return false;
            }

            return true;
        }

        public bool SetMainAddress
        {
            get { return _setMainAddress; }
            set
            {
                SetProperty(ref _setMainAddress, value, () => SetMainAddress);
                // The fields are read-only whenever the main address is unused or main data
                // editing is disabled.
                MainAddressReadOnly = !value || DisableMainData;
                if (!value)
                {
                    // The address is cleared in place and a change for Item is raised so bound
                    // address fields refresh; MainPostCode is held separately and is reset as
                    // well.
                    Item.MainAddress.Clear();
                    OnPropertyChanged(() => Item);
                    MainPostCode = null;
                }
            }
        }

        public bool MainAddressReadOnly
        {
            get { return _mainAddressReadOnly; }
            set { SetProperty(ref _mainAddressReadOnly, value, () => MainAddressReadOnly); }
        }
    }
}
