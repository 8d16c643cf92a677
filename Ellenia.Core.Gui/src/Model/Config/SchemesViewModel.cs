/*
 * Lists schemes from a lazily paged collection and offers commands to add, duplicate, edit, toggle
 * activation, delete and mark as default. Dialog models and new schemes come from the injected
 * ISchemeHelper, and changes are saved through ISchemeService. Each action reloads the list with
 * RefreshItems only after its dialog returns true or its question is answered yes. The Can*
 * predicates decide, per selected scheme, which commands are enabled.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Core.Gui.Model.Config
{
    public class SchemesViewModel : FilteredListViewModel<SchemesFilterModel, Scheme>
    {
        private readonly ISchemeService _schemeService;
        /// <summary>
        /// Supplies the available scheme types, creates empty schemes and builds the edit dialog
        /// model for a scheme.
        /// </summary>
        private readonly ISchemeHelper _schemeBuilder;

        public SchemesViewModel(ISchemeHelper schemeBuilder)
        {
            _schemeBuilder = schemeBuilder;
            _schemeService = ServiceLocator.GetService<ISchemeService>();
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // Toolbar order follows this chain. Insert, Return and Delete are bound to add, edit
            // and delete, and the default command passes null where the others pass "530".
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnInsertSchema), Properties.Resources.CMD_SETTINGS_SCHEMA_ADD, Properties.Resources.CMD_SETTINGS_SCHEMA_ADD_TOOLTIP, "530", "add.png", Key.Insert)
                .AddNewCommand(new DelegateCommand(OnDupicateSchema, CanDuplicateSchema), Properties.Resources.CMD_SETTINGS_SCHEMA_DUPLICATE, Properties.Resources.CMD_SETTINGS_SCHEMA_DUPLICATE_TOOLTIP, "530", "duplicate.png")
                .AddNewCommand(new DelegateCommand(OnEditSchema, IsSelectedItem), Properties.Resources.CMD_SETTINGS_SCHEMA_EDIT, Properties.Resources.CMD_SETTINGS_SCHEMA_EDIT_TOOLTIP, "530", "edit.png", Key.Return)
                .AddNewCommand(new DelegateCommand(OnDisableSchema, OnCanDisableItem), Properties.Resources.CMD_SETTINGS_SCHEMA_DISABLE, Properties.Resources.CMD_SETTINGS_SCHEMA_DISABLE_TOOLTIP, "530", "enable.png")
                .AddNewCommand(new DelegateCommand(OnDeleteSchema, OnCanDeleteItem), Properties.Resources.CMD_SETTINGS_SCHEMA_DEL, Properties.Resources.CMD_SETTINGS_SCHEMA_DEL_TOOLTIP, "530", "delete.png", Key.Delete)
                .AddNewCommand(new DelegateCommand(OnDefaultSchema, CanDefaultSchema), Properties.Resources.CMD_SETTINGS_SCHEMA_DEFAULT, Properties.Resources.CMD_SETTINGS_SCHEMA_DEFAULT_TOOLTIP, null, "default.png")
                .ToList();
        }

        protected override IList<Scheme> BuildItems()
        {
            var loader = _schemeService.GetDataLoader(typeof(Scheme));
            // Id breaks ties between equal SortBy values, so rows keep a stable order between page
            // loads.
            loader.SetSort(new[] { Order.Asc("SortBy"), Order.Asc("Id") });

            // Rows are fetched through the loader in pages of 100.
            return new VirtualizingCollection<Scheme>(loader, 100);
        }

        public void OnInsertSchema()
        {
            var selector = new SchemesSelectionViewModel(_schemeBuilder.SchemeTypes);
            if (selector.Show())
            {
                // CreateScheme or CreateModel may return null; in that case nothing is shown and
                // the list is not reloaded.
                var scheme = _schemeBuilder.CreateScheme(selector.SchemeType.Type);
                if (scheme != null)
                {
                    // New and edited schemes pass false here; duplicates pass true.
                    var viewModel = _schemeBuilder.CreateModel<Scheme>(scheme, false);
                    if (viewModel != null && viewModel.Show())
                        RefreshItems();
                }
            }
        }

        public void OnEditSchema()
        {
            // This relies on the IsSelectedItem guard, so SelectedItem is non-null.
            var viewModel = _schemeBuilder.CreateModel<Scheme>(SelectedItem, false);
            if (viewModel != null && viewModel.Show())
                RefreshItems();
        }

        private bool OnCanDeleteItem()
        {
            // Read-only schemes cannot be deleted.
            return SelectedItem != null && !SelectedItem.IsReadonly;
        }

        public void OnDeleteSchema()
        {
            if (MessageBox.ShowQuestion("Czy na pewno chcesz usunąć dane wybranego schematu?", false))
            {
                // The delete call carries the current company id and user name.
                _schemeService.DeleteScheme(SelectedItem.Id, PrincipalHelper.Identity.Company.Id, PrincipalHelper.Identity.Name);
                RefreshItems();
            }
        }

        private bool OnCanDisableItem()
        {
            // The default scheme can be neither disabled nor enabled.
            return SelectedItem != null && !SelectedItem.IsDefault;
        }

        public void OnDisableSchema()
        {
            // The verb follows the current state: an active scheme asks to disable ("wyłączyć"),
            // an inactive one to enable ("włączyć"). The call below then stores the negated
            // IsActive.
            var text = SelectedItem.IsActive ? "wyłączyć" : "włączyć";
            if (MessageBox.ShowQuestion(string.Concat("Czy na pewno chcesz ", text, " wybrany schemat?"), false))
            {
                _schemeService.SetSchemeActivation(SelectedItem.Id, !SelectedItem.IsActive, PrincipalHelper.Identity.Company.Id, PrincipalHelper.Identity.Name);
                RefreshItems();
            }
        }

        private bool CanDefaultSchema()
        {
            // Only active schemes can be made default.
            return SelectedItem != null && SelectedItem.IsActive;
        }

        public void OnDefaultSchema()
        {
            var text = "Czy na pewno chcesz ustawić schemat jako domyślny?";
            if (MessageBox.ShowQuestion(text, false))
            {
                // Unlike delete and activation, this call passes no user name.
                _schemeService.SetAsDafaultScheme(SelectedItem.Id, PrincipalHelper.Identity.Company.Id);
                RefreshItems();
            }
        }

        private bool CanDuplicateSchema()
        {
            return SelectedItem != null && SelectedItem.CanDuplicate;
        }

        private void OnDupicateSchema()
        {
            // The copy comes from the selected scheme and is opened with true; the list reloads
            // only when that dialog returns true.
            var schema = SelectedItem.Duplicate();
            var viewModel = _schemeBuilder.CreateModel<Scheme>(schema, true);
            if (viewModel != null && viewModel.Show())
                RefreshItems();
        }
    }
}
