/*
 * Maps an InternalView onto string keys for the Codes<T> base, passing it "dok". Net, gross and
 * VAT values are copied from the item without recalculation.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class InternalViewCodes : Codes<InternalView>
    {
        public InternalViewCodes()
            : base("dok")
        {

        }

        /// <summary>
        /// "towary" has trailing white space removed by TrimEnd, and stays null when Things is
        /// null. ContractNo is given raw and as ToFullString text.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(InternalView item) =>
            new Dictionary<string, object>
            {
                { "nr_dok", item.ContractNo },
                { "nr_dok_dl", item.ContractNo?.ToFullString() },
                { "data", item.Date },
                { "netto", item.NetValue },
                { "brutto", item.GrossValue },
                { "vat", item.VatValue },
                { "towary", item.Things?.TrimEnd() }
            };
    }
}
