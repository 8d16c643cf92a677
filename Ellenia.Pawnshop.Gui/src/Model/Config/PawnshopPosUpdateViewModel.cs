/*
 * Edits the symbol, city and post code of a pawnshop record and saves it through the configuration
 * service. OnInitialize copies the item's values into bindable properties and strips the dash from
 * the post code. OnValidate checks the three values. OnSaving writes them back, reinserting the
 * dash after the second digit, and sends the update. The configuration service is fetched in
 * OnInitialize, so saving depends on initialization having run first.
 */
using System;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config {
    public class PawnshopPosUpdateViewModel : DialogModel<Services.Model.Config.Pawnshop> {
        private IConfigurationService _configurationService;

        private string _symbol;
        private string _city;
        private string _postCode;

        public PawnshopPosUpdateViewModel()
            : this(new Services.Model.Config.Pawnshop()) {
        }

        public PawnshopPosUpdateViewModel(Services.Model.Config.Pawnshop item)
            : base(new PawnshopPosUpdateView()) {
            Item = item;
        }

        protected override void OnInitialize() {
            _configurationService = ServiceLocator.GetService<IConfigurationService>();

            Symbol = Item.Symbol;

            City = Item.Address.City;
            // A stored "12-345" is edited as "12345", and a blank stored code becomes null.
            PostCode = String.IsNullOrWhiteSpace(Item.Address.PostCode) ? null : Item.Address.PostCode.Replace("-", "");

            base.OnInitialize();
        }

        protected override bool OnValidate(int page) {
            Validate(() => Symbol, x => String.IsNullOrWhiteSpace(x), "Symbol nie może być pusty");
            Validate(() => City, x => String.IsNullOrWhiteSpace(x), "Miejscowość nie może być pusta");
            Validate(() => PostCode, x => !IsValidPostCode(x), "Niepoprawny numer kodu pocztowego");

            return base.OnValidate(page);
        }

        protected override bool OnSaving() {
            Item.Symbol = Symbol;

            Item.Address.City = City;
            var postCode = GetRealValue(PostCode);
            // Validation guarantees at least five characters here, so both Substring calls are in
            // range. For example "12345" is saved as "12-345", and an empty value is saved as
            // null.
            Item.Address.PostCode = String.IsNullOrEmpty(postCode) ? null : String.Format("{0}-{1}", postCode.Substring(0,2), postCode.Substring(2));

            _configurationService.UpdatePawnshop(Item, false, PrincipalHelper.Identity.Name);
            return base.OnSaving();
        }

        public string City {
            get { return _city; }
            set { SetProperty(ref _city, value, () => City); }
        }

        public string PostCode {
            get { return _postCode; }
            set { SetProperty(ref _postCode, value, () => PostCode); }
        }

        public string Symbol {
            get { return _symbol; }
            set { SetProperty(ref _symbol, value, () => Symbol); }
        }

        private bool IsValidPostCode(string value) {
            var postCode = GetRealValue(value);
            // An empty value is allowed; otherwise at least five characters must remain after
            // trimming, so "12___" trims to "12" and fails.
            return String.IsNullOrEmpty(postCode) || postCode.Length >= 5;
        }

        private string GetRealValue(string value) {
            // Trim removes underscores, dashes and spaces only from the ends, not from inside the
            // value; empty or null input gives null.
            return !String.IsNullOrEmpty(value) ? value.Trim(new char[] { '_', '-', ' ' }) : null;
        }
    }
}
