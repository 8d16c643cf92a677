using System.Collections.Generic;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Edits a scheme of the sale of goods (invoice or receipt): numbering, templates, the VAT
    /// method and the default payment form. Saved through IConfigurationService.UpdateScheme.
    /// </summary>
    public class SaleSchemeUpdateViewModel : SchemeUpdateViewModel<SaleScheme>
    {
        public SaleSchemeUpdateViewModel(SaleScheme item)
            : base(item, new SaleSchemeUpdateView())
        {
        }

        public IList<PaymentForm> PaymentForms => Global.PaymentForms;

        /// <summary>VatMargin: VAT on the margin, on the whole price, or reverse charge.</summary>
        public IDictionary<int, string> VatMargins => new Dictionary<int, string>
        {
            { SaleScheme.VAT_FROM_MARGIN, "VAT marża" }, { SaleScheme.VAT_FROM_SALE, "VAT od ceny" }, { SaleScheme.VAT_REVERTION, "VAT odwr. obciążenie" }
        };

        protected override bool OnValidate(int page)
        {
            Validate(() => NumberPrefix, x => string.IsNullOrWhiteSpace(x), "Prefiks numeru dokumentu nie może być pusty");
            return base.OnValidate(page);
        }
    }
}
