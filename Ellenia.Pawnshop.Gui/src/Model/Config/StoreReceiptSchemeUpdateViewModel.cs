using System.Collections.Generic;
using System.Linq;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Edits a scheme of the store operations (receipt in, issue out, shift between points; the
    /// InternalsScheme): numbering, templates, the operation and the kind of thing (which store's
    /// dialogs offer it), the profit rate, the report, the export, cash operation, customer data,
    /// the required numbers. Saved through IConfigurationService.UpdateScheme.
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

        /// <summary>The operations of SubType: each receipt (IN_x) with its issue (OUT_x).</summary>
        public IDictionary<int, string> SubTypes => new Dictionary<int, string>
        {
            { InternalsScheme.IN_INTERNAL, "Przyjęcie wewnętrzne" }, { InternalsScheme.OUT_INTERNAL, "Wydanie wewnętrzne" },
            { InternalsScheme.IN_EXTERNAL, "Przyjęcie zewnętrzne" }, { InternalsScheme.OUT_EXTERNAL, "Wydanie zewnętrzne" },
            { InternalsScheme.IN_SHIFT, "Przesunięcie - przyjęcie" }, { InternalsScheme.OUT_SHIFT, "Przesunięcie - wydanie" }
        };

        /// <summary>The kinds of thing (ThingType); scrap metal is the precious-metals store's, 0 any of the goods store.</summary>
        public IDictionary<int, string> ThingTypes =>
            new[] { 0, ThingType.New, ThingType.Used, ThingType.ScrapMetal }.ToDictionary(x => x, x => Thing.GetTypeDesc(x) ?? "");

        /// <summary>ReportType: the report, as the issue permissions 240, 244 and 245 name it.</summary>
        public IDictionary<int, string> ReportTypes => new Dictionary<int, string> { { 0, "wydanie towaru" }, { 1, "raport skupu" }, { 2, "raport sprzedaży" } };

        public IDictionary<SalesWarning, string> DocNoUniquenessLevels => new Dictionary<SalesWarning, string>
        {
            { SalesWarning.Disabled, "nie sprawdzaj" }, { SalesWarning.Enabled, "ostrzeżenie" }, { SalesWarning.Blocade, "blokada" }
        };

        /// <summary>Export 1: an issue writes its document to an XML file.</summary>
        public bool Export
        {
            get { return Item.Export == 1; }
            set { Item.Export = value ? 1 : 0; }
        }

        protected override bool OnValidate(int page)
        {
            Validate(() => NumberPrefix, x => string.IsNullOrWhiteSpace(x), "Prefiks numeru dokumentu nie może być pusty");
            return base.OnValidate(page);
        }
    }
}
