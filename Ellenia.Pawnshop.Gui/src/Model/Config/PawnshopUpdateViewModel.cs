/*
 * Edits the single pawnshop record returned by the configuration service. OnInitialize copies the
 * record into bindable properties, stripping dashes from the post code and NIP and spaces from the
 * bank account so the user edits bare values. OnValidate checks them. OnSaving puts the separators
 * back, writes the properties into the same Item and sends it to UpdatePawnshop. Description2 is
 * shared: it holds ParentsNames when Type is 1 and ShortName otherwise, and the same Type test
 * decides both directions.
 */
using System.Windows;

using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Verification;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Klasa ViewModelu okna edycji/szczegółów firmy
    /// </summary>
    public class PawnshopUpdateViewModel : DialogModel<Services.Model.Config.Pawnshop>
    {
        #region Fields
        /// <summary>
        /// Serwis do obsługi konfiguracji
        /// </summary>
        private IConfigurationService _configurationService;
        /// <summary>
        /// Nazwa firmy
        /// </summary>
        private string _name;
        /// <summary>
        /// Nazwa skrócona
        /// </summary>
        private string _shortName;
        /// <summary>
        /// Nazwa sklejona
        /// </summary>
        private string _parentsNames;
        /// <summary>
        /// Miasto
        /// </summary>
        private string _city;
        /// <summary>
        /// Kod pocztowy
        /// </summary>
        private string _postCode;
        /// <summary>
        /// Konto Bankowe
        /// </summary>
        private string _bankAccount;
        /// <summary>
        /// NIP
        /// </summary>
        private string _nip;
        #endregion

        #region Konstruktor
        public PawnshopUpdateViewModel() : base(new PawnshopUpdateView()) { }
        #endregion

        #region Protected Methods
        protected override void OnInitialize()
        {
            // The service reference is set here and reused by OnSaving, so saving depends on
            // initialization having run.
            this._configurationService = ServiceLocator.GetService<IConfigurationService>();
            this.Item = this._configurationService.GetPawnshop();
            // Only one of ParentsNames and ShortName is filled from Description2; the other stays
            // null.
            if (this.Item.Type == 1)
            {
                this.ParentsNames = this.Item.Description2;
            }
            else
            {
                this.ShortName = this.Item.Description2;
            }
            this.Name = this.Item.Name;
            this.City = this.Item.Address.City;
            // Example: a stored post code "00-950" becomes "00950", and an empty or whitespace
            // value becomes null. Address is dereferenced without a check, so it must be non-null.
            this.PostCode = string.IsNullOrWhiteSpace(this.Item.Address.PostCode) ? null : this.Item.Address.PostCode.Replace("-", "");
            this.Nip = string.IsNullOrWhiteSpace(this.Item.Nip) ? null : this.Item.Nip.Replace("-", "");
            this.BankAccount = string.IsNullOrWhiteSpace(this.Item.BankAccount) ? null : this.Item.BankAccount.Replace(" ", "");
            base.OnInitialize();
        }
        protected override bool OnValidate(int page)
        {
            // Each predicate describes the failing case, and its message is recorded when it
            // returns true. Post code, NIP and bank account pass when empty, so they are optional;
            // name and city are required.
            this.Validate(() => this.Name, x => string.IsNullOrWhiteSpace(x), "Nazwa firmy nie może być pusta");
            this.Validate(() => this.City, x => string.IsNullOrWhiteSpace(x), "Miejscowość nie może być pusta");
            this.Validate(() => this.PostCode, x => !this.IsValidPosCode(x), "Niepoprawny numer kodu pocztowego");
            this.Validate(() => this.Nip, x => !this.IsValidNip(x), "Nieprawidłowy numer NIP");
            this.Validate(() => this.BankAccount, x => !this.IsValidBankAccount(x), "Nieprawidłowy numer rachunku bankowego");
            return base.OnValidate(page);
        }
        protected override bool OnSaving()
        {
            this.Item.Name = this.Name;
            this.Item.Address.City = this.City;
            string postcode = this.GetRealValue(this.PostCode);
            // Example: "00950" becomes "00-950". OnValidate has required at least 5 characters
            // after trimming, which Substring(0, 2) and Substring(2) need. An empty value is
            // stored as null.
            this.Item.Address.PostCode = string.IsNullOrEmpty(postcode) ? null : $"{postcode.Substring(0, 2)}-{postcode.Substring(2)}";
            string nip = this.GetRealValue(this.Nip);
            // Splits the bare value into groups of 3, 3, 2 and the rest, so "1234563218" becomes
            // "123-456-32-18". The Substring calls need at least 8 characters, so this depends on
            // Nip.IsValid having accepted the value.
            this.Item.Nip = string.IsNullOrEmpty(nip) ? null : $"{nip.Substring(0, 3)}-{nip.Substring(3, 3)}-{nip.Substring(6, 2)}-{nip.Substring(8)}";
            string bankAccount = this.GetRealValue(this.BankAccount);
            // A bare 26-character account is grouped as 2 characters followed by six groups of 4,
            // so "61109010140000071219812874" becomes "61 1090 1014 0000 0712 1981 2874". The
            // Substring calls need at least 22 characters, so this relies on Iban.IsValid having
            // passed.
            this.Item.BankAccount = string.IsNullOrEmpty(bankAccount) ? null :$"{bankAccount.Substring(0, 2)} {bankAccount.Substring(2, 4)} {bankAccount.Substring(6, 4)} {bankAccount.Substring(10, 4)} {bankAccount.Substring(14, 4)} {bankAccount.Substring(18, 4)} {bankAccount.Substring(22)}";
            if (this.Item.Type == 1)
            {
                this.Item.Description2 = this.ParentsNames;
            }
            else
            {
                this.Item.Description2 = this.ShortName;
            }
            // The update runs before base.OnSaving; if it throws, the base step is not reached.
            this._configurationService.UpdatePawnshop(this.Item, true, PrincipalHelper.Identity.Name);
            return base.OnSaving();
        }      
        #endregion

        #region Properties
        public string Name
        {
            get { return this._name; }
            set { this.SetProperty(ref this._name, value, () => this.Name); }
        }
        public string ShortName
        {
            get { return this._shortName; }
            set { this.SetProperty(ref this._shortName, value, () => this.ShortName); }
        }
        public string ParentsNames
        {
            get { return this._parentsNames; }
            set { this.SetProperty(ref this._parentsNames, value, () => this.ParentsNames); }
        }
        public string City
        {
            get { return this._city; }
            set { this.SetProperty(ref this._city, value, () => this.City); }
        }
        public string PostCode
        {
            get { return this._postCode; }
            set { this.SetProperty(ref this._postCode, value, () => this.PostCode); }
        }
        public string BankAccount
        {
            get { return this._bankAccount; }
            set { this.SetProperty(ref this._bankAccount, value, () => this.BankAccount); }
        }
        public string Nip
        {
            get { return this._nip; }
            set { this.SetProperty(ref this._nip, value, () => this.Nip); }
        }    
        #endregion

        #region Private Methods
        private bool IsValidPosCode(string value)
        {
            var postcode = this.GetRealValue(value);
            // Empty input is valid. Otherwise the only rule is a length of at least 5 after
            // trimming, so "009" fails and "00950" passes.
            return string.IsNullOrEmpty(postcode) ? true : !(postcode.Length < 5);
        }
        private bool IsValidBankAccount(string value)
        {
            var account = this.GetRealValue(value);
            return string.IsNullOrEmpty(account) ? true : Iban.IsValid(account);
        }
        private bool IsValidNip(string value)
        {
            var nip = this.GetRealValue(value);
            return string.IsNullOrEmpty(nip) ? true : Ellenia.Core.Gui.Verification.Nip.IsValid(nip);
        }
        private string GetRealValue(string value)
        {
            // Removes '_', '-' and ' ' only at the ends, not between characters; for example, "
            // 00950_" gives "00950". Null or empty input gives null, which is why callers test
            // IsNullOrEmpty.
            return string.IsNullOrEmpty(value) ? null : value.Trim(new char[] { '_', '-', ' ' });
        }
        #endregion
    }
}
