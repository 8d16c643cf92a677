/*
 * Maps one InternalView document to template values under the "dok" prefix. It fills the
 * dictionary with explicit Add calls, which throw on a repeated key. It returns the number in
 * short and full form, the date, the net, gross and VAT amounts, and the goods text.
 */
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class InternalViewCodes : Codes<InternalView>
    {
        public InternalViewCodes() : base("dok")
        {
        }

        protected override IDictionary<string, object> GetCodes(InternalView item)
        {
            var codes = new Dictionary<string, object>();
            codes.Add("nr_dok", item.ContractNo);
            codes.Add("nr_dok_dl", item.ContractNo?.ToFullString());
            codes.Add("data", item.Date);
            codes.Add("netto", item.NetValue);
            codes.Add("brutto", item.GrossValue);
            codes.Add("vat", item.VatValue);
            // TrimEnd drops trailing whitespace from the goods text; a null Things stays null.
            codes.Add("towary", item.Things?.TrimEnd());
            return codes;
        }
    }
}
