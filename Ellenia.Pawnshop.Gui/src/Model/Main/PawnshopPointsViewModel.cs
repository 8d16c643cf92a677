/*
 * Lists the pawnshop service points for ChangePointViewModel and reports the selection back to it.
 * Items are loaded through a VirtualizingCollection fed by a data loader from the configuration
 * service. Each selection change enables or disables the parent's Save button. The list's default
 * action executes the parent's Save command.
 */
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Main {
    public class PawnshopPointsViewModel : ListViewModel<Services.Model.Config.Pawnshop> {

        private IConfigurationService _configService;
        private ChangePointViewModel _parent;
        

        public PawnshopPointsViewModel(ChangePointViewModel parent) {
            _parent = parent;

            _configService = ServiceLocator.GetService<IConfigurationService>();
            // Initialize is called only after _configService is set, because OnInitialize uses it
            // to get the data loader.
            Initialize();
        }

        protected override void OnInitialize() {
            base.OnInitialize();

            var dataLoader = _configService.GetDataLoader(typeof(Services.Model.Config.Pawnshop));
            Items = new VirtualizingCollection<Services.Model.Config.Pawnshop>(dataLoader);
            
        }

        protected override void OnSelectedItemChanged() {
            base.OnSelectedItemChanged();
            // A cleared selection disables Save again, so the parent's Id and Symbol properties
            // are read only with an item selected.
            _parent.SaveEnabled = SelectedItem != null;
        }

        protected override void OnDefault() {
            base.OnDefault();
            // The default action confirms the highlighted point exactly as the Save button would.
            _parent.SaveCommand.Execute(null);
        }
    }
}
