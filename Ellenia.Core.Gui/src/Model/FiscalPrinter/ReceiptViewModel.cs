/*
 * A dialog for entering one receipt line: item name, quantity, unit price, VAT rate, an optional
 * NIP and a payment type. Show sets the defaults and builds the VAT choices from the printer's
 * rate table before opening. OnValidate adds rules for name, quantity, price and NIP before
 * passing to the base validation. Value is Price × Quantity and is raised whenever either part or
 * Vat changes.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.FiscalPrinter;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.FiscalPrinter;

namespace Ellenia.Core.Gui.Model.FiscalPrinter
{
    public class ReceiptViewModel : DialogModel
    {
        public ReceiptViewModel()
            : base(new ReceiptView())
        {
        }

        protected override bool OnValidate(int page)
        {
            // Each rule pairs a property with the condition under which its message applies; the
            // base validation then runs for the page.
            Validate(() => Name, x => string.IsNullOrWhiteSpace(x), "Nazwa towaru nie może być pusta");
            Validate(() => Quantity, x => x <= 0, "Ilość musi być większa od 0");
            Validate(() => Price, x => x <= 0, "Cena musi być większa od 0");
            Validate(() => Price, x => x <= 0, "Cena musi być większa od 0");
            // The NIP is optional: IsValidNip accepts empty input, so only a filled-in value is
            // checked.
            Validate(() => Nip, x => !IsValidNip(x), "Nieprawidłowy numer NIP");
            return base.OnValidate(page);
        }

        public bool Show(VatRates vatRates)
        {
            // Defaults: cash payment and a quantity of 1.
            PaymentType = PaymentType.CASH;
            Quantity = 1;
            // Missing rates and repeats are dropped. A rate of −1 gets the key "zw", and any other
            // rate is keyed by its integer part: rates 23, 8, null and −1 give the keys "23", "8"
            // and "zw".
            VatRates = vatRates.ToList(7).Where(x => x.HasValue).Distinct()
                .ToDictionary(k => k == -1m ? "zw" : ((int)k.Value).ToString(),
                    v => v);

            // Starts on the first rate in the dictionary, or 0 when no rate has a value.
            Vat = VatRates.Select(x => x.Value).FirstOrDefault() ?? 0;
            return Show();
        }

        private bool IsValidNip(string value)
        {
            if (string.IsNullOrEmpty(value)) return true;
            // Underscores, dashes and spaces are trimmed only from the ends. A value made of
            // nothing else trims to empty and counts as valid.
            value = value.Trim('_', '-', ' ');
            return string.IsNullOrEmpty(value) || Ellenia.Core.Gui.Verification.Nip.IsValid(value);
        }

        public IDictionary<string, decimal?> VatRates { get; set; }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value, () => Name); }
        }

        private int _quantity;
        public int Quantity
        {
            get { return _quantity; }
            set
            {
                SetProperty(ref _quantity, value, () => Quantity);
                OnPropertyChanged(() => Value);
            }
        }

        private decimal _vat;
        public decimal Vat
        {
            get { return _vat; }
            set
            {
                SetProperty(ref _vat, value, () => Vat);
                OnPropertyChanged(() => Value);
            }
        }

        private decimal _price;
        public decimal Price
        {
            get { return _price; }
            set
            {
                SetProperty(ref _price, value, () => Price);
                OnPropertyChanged(() => Value);
            }
        }

        public decimal Value
        {
            // Example: 3 × 2.50 = 7.50; there is no rounding and no VAT added.
            get { return Price*Quantity; }
        }

        private string _nip;
        public string Nip
        {
            get { return _nip; }
            set { SetProperty(ref _nip, value, () => Nip); }
        }

        private PaymentType _paymentType;
        public PaymentType PaymentType
        {
            get { return _paymentType; }
            set { SetProperty(ref _paymentType, value, () => PaymentType); }
        }

        public IDictionary<PaymentType, string> PaymentTypes
        {
            get
            {
                // A new map from payment type to its Polish label is built on each read.
                return new Dictionary<PaymentType, string>
                {
                    { PaymentType.CASH, "Gotówka" },
                    { PaymentType.TRANSFER, "Przelew" },
                    { PaymentType.CASH_ON_DELIVERY, "Pobranie" },
                    { PaymentType.CREDIT_CARD, "Karta" },
                    { PaymentType.PREPAID, "Przedpłata" },
                };
            }
        }
    }
}
