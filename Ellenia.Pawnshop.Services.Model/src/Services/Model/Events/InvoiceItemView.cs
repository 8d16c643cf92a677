using System;
using System.Security.Cryptography;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Extensions;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Pozycja faktury'.</summary>
    [Serializable]
    public class InvoiceItemView
    {
        /// <summary>Identyfikator pozycji dokumentu.</summary>
        /// <remarks>Pole bazy danych - InvoiceItems.Id</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int Id { get; set; }

        /// <summary>Identyfikator dokumentu księgowego.</summary>
        /// <remarks>Pole bazy danych - InvoiceItems.IdInvoice</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdInvoice { get; set; }

        /// <summary>Identyfikator umowy powiązanej z tą pozycją dokumentu.</summary>
        /// <remarks>Pole bazy danych - InvoiceItems.IDContract</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IDContract { get; set; }

        /// <summary>Numer umowy powiązanej z tą pozycją.</summary>
        public Number ContractNo { get; set; }

        /// <summary>Opis transakcji prezentowany na dokumencie.</summary>
        /// <remarks>Pole bazy danych - InvoiceItems.Description</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string Description { get; set; }

        /// <summary>Kategoria towaru.</summary>
        /// <remarks>Pole bazy danych - InvoiceItems.Category</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int Category { get; set; }

        /// <summary>Jednostka miary.</summary>
        /// <remarks>Pole bazy danych - InvoiceItems.Unit</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int Unit { get; set; }

        /// <summary>Ilość określona zgodnie z jednostka miary.</summary>
        /// <remarks>Pole bazy danych - InvoiceItems.Quantity</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Quantity { get; set; }

        /// <summary>Opis ilości określonej zgodnie z jednostką miary.</summary>
        public string QuantityDescription => Thing.GetQuantityDesc(this.Unit, this.Quantity);


        /// <summary>Wartość wycenowa w cenniku.</summary>
        /// <remarks>Pole bazy danych - InvoiceItems.Alienation</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Alienation { get; set; }

        /// <summary>W odniesieniu do dokumentu sprzedaży - wartość wycenowa przedmiotu jako jednostki. W odniesieniu do dokumentu kupna - rzeczywista wartość przedmiotu jako jednostki.</summary>
        /// <remarks>Pole bazy danych - InvoiceItems.Sale</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Sale { get; set; }

        /// <summary>Wartość marży od towarów ze stawką VAT 23%.</summary>
        /// <remarks>Pole bazy danych - InvoiceItems.Profit</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Profit { get; set; }

        /// <summary>Wartość naliczonego VAT od towarów ze stawką VAT 23%. Wartość <b>0</b> - nie dotyczy.</summary>
        /// <remarks>Pole bazy danych - InvoiceItems.Vat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Vat { get; set; }

        /// <summary>Procent naliczonego VAT.</summary>
        public decimal VatRate { get; set; }

        /// <summary>Opis procentu naliczonego VAT.</summary>
        public string VatRateDesc => VatRate.VatDesc();
    }
}
