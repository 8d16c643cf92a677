using System;
using System.Linq;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Extensions;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Przedłużenie terminu pożyczki'.</summary>
    [Serializable]
    public class Prolongate : Event
    {
        /// <summary>
        /// These values are compared with IdSchema; 10 and 11 mark a settlement with the customer,
        /// as IsAgreement shows.
        /// </summary>
        public const int PROLONGATE_WITH_PAYMENT = 4;
        public const int PROLONGATE_WITHOUT_PAYMENT = 5;
        public const int AGREEMENT_AND_PROLONGATE = 10;
        public const int AGREEMENT_AND_PROLONGATE_WITH_PAYMENT = 11;

        /// <summary>Termin spłaty pożyczki.</summary>
        /// <remarks>Pole bazy danych - Prolongates.DueDate</remarks>
        /// <value>Wartość skalarna: <see cref="System.DateTime" />.</value>
        public DateTime DueDate { get; set; }

        /// <summary>Saldo przedłużenia umowy.</summary>
        /// <remarks>Pole bazy danych - Prolongates.Amount</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Amount { get; set; }

        /// <summary>Identyfikator spłaty powiązanej z przedłużeniem.</summary>
        /// <remarks>Pole bazy danych - Prolongates.IdRelatedPayment</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int? IdRelatedPayment { get; set; }

        /// <summary>Rodzaj regułki stawek w cenniku oparty na łączeniu bloków wartości pożyczki ten rodzaj regułki.</summary>
        /// <remarks>Pole bazy danych - Prolongates.InitialFeeType</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int InitialFeeType { get; set; }

        /// <summary>Stawka opłaty manipulacyjnej.</summary>
        /// <remarks>Pole bazy danych - Prolongates.InitialFeeRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InitialFeeRate { get; set; }

        /// <summary>Wartość opłaty manipulacyjnej.</summary>
        /// <remarks>Pole bazy danych - Prolongates.InitialFee</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InitialFee { get; set; }

        /// <summary>Stawka odsetek.</summary>
        /// <remarks>Pole bazy danych - Prolongates.InterestRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InterestRate { get; set; }

        /// <summary>Opłata za przekroczenie terminu płatności.</summary>
        /// <remarks>Pole bazy danych - Prolongates.OverdueInterestRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal OverdueInterestRate { get; set; }

        /// <summary>Wartość odsetek.</summary>
        /// <remarks>Pole bazy danych - Prolongates.Interest</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Interest { get; set; }

        /// <summary>Typ powodującej regułki opłat za przewłaszczenie art. 830 Kc.</summary>
        /// <remarks>Pole bazy danych - Prolongates.ChargesType</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int ChargesType { get; set; }

        /// <summary>Stawka opłaty za przewłaszczenie.</summary>
        /// <remarks>Pole bazy danych - Prolongates.ChargesRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal ChargesRate { get; set; }

        /// <summary>Wartość opłaty za przewłaszczenie.</summary>
        /// <remarks>Pole bazy danych - Prolongates.Charges</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Charges { get; set; }

        /// <summary>Nowa należność główna po rozliczeniu pożyczki w spłacie na prolongacie.</summary>
        /// <remarks>Pole bazy danych - Prolongate.ProlongateLoan</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal ProlongateLoan { get; set; }

        /// <summary>Stawka opłaty za przewłaszczenie.</summary>
        public decimal RealChargesRate
        {
            get
            {
                // Only charges type 2 derives a daily rate from the amount; every other type
                // returns the stored rate.
                if (this.ChargesType != 2)
                    return this.ChargesRate;

                // The rate is given as a percent per day. For example, 30 / (0.01 × 1000 × 30
                // days) = 0.1. A zero loan or no days gives 0.
                return (this.ProlongateLoan == 0M || this.Days == 0) ? 0M : this.Charges / (0.01M * this.ProlongateLoan * this.Days);
            }
        }

        /// <summary>Stawka odsetek za cały rok kalendarzowy.</summary>
        public decimal InterestRateByYear => Math.Round(this.InterestRate * Date.DaysInYear(), 2, MidpointRounding.AwayFromZero);

        /// <summary>Stawka odsetek za przekroczenie terminu płatności za cały rok kalendarzowy.</summary>
        public decimal OverdueInterestRateByYear => Math.Round(this.OverdueInterestRate * Date.DaysInYear(), 2, MidpointRounding.AwayFromZero);

        /// <summary>Liczba przedłużonych dni pożyczki wyliczona na podstawie daty pm umowy oraz złożonej prośby przez klienta o przedłużenie umowy.</summary>
        public int Days => Math.Max(0, (this.DueDate - this.Date).Days);

        /// <summary>Wartość łączna kosztów.</summary>
        /// <remarks>Pole bazy danych - Prolongates.Costs</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Costs { get; set; }

        /// <summary>Saldo nowo wygenerowanej faktury po stronie kasy.</summary>
        /// <remarks>Pole bazy danych - Prolongates.Total</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Total { get; set; }

        /// <summary>Logiczne określenie czy transakcja przedłużenia zawiera w sobie wykonanie ugody z klientem.</summary>
        /// <remarks>Określa czy numer schematu zdarzenia <b>IdSchema</b> zawiera jeden z dwóch typów ugody z klientem (10, 11).</remarks>
        /// <value>Wartość binarna.</value>
        public bool IsAgreement => IdSchema == AGREEMENT_AND_PROLONGATE || IdSchema == AGREEMENT_AND_PROLONGATE_WITH_PAYMENT;

        /// <summary>Opisuje zdarzenie jako 'prolongate'.</summary>
        public override string Operation { get { return "Prolongata"; } }

        /// <summary>Konwertuje obiekt biznesu 'przedłużenie pożyczki' na napis.</summary>
        /// <returns>Przetworzony na tekst tekst.</returns>
        public override string ToString()
        {
            // The description depends only on the scheme; the due date is printed in the short
            // date format of the current culture.
            switch(IdSchema)
            {
                case Prolongate.PROLONGATE_WITH_PAYMENT:
                case Prolongate.PROLONGATE_WITHOUT_PAYMENT: return "Przedłużenie terminu pożyczki do dnia: " + this.DueDate.ToShortDateString();
                case Prolongate.AGREEMENT_AND_PROLONGATE:
                case Prolongate.AGREEMENT_AND_PROLONGATE_WITH_PAYMENT: return "Ugoda z klientem i przedłużenie terminu pożyczki do dnia: " + this.DueDate.ToShortDateString();
                // An unrecognised scheme gives null, not an empty string.
                default: 
                    return null;
            }
        }
    }
}
