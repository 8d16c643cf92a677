using System.Collections.Generic;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    /// <summary>
    /// Edits a scheme of the loan operations (payment, prolongation, agreement, cancellation):
    /// the document numbering, the templates and the rates the operation charges. Saved through
    /// IConfigurationService.UpdateScheme (SchemeUpdateViewModel).
    /// </summary>
    public class EventSchemeUpdateViewModel : SchemeUpdateViewModel<EventScheme>
    {
        public EventSchemeUpdateViewModel(EventScheme item)
            : base(item, new EventSchemeUpdateView())
        {
        }

        /// <summary>The payment forms offered as the operation's default.</summary>
        public IList<PaymentForm> PaymentForms => Global.PaymentForms;

        protected override bool OnValidate(int page)
        {
            Validate(() => NumberPrefix, x => string.IsNullOrWhiteSpace(x), "Prefiks numeru dokumentu nie może być pusty");
            return base.OnValidate(page);
        }
    }
}
