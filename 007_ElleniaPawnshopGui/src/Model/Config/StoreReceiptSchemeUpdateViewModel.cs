using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Edits a scheme of the store operations (receipt in, issue out, shift between points; the
    /// InternalsScheme): numbering, templates, cash operation, customer data, the required numbers.
    /// Saved through IConfigurationService.UpdateScheme.
    /// </summary>
    public class StoreReceiptSchemeUpdateViewModel : SchemeUpdateViewModel<InternalsScheme>
    {
        public StoreReceiptSchemeUpdateViewModel()
            : this(new InternalsScheme())
        {
        }

        public StoreReceiptSchemeUpdateViewModel(InternalsScheme item)
            : base(item, new StoreReceiptSchemeUpdateView())
        {
        }

        protected override bool OnValidate(int page)
        {
            Validate(() => NumberPrefix, x => string.IsNullOrWhiteSpace(x), "Prefiks numeru dokumentu nie może być pusty");
            return base.OnValidate(page);
        }
    }
}
