using System.Security.Cryptography;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Store;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Extensions;
using System.Data.SqlClient;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Sprzedaż klientowi z rozbiciem na stawki VAT'.</summary>
    public class SaleVat
    {
        /// <summary>Stawka VAT-u.</summary>
        public string VatRateDesc { get; set; }

        /// <summary>Wartość obliczonego VAT.</summary>
        public decimal Vat { get; set; }

        /// <summary>Wartość netto sprzedażny.</summary>
        public decimal NetValue { get; set; }

        /// <summary>Wartość brutto sprzedażny.</summary>
        public decimal GrossValue { get; set; }
    }
}
