using System;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>
    /// Zdarzenie przedłużenia, przesunięcia terminu wykupu zastawu.
    /// </summary>
    [Serializable()]
    public class RepurchaseTerm : Event
    {

        #region Pola

        /// <summary>
        /// Data ważności.
        /// </summary>
        public DateTime DueDate { get; set; }

        /// <summary>
        /// Stawka odsetkowa.
        /// </summary>
        public Decimal ProfitDailyRate { get; set; }

        #endregion

        #region Pola tylko do odczytu

        /// <summary>
        /// Liczba dni od daty zdarzenia do daty przedłużenia.
        /// </summary>
        public Int32 Days { get { return Math.Max(0, (Int32)(DueDate - Date).TotalDays); } }

        /// <summary>
        /// Ostatnie przekształcenie w korektę.
        /// </summary>
        public Int32? IdRelatedPayment { get; set; }

        /// <summary>
        /// Kwota umowy.
        /// </summary>
        public Decimal Amount { get; set; }

        /// <summary>
        /// Oplata za prolongate.
        /// </summary>
        public Decimal Charges { get; set; }

        /// <summary>
        /// Zaliczka.
        /// </summary>
        public Decimal Advance { get; set; }

        /// <summary>
        /// Liczba aneksów umowy.
        /// </summary>
        public int AnexNo { get; set; }

        /// <summary>
        /// Kwota przedluzenia przed naliczeniem opłaty za przedłużenie
        /// </summary>
        public Decimal Before { get { return Amount - Charges; } }

        /// <summary>
        /// Flaga oznaczająca że nastąpiło przedłużenie ze zniesieniem stawki.
        /// </summary>
        public Boolean RestartCharges { get; set; }

        /// <summary>
        /// Stala ilosc stawek tygodniowych odsetek.
        /// </summary>
        public WithdrawalRates WithdrawalRates { get; set; }

        /// <summary>
        /// Fixed label shared by every prolongation event. Days, derived from DueDate, truncates
        /// partial days and is clamped to zero when DueDate is before Date.
        /// </summary>
        public override string Operation { get { return "Prolongata"; } }

        #endregion

        #region Metody rozszerzone

        /// <summary>
        /// Metoda tekstowa.
        /// </summary>
        public override string ToString()
        {
            // The wording depends on RestartCharges: an extension with the rate reset versus a
            // plain shift of the term. Before, derived as Amount minus Charges, is the amount
            // prior to the prolongation fee.
            return (RestartCharges ? "Przedłużenie" : "Przesunięcie") + " terminu umowy do dnia: " + DueDate.ToShortDateString();
        }

        #endregion

    }
}
