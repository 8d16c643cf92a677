using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Edits a scheme of purchase (buy-sell) contracts: numbering, templates, the profit rates,
    /// the default and the longest term. Saved through IConfigurationService.UpdateScheme.
    /// </summary>
    public class PurchaseSchemeUpdateViewModel : SchemeUpdateViewModel<PurchaseScheme>
    {
        public PurchaseSchemeUpdateViewModel()
            : this(new PurchaseScheme())
        {
        }

        public PurchaseSchemeUpdateViewModel(PurchaseScheme item)
            : base(item, new PurchaseSchemeUpdateView())
        {
        }

        protected override bool OnValidate(int page)
        {
            Validate(() => NumberPrefix, x => string.IsNullOrWhiteSpace(x), "Prefiks numeru umowy nie może być pusty");
            return base.OnValidate(page);
        }
    }
}
