/*
 * Lists configuration schemes in a sorted, virtualized collection and opens the matching
 * type-specific editor to insert, edit or duplicate them. Insert first asks for a scheme type
 * through SchemeSelectionViewModel, while edit and duplicate dispatch on the runtime type of the
 * selected scheme. In every case the editor's Show result decides whether the list is reloaded.
 * Delete and set-as-default ask for confirmation, then call the configuration service with the
 * selected scheme's Id. Whether each command is enabled comes from the predicate passed to its
 * DelegateCommand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Gui.Properties;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class SchemesViewModel
        : FilteredListViewModel<Config.SchemesFilterModel, Services.Model.Config.Scheme>
    {
        private Services.Model.IConfigurationService _configService;

        /// <summary>
        /// The configuration service is resolved once and then shared by BuildItems, delete and
        /// set-default.
        /// </summary>
        public SchemesViewModel()
            : base()
        {
            _configService = ServiceLocator.GetService<Services.Model.IConfigurationService>();
        }        

        #region Base Overrides

        protected override IList<Core.Gui.Model.Base.ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // Insert, Return and Delete are bound as keyboard shortcuts for add, edit and delete.
            // Duplicate and set-default have no shortcut.
            return mcBuilder.AddNewCommand(new DelegateCommand(OnInsertSchema), Resources.CMD_SETTINGS_SCHEMA_ADD, Resources.CMD_SETTINGS_SCHEMA_ADD_TOOLTIP, "530", "add.png",
                                          Key.Insert)
                .AddNewCommand(new DelegateCommand(OnDupicateSchema, CanDuplicateSchema), Resources.CMD_SETTINGS_SCHEMA_DUPLICATE, Resources.CMD_SETTINGS_SCHEMA_DUPLICATE_TOOLTIP, "530", "duplicate.png")
                .AddNewCommand(new DelegateCommand(OnEditSchema, IsSelectedItem), Resources.CMD_SETTINGS_SCHEMA_EDIT, Resources.CMD_SETTINGS_SCHEMA_EDIT_TOOLTIP, "530", "edit.png",
                               Key.Return)
                .AddNewCommand(new DelegateCommand(OnDeleteSchema, OnCanDeleteItem), Resources.CMD_SETTINGS_SCHEMA_DEL, Resources.CMD_SETTINGS_SCHEMA_DEL_TOOLTIP, "530", "delete.png", Key.Delete)
                .AddNewCommand(new DelegateCommand(OnDefaultSchema, IsSelectedItem), Resources.CMD_SETTINGS_SCHEMA_DEFAULT, Resources.CMD_SETTINGS_SCHEMA_DEFAULT_TOOLTIP, null, "default.png")
                .ToList();
        }

        protected override IList<Services.Model.Config.Scheme> BuildItems()
        {
            // Items are loaded through the service's data loader, ordered by Sort and then by Id,
            // so rows with equal Sort values keep a stable order.
            IDataViewLoader loader = _configService.GetDataLoader(typeof(Services.Model.Config.Scheme));
            loader.SetSort(Order.Asc("Sort"), Order.Asc("Id"));
            return new VirtualizingCollection<Services.Model.Config.Scheme>(loader);
        }

        #endregion

        public void OnInsertSchema()
        {
            var type = new SchemeSelectionViewModel();
            // If the type dialog is cancelled, nothing happens, and a type not listed below opens
            // no editor.
            if (type.Show())
            {
                // Each chosen type opens a new, empty editor, and the list is reloaded only when
                // that editor's Show returns true. StoreReceipt maps to
                // StoreReceiptSchemeUpdateViewModel.
                if (type.Type == SchemeTypes.Loan)
                {
                    var wm = new LoanSchemeUpdateViewModel();
                    if (wm.Show()) RefreshItems();
                } else if (type.Type == SchemeTypes.Purchase)
                {
                    var wmp = new PurchaseSchemeUpdateViewModel();
                    if (wmp.Show()) RefreshItems();
                } else if (type.Type == SchemeTypes.StoreReceipt)
                {
                    var sr = new StoreReceiptSchemeUpdateViewModel();
                    if (sr.Show()) RefreshItems();
                } else if (type.Type == SchemeTypes.Other)
                {
                    var other = new OtherSchemeUpdateViewModel();
                    if (other.Show()) RefreshItems();
                } else if (type.Type == SchemeTypes.Charges)
                {
                    var charges = new ChargesSchemeUpdateViewModel();
                    if (charges.Show()) RefreshItems();
                } else if (type.Type == SchemeTypes.Contact)
                {
                    var contact = new ContactSchemeUpdateViewModel();
                    if (contact.Show()) RefreshItems();
                }
            }
        }
        
        public void OnEditSchema()
        {
            bool wasClosed = false;
            // The first matching type check wins. A selection of none of the listed types, or no
            // selection at all, opens nothing and leaves wasClosed false.
            if (this.SelectedItem is LoanScheme)
            {
                var wm = new LoanSchemeUpdateViewModel(this.SelectedItem as LoanScheme);
                // wasClosed holds Show's result, and each branch creates an editor seeded with the
                // selected scheme.
                wasClosed = wm.Show();
            }
            else if (this.SelectedItem is EventScheme)
            {
                var wm = new EventSchemeUpdateViewModel(this.SelectedItem as EventScheme);
                wasClosed = wm.Show();
            }
            else if (this.SelectedItem is SaleScheme)
            {
                var wm = new SaleSchemeUpdateViewModel(this.SelectedItem as SaleScheme);
                wasClosed = wm.Show();
            }
            else if (this.SelectedItem is PurchaseScheme)
            {
                var wm = new PurchaseSchemeUpdateViewModel(this.SelectedItem as PurchaseScheme);
                wasClosed = wm.Show();
            }
            else if (this.SelectedItem is PurchaseEventScheme)
            {
                var wm = new PurchaseEventSchemeUpdateViewModel(this.SelectedItem as PurchaseEventScheme);
                wasClosed = wm.Show();
            }
            else if (this.SelectedItem is OtherScheme)
            {
                var wm = new OtherSchemeUpdateViewModel(this.SelectedItem as OtherScheme);
                wasClosed = wm.Show();
            }
            else if (this.SelectedItem is InternalsScheme)
            {
                // InternalsScheme items are edited with the store-receipt editor, the same one
                // that insert uses for StoreReceipt.
                var wm = new StoreReceiptSchemeUpdateViewModel(this.SelectedItem as InternalsScheme);
                wasClosed = wm.Show();
            }
            else if (this.SelectedItem is ChargesScheme)
            {
                var wm = new ChargesSchemeUpdateViewModel(this.SelectedItem as ChargesScheme);
                wasClosed = wm.Show();
            }
            else if (this.SelectedItem is ContactScheme)
            {
                var wm = new ContactSchemeUpdateViewModel(this.SelectedItem as ContactScheme);
                wasClosed = wm.Show();
            }

            if (wasClosed)
            {
                RefreshItems();
            }
        }

        private bool OnCanDeleteItem()
        {
            // Read-only schemes cannot be deleted, and the command is disabled when nothing is
            // selected.
            return SelectedItem != null && !SelectedItem.IsReadonly;
        }

        public void OnDeleteSchema()
        {
            // If the user answers no, nothing is deleted or reloaded.
            if (MessageBox.ShowQuestion("Czy na pewno chcesz usunąć dane wybranego schematu?"))
            {
                // Deletion passes the scheme id together with the current pawnshop id and the
                // identity name from PrincipalHelper.
                _configService.DeleteScheme(SelectedItem.Id, Global.PawnshopId, PrincipalHelper.Identity.Name);
                RefreshItems();
            }
        }

        public void OnDefaultSchema()
        {
            if (MessageBox.ShowQuestion("Czy na pewno chcesz ustawić wybrany schemat jako domyślny?"))
            {
                _configService.SetAsDafaultScheme(SelectedItem.Id);
                // The list is reloaded afterwards so that it reflects the service's change.
                RefreshItems();
            }
        }

        /// <summary>
        /// Relies on CanDuplicateSchema having enabled the command, since SelectedItem must be
        /// non-null for Duplicate to be called.
        /// </summary>
        private void OnDupicateSchema()
        {
            //Copy
            var copiedScheme = SelectedItem.Duplicate();
            bool wasClosed = false;
            //Edit
            if (copiedScheme is LoanScheme)
            {
                var wm = new LoanSchemeUpdateViewModel(copiedScheme as LoanScheme);
                // The copy, not the selected scheme, goes to the editor, and Duplicate is set on
                // the editor before Show.
                wm.Duplicate = true;
                wasClosed = wm.Show();
            }
            else if (copiedScheme is PurchaseScheme)
            {
                var wm = new PurchaseSchemeUpdateViewModel(copiedScheme as PurchaseScheme);
                wm.Duplicate = true;
                wasClosed = wm.Show();
            }
            else if (this.SelectedItem is InternalsScheme)
            {
                var wm = new StoreReceiptSchemeUpdateViewModel(copiedScheme as InternalsScheme);
                wm.Duplicate = true;
                wasClosed = wm.Show();
            }
            else if (this.SelectedItem is OtherScheme)
            {
                var wm = new OtherSchemeUpdateViewModel(copiedScheme as OtherScheme);
                wm.Duplicate = true;
                wasClosed = wm.Show();
            }
            else if (copiedScheme is ChargesScheme)
            {
                var wm = new ChargesSchemeUpdateViewModel(copiedScheme as ChargesScheme);
                wm.Duplicate = true;
                wasClosed = wm.Show();
            }
            else if (copiedScheme is ContactScheme)
            {
                var wm = new ContactSchemeUpdateViewModel(copiedScheme as ContactScheme);
                wm.Duplicate = true;
                wasClosed = wm.Show();
            }

            if (wasClosed)
            {
                RefreshItems();
            }
        }

        private bool CanDuplicateSchema()
        {
            // Matches the six types handled in OnDupicateSchema, so event, sale and purchase-event
            // schemes cannot be duplicated. A null selection gives false, because is on null is
            // false.
            return SelectedItem is LoanScheme || SelectedItem is PurchaseScheme || SelectedItem is ChargesScheme || SelectedItem is ContactScheme || SelectedItem is InternalsScheme || SelectedItem is OtherScheme;
        }
    }
}
