/*
 * Lists the individual entries behind the row selected in PreciousMetalsViewModel, and lets the
 * user open the related document or delete an intake or removal. The parent calls SetItems with a
 * category and trial, which updates the filter and reapplies it. Rows load lazily through a
 * virtualizing collection sorted by IdEvent, newest first. A change in this list's command state
 * is passed on to the parent, and a completed deletion makes the parent reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Collections;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Gui.Helpers;

namespace Ellenia.Pawnshop.Gui.Model {
    public class PreciousMetalsItemsViewModel : FilteredListViewModel<PreciousMetalsItemsFilterModel, PreciousMetalsItemView> {

        #region Private fields

        private readonly IStoreService _storeService;
        private readonly IEventsService _eventsService;
        private readonly PreciousMetalsViewModel _parentView;

        #endregion

        #region Constructor

        public PreciousMetalsItemsViewModel(PreciousMetalsViewModel parent) {
            _storeService = ServiceLocator.GetService<IStoreService>();
            _eventsService = ServiceLocator.GetService<IEventsService>();

            _parentView = parent;

            // Services and the parent are assigned before Initialize, so overrides it may invoke,
            // such as BuildItems and RefreshCommandsState, find them set.
            Initialize();
        }

        #endregion

        #region Override methods

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder) {
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnShowContractDetails, IsSelectedItem), Resources.CMD_DOCUMENT_SHOW, Resources.CMD_DOCUMENT_SHOW_TOOLTIP, null, "show.png", Key.Return)
                .AddNewCommand(new DelegateCommand(OnDeleteItem, CanDeleteItem), Resources.CMD_DOCUMENT_DELETE, Resources.CMD_DOCUMENT_DELETE_TOOLTIP, "235", "delete.png", Key.Delete)
                .ToList();
        }

        protected override IList<PreciousMetalsItemView> BuildItems() {
            var loader = _storeService.GetDataLoader(typeof(PreciousMetalsItemView));
            loader.SetSort(new List<Order> { Order.Desc("IdEvent") });

            // Pages of 100 rows are fetched from the loader as the list is scrolled.
            return new VirtualizingCollection<PreciousMetalsItemView>(loader, 100);
        }

        /// <summary>
        /// The parent's commands are re-evaluated along with this list's; the null check allows an
        /// instance without a parent.
        /// </summary>
        public override void RefreshCommandsState() {
            base.RefreshCommandsState();
            if (_parentView != null) {
                _parentView.RefreshCommandsState();
            }
        }

        #endregion

        #region Private methods

        private void OnShowContractDetails() {
            // Types 1 and 2 open document kind 1, and other types open kind 2. Type 2 rows are
            // looked up by IdEvent, others by IdDocument; for example, a type 3 row opens kind 2
            // with its IdDocument.
            var type = SelectedItem.Type == 1 || SelectedItem.Type == 2 ? 1 : 2;
            var id = SelectedItem.Type == 2 ? SelectedItem.IdEvent : SelectedItem.IdDocument;

            new ContractViewer().ShowDocument(id, type);
        }

        /// <summary>
        /// Type 2 rows can never be deleted here.
        /// </summary>
        private bool CanDeleteItem() {
            return IsSelectedItem() && SelectedItem.Type != 2;
        }

        /// <summary>
        /// Only types 1 and 3 delete anything; a row of another type skips straight to the parent
        /// refresh.
        /// </summary>
        private void OnDeleteItem() {
            if (SelectedItem != null) {
                if (SelectedItem.Type == 1) {
                    // An intake cannot be deleted once a sale or issue of the same thing exists,
                    // so that document must be removed first.
                    if (_eventsService.ExistsSaleOfPreciousMetals(SelectedItem.IdThing)) {
                        MessageBox.ShowError("Nie można wykonać operacji! \nPo dacie przycjęcia zostały zarejestrowane dokumenty sprzedaży lub wydania z tej pozycji. Aby usunąć pozycję przyjęcia musisz wcześniej usunąć dokument sprzedaży lub wydania.");
                        return;
                    }

                    if (!MessageBox.ShowQuestion("Czy na pewno chcesz usunąć przyjęcie złomu złota?")) return;

                    // The current user's identity name is passed along with the event and thing
                    // ids.
                    _eventsService.DeleteInternalsThing(SelectedItem.IdEvent, SelectedItem.IdThing, Core.Services.Model.PrincipalHelper.Identity.Name);
                }
                else if (SelectedItem.Type == 3) {
                    if (!MessageBox.ShowQuestion("Czy na pewno chcesz usunąć wydanie złomu złota?")) return;

                    _eventsService.DeleteRemovingThing(SelectedItem.IdEvent, SelectedItem.IdThing, Core.Services.Model.PrincipalHelper.Identity.Name);
                }

                // Reached only after a deletion or for an unhandled type; a declined question
                // returns earlier without a refresh.
                _parentView.Refresh();
            }
        }

        #endregion

        #region Public methodss

        /// <summary>
        /// Called by the parent on each selection change, with 0 and 0 when nothing is selected.
        /// </summary>
        public void SetItems(int category, int trial) {
            Filter.Category = category;
            Filter.Trial = trial;
            OnApplyFilter();
        }

        #endregion

    }
}
