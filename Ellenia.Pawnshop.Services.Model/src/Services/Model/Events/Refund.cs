using System;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>
    /// Zdarzenie zwrotu nadwyżki ze sprzedaży.
    /// </summary>
    [Serializable()]
    public class Refund : Event
    {

        #region Pola

        /// <summary>
        /// Numer dokumentu zwrotu.
        /// </summary>
        public Number RefundNo { get; set; }

        /// <summary>
        /// Id Payment ktore bylo wygenerwowane wczesniej na podstawie wyplaconej kwoty (wplywajacej na stan kasy). Wykorzystane w frontend DesktopOpenLibra.SalesAlienationForm.
        /// </summary>
        public Int32? IdRelatedPayment { get; set; }

        /// <summary>
        /// Forma zwrotu.
        /// </summary>
        public int PaymentForm { get; set; }

        /// <summary>
        /// Forma płatności.
        /// </summary>
        public String PaymentFormDesc { get { return Ellenia.Pawnshop.Services.Model.Store.PaymentForm.GetPaymentFormDesc(PaymentForm); } }

        /// <summary>
        /// Wielkość wypłaconej kwoty.
        /// </summary>
        public Decimal Amount { get; set; }

        /// <summary>
        /// Numer zewnętrzny.
        /// </summary>
        public String ExternalNo { get; set; }


        /// <summary>
        /// Czy zwrot ze sprzedazy z kwoty brutto wpłaconej przez klienta.
        /// </summary>
        public Boolean FromGrossValue { get; set; }

        /// <summary>
        /// Niespłacone zadłużenie.
        /// </summary>
        public Decimal LoanArrears { get; set; }

        /// <summary>
        /// Kwota uzyskana za towar *
        /// </summary>
        public Decimal Sale { get; set; }

        /// <summary>
        /// Potrącona nadwyżka ze sprzedaży *
        /// </summary>
        public Decimal SaleSettled { get; set; }

        /// <summary>
        /// Zapłacona nadwyżka ze sprzedaży *
        /// </summary>
        public Decimal Surplus { get; set; }

        /// <summary>
        /// Stała nadwyżki ze sprzedaży *
        /// </summary>
        public decimal SurplusFee { get; set; }

        #endregion

        /// <summary>
        /// Fixed label shared by every surplus-refund event.
        /// </summary>
        public override string Operation { get {return "Zwrot"; } }

        public override string Identifier
        {
            get
            {
                // The identifier is the refund document number in text form.
                return RefundNo.ToString();
            }
        }

        #region Metody rozszerzone

        /// <summary>
        /// Metoda tekstowa.
        /// </summary>
        public override string ToString()
        {
            // Only Amount, the value actually paid out, is shown. Sale, SaleSettled, Surplus and
            // SurplusFee do not appear in the text.
            return string.Format("Zwrot nadwyżki ze sprzedaży na kwotę: {0:C}", Amount);
        }

        #endregion

    }

}
