using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Pawnshop.Services.Model.Store
{
    /// <summary>
    /// Forma płatności
    /// </summary>
    [Serializable]
    public class PaymentForm
    {
        /// <summary>
        /// Codes for the ordinary payment form types, used as keys in PaymentForms.
        /// </summary>
        public const int CASH = 1;
        public const int TRANSFER = 2;
        public const int CASH_ON_DELIVERY = 3;
        public const int CREDIT_CARD = 4;
        public const int PREPAID = 5;
        public const int POSTAL_ORDER = 6;

        /// <summary>
        /// A special type kept outside PaymentForms. It is listed only in the combined dictionary.
        /// </summary>
        public const int SHIFT = 20;

        /// <summary>
        /// New forms default to the transfer type.
        /// </summary>
        public PaymentForm()
        {
            Type = TRANSFER;
        }

        public int Id { get; set; }

        /// <summary>
        /// Nazwa formy płatności
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Rodzaj formy płatności - typ
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// Liczba dni dla formy płatności
        /// </summary>
        public int Days { get; set; }

        /// <summary>
        /// Rozliczenie formy płatności w kasie - księgowanie dokumentu
        /// </summary>
        public bool Settle { get; set; }

        /// <summary>
        /// Ustawiać saldo kasy na zero
        /// </summary>
        public bool SetBalance { get; set; }

        /// <summary>
        /// Sekwencja
        /// </summary>
        public int Sequence { get; set; }

        /// <summary>
        /// Typ dostawy
        /// </summary>
        public int Delivery { get; set; }

        /// <summary>
        /// Typ zwrotu
        /// </summary>
        public int Return { get; set; }

        /// <summary>
        /// Nazwa typu przy użyciu słownika możliwych form płatności
        /// </summary>
        public static string GetPaymentFormDesc(int paymentForm)
        {
            // Looks up both ordinary and special types. An unknown code returns null instead of
            // throwing.
            string name;
            PaymentFormsWithSpecial.TryGetValue(paymentForm, out name);

            return name;
        }

        /// <summary>
        /// Słownik możliwych wartości z enum "Form płatności"
        /// </summary>
        public static IDictionary<int, string> PaymentForms => new Dictionary<int, string>
        {
            {CASH, "Gotówka"},
            {TRANSFER, "Przelew"},
            {CASH_ON_DELIVERY, "Pobranie"},
            {CREDIT_CARD, "Karta"},
            {PREPAID, "Przedpłata"},
            {POSTAL_ORDER, "Przekaz"},
        };

        /// <summary>
        /// Each access builds a new dictionary, so changes made to one returned instance are not
        /// kept.
        /// </summary>
        public static IDictionary<int, string> SpecialPaymentForms => new Dictionary<int, string>
        {
            { SHIFT, "Rozliczenie sprzedaży" }
        };

        /// <summary>
        /// Builds the union on every call. ToDictionary would throw if a special code ever matched
        /// an ordinary one.
        /// </summary>
        public static IDictionary<int, string> PaymentFormsWithSpecial => PaymentForms.Concat(SpecialPaymentForms).ToDictionary(x => x.Key, y => y.Value);

        /// <summary>
        /// Słownik możliwych wartości z enum "Typ dostawy/odbioru"
        /// </summary>
        public static IDictionary<int, string> DeliveryTypes => new Dictionary<int, string>
        {
            {0, "Odbiór osobisty"},
            {1, "Wysyłka"},
        };
    }
}
