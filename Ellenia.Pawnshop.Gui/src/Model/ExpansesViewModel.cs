using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// The register of the cash's expenses (KW) and supplements (KP) in a period, with their
    /// totals; the cash state sends the user here to delete them.
    /// </summary>
    public class ExpansesViewModel : FilteredListViewModel<PeriodFilterModel, ExpanseView>
    {
        private IEventsService _eventsService;

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnDelete, OnCanDelete), Resources.CMD_EVENTS_DELETE, Resources.CMD_EVENTS_DELETE_TOOLTIP, "volt", "delete.png", Key.Delete)
                .ToList();
        }

        protected override void OnInitialize()
        {
            // BuildItems, called by the base, needs the service.
            _eventsService = ServiceLocator.GetService<IEventsService>();
            base.OnInitialize();
        }

        protected override IList<ExpanseView> BuildItems()
        {
            var loader = _eventsService.GetDataLoader(typeof(ExpanseView));
            loader.SetSort(new List<Order> { Order.Asc("Date"), Order.Asc("Id") });
            // The totals row follows the filter applied to the loader.
            return new VirtualizingCollection<ExpanseView>(loader, new VirtualizingCollection<ExpanseView>.Summary(() =>
                _eventsService.GetExpanseSummary(loader.GetFilter())), 100);
        }

        /// <summary>The totals row has Id 0.</summary>
        public bool OnCanDelete()
        {
            return SelectedItem != null && SelectedItem.Id != 0;
        }

        public void OnDelete()
        {
            try
            {
                var message = "Usuwasz dokument: " + SelectedItem.DocumentNo + ". \n\n" +
                    "Usunięcie wybranej pozycji wpłynie na bieżące saldo stanu kasy. \n\n" +
                    "Czy na pewno chcesz kontynuować ?";

                if (MessageBox.ShowQuestion(message))
                {
                    _eventsService.DeleteEvent(SelectedItem.Id, PrincipalHelper.Identity.Name);
                    RefreshItems();
                    MainWindowModel.Current.RefreshBalance();
                }
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Błąd podczas usuwania pozycji", ex);
            }
        }
    }
}
