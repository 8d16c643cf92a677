using System;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Sprzedaż towaru klientowi'.</summary>
    [Serializable]
    public class Sale : Event
	{
        /// <summary>Konstruktor inicjuje pusty obiekt typu <b>Sale</b>.</summary>
        public Sale()
        {
        }

        /// <summary>Ilość sprzedawanych sztuk wg. jednostki miary.</summary>
        /// <remarks>Pole bazy danych - Sales.Quantity</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Quantity { get; set; } = 1M;

        /// <summary>Konstruktor inicjuje konwertuje model biznesu <b>Invoice</b> na <b>Sale</b>.</summary>
        public Sale(Invoice invoice)
        {
	        // Only the invoice is set here; Thing, Quantity and the amounts keep their defaults,
	        // so Quantity stays 1.
	        this.Invoice = invoice;
        }

        /// <summary>Wartość sprzedanego towaru.</summary>
        /// <remarks>Pole bazy danych - Sales.Amount</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Amount { get; set; }

        /// <summary>Wartość obliczonego VAT-u.</summary>
        public decimal Vat { get; set; }

        /// <summary>Stawka VAT-u.</summary>
        public decimal VatRate { get; set; }

        /// <summary>Stawka VAT-u bezwzględna.</summary>
        public decimal RealVatRate => Math.Max(0M, VatRate);

        /// <summary>Opis stawki VAT-u.</summary>
        public string VatRateDesc => VatRate.VatDesc();

        /// <summary>Identyfikator zdarzenia powiązany z dokumentem sprzedaży w formie paragonu.</summary>
        /// <remarks>Pole bazy danych - ..FiscalReceiptNo</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string FiscalReceiptNo { get; set; }
        
        public bool? Turn { get; set; }

        /// <summary>Wartość ilości sztuk wg. jednostki miary.</summary>
        /// <remarks>Pole widoku - Quantity.Desc</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public string QuantityDesc => Thing.GetQuantityDesc(this.Thing?.Unit ?? 0, Quantity);

        /// <summary>Wartość brutto sprzedażny.</summary>
        public decimal GrossValue => Math.Round(this.Quantity * this.Amount, 2, MidpointRounding.AwayFromZero);
        
        /// <summary>Wartość netto sprzedażny.</summary>
        public decimal NetValue => GrossValue - this.Vat;

        /// <summary>Wartość sprzedażny rzeczywista.</summary>
        public decimal AmountAfterCorrection { get; set; }

        /// <summary>Wartość netto sprzedażny rzeczywista</summary>
        public decimal VatAfterCorrection { get; set; }

        /// <summary>Ilość sztuk wg. jednostki miary.</summary>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal QuantityAfterCorrection { get; set; }

        /// <summary>Opis ilości sztuk wg. jednostki miary.</summary>
        /// <remarks>Pole widoku - Quantity.Desc</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public string QuantityAfterCorrectionDesc => Thing.GetQuantityDesc(this.Thing?.Unit ?? 0, QuantityAfterCorrection);

        /// <summary>Wartość brutto sprzedażny wg. faktury sprzedaży towaru.</summary>
        public decimal AlienationValue => Math.Round(this.Quantity * this.Thing?.AlienationValue ?? 0, 2, MidpointRounding.AwayFromZero);

        /// <summary>Wartość marży.</summary>
        /// <remarks>Pole bazy danych - Sales.Profit</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Profit { get; set; }

        /// <summary>Marża brutto.</summary>
        public decimal RealProfit => this.GrossValue - this.AlienationValue;

        /// <summary>Wartość sprzedażny rzeczywista.</summary>
        public decimal GrossValueAfterCorrection => this.QuantityAfterCorrection * this.AmountAfterCorrection;

        /// <summary>Wartość netto sprzedażny rzeczywista</summary>
        public decimal NetValueAfterCorrection => this.GrossValueAfterCorrection - this.VatAfterCorrection;

        /// <summary>Identyfikator obiektu 'karta rabatów'.</summary>
        public int? LoyaltyCardId { get; set; }

        /// <summary>Faktura sprzedaży towaru powiązana ze zdarzeniem.</summary>
        public Invoice Invoice { get; set; }

        /// <summary>Towar powiązany ze zdarzeniem.</summary>
        public Thing Thing { get; set; }

        /// <summary>Numer umowy powiązanej ze zdarzeniem.</summary>
        public Number ContractNo { get; set; }

        /// <summary>Typ zdarzenia.</summary>
        public override string Operation
        {
            get { return "Sprzedaż"; }
        }

        /// <summary>Dowód księgowy przypisany do zdarzenia.</summary>
        public override string Identifier
        {
            // Null when there is no invoice or no invoice number.
            get { return Invoice?.InvoiceNo?.ToString(); }
        }

        /// <summary>Konwertuje obiekt zdarzenia <see cref="Event"/> na napis. Metoda dostarcza opisu wygenerowanego zdarzenia w zależności od typu operacji.</summary>
        /// <returns>Opis zdarzenia.</returns>
        public override string ToString()
        {
            // The due date is added only when the item's contract is a Loan. With no item there
            // is no due date.
            var l = this.Thing?.Contract as Loan;
	        var due = l != null ? $", termin rozliczenia: {l?.RefundDate:d}" : null;
            // A correction takes priority over a redemption; with no invoice the text is a plain
            // sale.
            var cor = this.Invoice?.IdParent != null ? "Korekta sprzedaży" : this.Invoice?.Redemption ?? false ? "Odkup" : "Sprzedaż";

	        // The amount shown is the unit Amount, not GrossValue, so quantity is reflected only
	        // through QuantityDesc.
	        return $"{cor} towaru: '{Thing?.Description}' {QuantityDesc} na kwotę: {Amount:C}{due}";
        }
    }
}
