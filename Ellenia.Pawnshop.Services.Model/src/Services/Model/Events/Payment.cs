using System;
using System.Linq;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Spłata przez klienta należności'.</summary>
    [Serializable]
    public class Payment : Event
    {
        /// <summary>
        /// These values are compared with IdSchema; the payment schemes that end the contract are
        /// 3, 8 and 16, as LastPayment shows.
        /// </summary>
        public const int TotalPaymentAndPawnsReturn = 3;
        public const int PartialPaymentAndProlongation = 4;
        public const int TotalPayment = 8;
        public const int PartialPaymentAndAgreement = 11;
        public const int CancelConract = 16;

        /// <summary>Określa czy wygenerowane zdarzenie jest wprowadzone w postaci szablonu.</summary>
        /// <remarks>Pole bazy danych - Payments.IsTemplate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Boolean" />.</value>
        public bool IsTemplate { get; set; }

        /// <summary>Identyfikator dowodu księgowego.</summary>
        /// <remarks>Pole bazy danych - Payments.PaymentNo</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public Number PaymentNo { get; set; }

        /// <summary>Forma płatności.</summary>
        /// <remarks>Pole bazy danych - Payments.PaymentForm</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int PaymentForm { get; set; }

        /// <summary>Identyfikator formy płatności.</summary>
        /// <remarks>Pole bazy danych - Payments.PaymentFormId</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int PaymentFormId { get; set; }

        /// <summary>Opis formy płatności.</summary>
        public string PaymentFormDesc => Store.PaymentForm.GetPaymentFormDesc(PaymentForm);

        /// <summary>Data spłaty.</summary>
        /// <remarks>Pole bazy danych - Payments.PaymentDate</remarks>
        /// <value>Wartość skalarna: <see cref="System.DateTime" />.</value>
        public DateTime PaymentDate { get; set; }

        /// <summary>Data ostatniej wymagalnej raty.</summary>
        public DateTime? PrevInstallmentDate { get; set; }

        /// <summary>Precyzyjna wartość udzielonej pożyczki.</summary>
        /// <remarks>Pole bazy danych - Payments.Loan</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Loan { get; set; }

        /// <summary>Stawka VAT dla należnych odsetek.</summary>
        /// <remarks>Pole bazy danych - Payments.InterestVatRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InterestVatRate { get; set; }

        /// <summary>Wartość netto odsetek.</summary>
        /// <remarks>Pole bazy danych - Payments.InterestNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InterestNet { get; set; }

        /// <summary>Wartość naliczonego VAT od należnych odsetek.</summary>
        /// <remarks>Pole bazy danych - Payments.InterestVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InterestVat { get; set; }

        /// <summary>Wartość brutto odsetek.</summary>
        public decimal InterestGross => InterestNet + InterestVat;

        /// <summary>Stawka VAT dla należnej opłaty manipulacyjnej.</summary>
        /// <remarks>Pole bazy danych - Payments.InitialFeeVatRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InitialFeeVatRate { get; set; }

        /// <summary>Wartość netto opłaty manpiulacyjnej.</summary>
        /// <remarks>Pole bazy danych - Payments.InitialFeeNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InitialFeeNet { get; set; }

        /// <summary>Wartość naliczonego VAT od należnej opłaty manipulacyjnej.</summary>
        /// <remarks>Pole bazy danych - Payments.InitialFeeVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InitialFeeVat { get; set; }

        /// <summary>Wartość łączna brutto opłaty manipulacyjnej.</summary>
        public decimal InitialFeeGross => InitialFeeNet + InitialFeeVat;

        /// <summary>Stawka VAT dla należnych opłat przewłaszczenia.</summary>
        /// <remarks>Pole bazy danych - Payments.ChargesVatRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal ChargesVatRate { get; set; }

        /// <summary>Wartość netto pobranych opłat za przewłaszczenie towaru.</summary>
        /// <remarks>Pole bazy danych - Payments.ChargesNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal ChargesNet { get; set; }

        /// <summary>Wartość naliczonego VAT od należnych opłat przewłaszczenia.</summary>
        /// <remarks>Pole bazy danych - Payments.ChargesVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal ChargesVat { get; set; }

        /// <summary>Wartość brutto opłat za przewłaszczenie towaru.</summary>
        public decimal ChargesGross => ChargesNet + ChargesVat;

        /// <summary>Stawka VAT dla opłat stałych.</summary>
        /// <remarks>Pole bazy danych - Payments.FixedCostsVatRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal FixedCostsVatRate { get; set; }

        /// <summary>Wartość netto opłaty stałej.</summary>
        /// <remarks>Pole bazy danych - Payments.FixedCostsNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal FixedCostsNet { get; set; }

        /// <summary>Wartość naliczonego VAT od należnej opłaty stałej.</summary>
        /// <remarks>Pole bazy danych - Payments.FixedCostsVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal FixedCostsVat { get; set; }

        /// <summary>Wartość łączna brutto opłat stałych.</summary>
        public decimal FixedCostsGross => FixedCostsNet + FixedCostsVat;

        /// <summary>Stawka VAT dla należnych opłat za uchybienie terminowi płatności.</summary>
        /// <remarks>Pole bazy danych - Payments.LatePaymentFeeVatRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal LatePaymentFeeVatRate { get; set; }

        /// <summary>Wartość netto opłaty za uchybienie terminu płatności.</summary>
        /// <remarks>Pole bazy danych - Payments.LatePaymentFeeNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal LatePaymentFeeNet { get; set; }

        /// <summary>Wartość naliczonego VAT od należnej opłaty za uchybienie terminu płatności.</summary>
        /// <remarks>Pole bazy danych - Payments.LatePaymentFeeVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal LatePaymentFeeVat { get; set; }

        /// <summary>Wartość łączna brutto opłaty za uchybienie terminu płatności.</summary>
        public decimal LatePaymentFeeGross => LatePaymentFeeNet + LatePaymentFeeVat;

        /// <summary>Wartość łączna kosztów bez należności głównej wyrażona w brutto.</summary>
        public decimal TotalCosts => ChargesGross + InitialFeeGross + InterestGross + FixedCostsGross + LatePaymentFeeGross;

        /// <summary>Wartość łączna kosztów bez należności głównej wyrażona w netto.</summary>
        public decimal TotalCostsNet => ChargesNet + InitialFeeNet + InterestNet + FixedCostsNet + LatePaymentFeeNet;

        /// <summary>Wartość łączna naliczonych kosztów.</summary>
        public decimal TotalCostsVat => ChargesVat + InitialFeeVat + InterestVat + FixedCostsVat + LatePaymentFeeVat;

        /// <summary>Wartość łączna do spłaty wyrażona w netto.</summary>
        public decimal TotalNet => Loan + TotalCostsNet;

        /// <summary>Wartość łączna naliczonego VAT.</summary>
        public decimal TotalVat => InterestVat + InitialFeeVat + ChargesVat + FixedCostsVat + LatePaymentFeeVat;

        /// <summary>Wartość łączna do spłaty wyrażona w brutto.</summary>
        public decimal TotalGross => TotalNet + TotalVat;

        /// <summary>Stan kasy na dzień wystawienia dowodu księgowego.</summary>
        /// <remarks>Pole bazy danych - Payments.AfterPayment</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal AfterPayment { get; set; }

        /// <summary>Saldo należności głównej na dzień wystawienia dowodu.</summary>
        /// <remarks>Pole bazy danych - Payments.AfterPaymentLoan</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal AfterPaymentLoan { get; set; }

        /// <summary>Saldo kosztów na dzień wystawienia dowodu księgowego.</summary>
        public decimal AfterPaymentCosts => Math.Max(decimal.Zero, this.AfterPayment - this.AfterPaymentLoan);

        /// <summary>Określa czy transakcja jest ostatnią wykonaną w ramach obsługi umowy.</summary>
        public bool LastPayment => this.IdSchema == TotalPaymentAndPawnsReturn || this.IdSchema == TotalPayment || this.IdSchema == CancelConract;

        /// <summary>Określa czy transakcja jest transakcją przyjęcia nadwyżki od sprzedażny.</summary>
        public bool IsSaleSettlement => (this.Schema as EventScheme)?.IsSurplusRefund ?? false;

        /// <summary>Numer paragonu fiskalnego.</summary>
        public string FiscalReceiptNo { get; set; }

        public bool FiscalNipPrinted { get; set; }

        /// <summary>Nadpłata należności.</summary>
        /// <remarks>Pole bazy danych - Payments.EndingPayment</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal EndingPayment { get; set; }

        /// <summary>Określa typ zdarzenia.</summary>
        public override string Operation { get { return "Spłata"; } }

        /// <summary>Numer dowodu księgowego spłaty.</summary>
        public override string Identifier { get { return PaymentNo?.ToString(); } }

        /// <summary>Konwertuje obiekt zdarzenia <see cref="Event"/> na napis. Metoda dostarcza opisu wygenerowanego zdarzenia w zależności od typu operacji.</summary>
        /// <returns>Opis zdarzenia.</returns>
        public override string ToString()
        {
            // A known scheme id gives a fixed text first; other payments fall back to the subtype
            // of the assigned EventScheme.
            switch (this.IdSchema)
            {
                // Every description shows the gross total, meaning the loan plus all costs
                // including their VAT.
                case TotalPaymentAndPawnsReturn: return string.Format("Całkowita spłata zadłużenia: {0:C} oraz zwrot towaru", TotalGross);
                case PartialPaymentAndProlongation:
                // Scheme 4 and scheme 11 share the partial repayment text.
                case PartialPaymentAndAgreement: return string.Format("Częściowa spłata zadłużenia: {0:C}", TotalGross);
                case CancelConract: return string.Format("Odstąpienie od umowy - zwrot pożyczki oraz należnych odsetek: {0:C}", TotalGross);
                 case TotalPayment: return string.Format("Całkowita spłata zadłużenia: {0:C}", TotalGross);
            }

            var es = this.Schema as EventScheme;

            // Without an EventScheme, for example with no scheme loaded, the description is empty
            // rather than null.
            if (es == null)
                return "";

            switch (es.SubType)
            {
                case 65: return string.Format("Spłata raty pożyczki {0:C}", TotalGross);
                case 129: return string.Format("Całkowita spłata zadłużenia: {0:C}", TotalGross);
                case 257: return string.Format("Częściowa spłata zadłużenia: {0:C}", TotalGross);
                case 513: return string.Format("Korekta spłaty zadłużenia: {0:C}", TotalGross);
                case 1024: return string.Format("Spłata zadłużenia ze sprzedaży przewłaszczonych towarów: {0:C}", TotalGross);
                // An unknown subtype yields an empty string.
                default: return "";
            }
        }
    }
}
