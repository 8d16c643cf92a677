/*
 * Maps one VAT-rate row of a corrected invoice to its net, VAT, rate text and gross values, copied
 * from the row unchanged.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class InvoiceCorrectionVatCodes : Codes<SaleVat>
    {
        public InvoiceCorrectionVatCodes() : base("fakkv")
        {

        }

        protected override IDictionary<string, object> GetCodes(SaleVat item)
        {
            return new Dictionary<string, object>
            {
                {"netto", item.NetValue},
                {"vat", item.Vat},
                {"vat_st", item.VatRateDesc},
                {"brutto", item.GrossValue}
            };
        }
    }
}
