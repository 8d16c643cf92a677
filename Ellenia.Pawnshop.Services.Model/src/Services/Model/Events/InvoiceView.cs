using System;
using System.Security.Cryptography;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Dokument córki i faktury'.</summary>
    [Serializable]
    public class InvoiceView
    {
        /// <summary>
        /// The raw values are kept here; the public getters decide per call whether the caller may
        /// see them.
        /// </summary>
        private string _name;
        private string _nip;

        /// <summary>Identyfikator obiektu 'Faktura'.</summary>
        public int Id { get; set; }

        /// <summary>Identyfikator oddziału lombardu w którym wystawiono fakturę.</summary>
        /// <remarks>Pole bazy danych - Invoices.IdCompany</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdCompany { get; set; }

        /// <summary>Symbol oddziału lombardu w którym wystawiono fakturę.</summary>
        /// <remarks>Pole bazy danych - Invoices.Symbol</remarks>
        /// <value>Wartość skalarna: <see cref="string" />.</value>
        public string Symbol { get; set; }

        /// <summary>Identyfikator dokumentu 'matki'.</summary>
        /// <remarks>Pole bazy danych - Invoices.IdParent</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int? IdParent { get; set; }

        /// <summary>Data wystawienia dokumentu.</summary>
        /// <remarks>Pole bazy danych - Invoices.Date</remarks>
        /// <value>Wartość skalarna: <see cref="System.DateTime" />.</value>
        public DateTime? Date { get; set; }

        /// <summary>Forma płatności.</summary>
        /// <value>Wartość całkowita.</value>
        public int PaymentForm { get; set; }

        /// <summary>Identyfikator metody dostawy.</summary>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int Delivery { get; set; }

        /// <summary>Identyfikator klienta którego dotyczy dokument.</summary>
        /// <remarks>Pole widoku - InvoiceView.IdCustomer</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdCustomer { get; set; }

        /// <summary>Nazwa i adres klienta prezentowana na wystawianym dokumencie.</summary>
        public string Name
        {
            get
            {
                // Null passes straight through; any other value goes through the personal data
                // check for IdCustomer on every read.
                return _name == null ? null : PersonalDataAccess.AuthorizedAccess(_name, IdCustomer);
            }
            set
            {
                _name = value;
            }
        }

        /// <summary>Numer NIP klienta prezentowany na wystawianym dokumencie.</summary>
        public string Nip
        {
            get
            {
                // The tax number gets the same per-customer access check as the name.
                return _nip == null ? null : PersonalDataAccess.AuthorizedAccess(_nip, IdCustomer);
            }
            set
            {
                _nip = value;
            }
        }

        /// <summary>Kolejny numer dokumentu księgowego. Numeracja wystawiania dokumentów jest drukowana w oddzielnych numeratorach dla odpowiednich typów dokumentów i dostępnych na oddziałach.</summary>
        /// <remarks>Pole bazy danych - Invoices.No</remarks>
        /// <value>Wartość całkowita.</value>
        public Number InvoiceNo { get; set; }

        /// <summary>Codzienny opis transakcji na fakturze wyszczególniający między innymi datę transakcji, rodzaj transakcji oraz jakiego dotyczy umowy.</summary>
        /// <remarks>Pole bazy danych - Invoices.Description</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string Description { get; set; }

        /// <summary>Całkowita kwota za towary i usługi.</summary>
        /// <remarks>Pole bazy danych - Invoices.Purchase</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Purchase { get; set; }

        /// <summary>Całkowita kwota za towary i usługi.</summary>
        /// <remarks>Pole bazy danych - Invoices.Sale</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Sale { get; set; }

        /// <summary>Wartość marży od towarów.</summary>
        /// <remarks>Pole bazy danych - Invoices.Profit</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Profit { get; set; }

        /// <summary>Wartość straty od towarów.</summary>
        /// <remarks>Pole bazy danych - Invoices.ProfitLoss</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal ProfitLoss { get; set; }

        /// <summary>Określa rodzaj rozpoznawanej transakcji na dokumencie.</summary>
        /// <remarks>Pole bazy danych - Invoices.Type</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int Type { get; set; }

        /// <summary>Opis typu wystawianego dokumentu.</summary>
        public string TypeDesc { get; set; }

        /// <summary>Określa rodzaj wystawianego dokumentu: Faktura VAT/sprzedaży, Faktura VAT kupna itp.</summary>
        /// <remarks>Pole bazy danych - Invoices.DocType</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int DocType { get; set; }

        /// <summary>Wartość naliczonego VAT-u.</summary>
        /// <remarks>Pole bazy danych - Invoices.Vat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Vat { get; set; }

        /// <summary>Saldo rozrachunku na dzień wystawienia dokumentu.</summary>
        /// <remarks>Pole bazy danych - Invoices.Balance</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Balance { get; set; }

        /// <summary>Określa czy towar (bilet depozytowy lub obca waluta) za który należność została spłacona został wykupiony.</summary>
        public bool Redemption { get; set; }

        /// <summary>Określa czy faktura jest korektą innego dokumentu.</summary>
        public bool IsCorrection => IdParent != null;

        /// <summary>Opis formy płatności.</summary>
        public string PaymentFormDesc => Store.PaymentForm.GetPaymentFormDesc(PaymentForm);

        /// <summary>Numer paragonu fiskalnego powiązanego z transakcją.</summary>
        public string FiscalReceiptNo { get; set; }

        /// <summary>Data wystawienia offsetowanej faktury lub paragonu.</summary>
        public DateTime? RelatedDate { get; set; }

        /// <summary>Numer offsetowanej faktury lub paragonu. Występuje zarówno dla faktury powiązanej ze sprzedażą jak i zakupem.</summary>
        public Number RelatedInvoiceNo { get; set; }

        /// <summary>Określa czy towar ze sprzedaży został zakupiony przez klienta drukując fakturę offsetową.</summary>
        public bool HasInvoiceToReceipt => RelatedDate != null;

        /// <summary>Numer dokumentu 'matki'.</summary>
        /// <remarks>Pole widoku - InvoiceView.ParentInvoiceNo</remarks>
        /// <value>Wartość całkowita.</value>
        public Number ParentInvoiceNo { get; set; }

        /// <summary>Data wystawienia dokumentu 'matki'.</summary>
        /// <remarks>Pole widoku - InvoiceView.ParentDate</remarks>
        /// <value>Wartość skalarna: <see cref="System.DateTime" />.</value>
        public DateTime? ParentDate { get; set; }

        /// <summary>Numer fiskaliczny dokumentu 'matki'.</summary>
        /// <remarks>Pole widoku - InvoiceView.ParentFiscalReceiptNo</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string ParentFiscalReceiptNo { get; set; }

        /// <summary>Powód wystawienia korekty.</summary>
        public string CorrectionReason { get; set; }

        /// <summary>Sprzedaż netto z marży przy sprzedaży.</summary>
        /// <remarks>Pole widoku - InvoiceView.ProfitSale</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal? ProfitSale { get; set; }

        /// <summary>Wartość marży brutto.</summary>
        /// <remarks>Pole widoku - InvoiceView.ProfitGross</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal? ProfitGross { get; set; }

        /// <summary>Wartość marży netto.</summary>
        /// <remarks>Pole widoku - InvoiceView.ProfitNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal? ProfitNet { get; set; }

        /// <summary>Wartość VAT od marży.</summary>
        /// <remarks>Pole widoku - InvoiceView.ProfitVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal? ProfitVat { get; set; }

        /// <summary>Wartość brutto sprzedaży BIEŻĄCA.</summary>
        /// <remarks>Pole widoku - InvoiceView.SaleGross</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal? SaleGross { get; set; }

        /// <summary>Wartość netto sprzedaży.</summary>
        /// <remarks>Pole widoku - InvoiceView.SaleNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal? SaleNet { get; set; }

        /// <summary>Wartość VAT od sprzedaży BIEŻĄCĄ.</summary>
        /// <remarks>Pole widoku - InvoiceView.SaleVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal? SaleVat { get; set; }

        /// <summary>Wartość brutto sprzedaży cofnięta.</summary>
        /// <remarks>Pole widoku - InvoiceView.SaleReverted</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal? SaleReverted { get; set; }

        /// <summary>Grupa towarów i usług.</summary>
        /// <value>Tekst.</value>
        public string GTU { get; set; }

        /// <summary>Określa czy transakcja jest objęta opodatkowaniem marży towarów używanych.</summary>
        /// <value>Tekst (litera).</value>
        public string OT { get; set; }
    }
}
