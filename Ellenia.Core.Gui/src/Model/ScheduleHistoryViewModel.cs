/*
 * Lists schedule entries through a virtualizing collection fed by the schedule service's data
 * loader, and offers edit, delete, details, print and export commands over that list. The edit and
 * delete handlers act on the selected row and then reload the list with RefreshItems, so it shows
 * the service's current state. The details and print handlers are empty virtual methods for a
 * subclass to fill. Their commands are still enabled or disabled by the predicates given in
 * BuildCommands.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Gui.View.Schedules;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;


namespace Ellenia.Core.Gui.Model
{
    /// <summary>
    /// Class ScheduleHistoryViewModel
    /// </summary>
    public class ScheduleHistoryViewModel : FilteredListViewModel<Schedules.ScheduleHistoryFilterModel, ScheduleView>
    {
        /// <summary>
        /// Resolved once in the constructor from the service locator. BuildItems and the edit and
        /// delete handlers all use this one instance.
        /// </summary>
        readonly ICoreScheduleService _scheduleService;

        public ScheduleHistoryViewModel()
        {
            _scheduleService = ServiceLocator.GetService<ICoreScheduleService>();
        }

        /// <summary>
        /// Each AddNewCommand call returns the builder, so the five commands are collected in order
        /// and turned into a list at the end. Edit and delete need a selected row. Details needs a
        /// selected row with a contract. Print and export need the list to hold items. The details
        /// command gives image and key by name and skips the string argument the others pass.
        /// </summary>
        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return mcBuilder.AddNewCommand(
                new DelegateCommand(OnUpdateSchedule, IsSelectedItem),
                Resources.CMD_SCHEDULE_EDIT,
                Resources.CMD_SCHEDULE_EDIT_TOOLTIP,
                "410", "edit.png",
                Key.Enter)
            .AddNewCommand(
                new DelegateCommand(OnDeleteSchedule, IsSelectedItem),
                Resources.CMD_SCHEDULE_DEL,
                Resources.CMD_SCHEDULE_DEL_TOOLTIP,
                "420", "delete.png",
                Key.Delete)
            .AddNewCommand(
                new DelegateCommand(OnShowDetails, CanShowDetails),
                Resources.CMD_SCHEDULE_SHOW_DETAILS,
                Resources.CMD_SCHEDULE_SHOW_DETAILS_TOOLTIP,
                image: "show.png",
                key: Key.F4)
            .AddNewCommand(
                new DelegateCommand(OnPrintSchedule, ContainsItems),
                Resources.CMD_SCHEDULE_PRINT,
                Resources.CMD_SCHEDULE_PRINT_TOOLTIP,
                "430", "print.png",
                Key.F5)
            .AddNewCommand(
                new DelegateCommand(OnExport, ContainsItems),
                Resources.CMD_SCHEDULE_HISTORY_EXPORT,
                Resources.CMD_SCHEDULE_HISTORY_EXPORT_TOOLTIP,
                "440", "export.png",
                Key.F8)
            .ToList();
        }

        /// <summary>
        /// Wraps the service's loader for ScheduleView rows in a VirtualizingCollection, with 100
        /// as its second argument.
        /// </summary>
        protected override IList<ScheduleView> BuildItems()
        {
            return new VirtualizingCollection<ScheduleView>(_scheduleService.GetDataLoader(typeof(ScheduleView)), 100);
        }

        /// <summary>
        /// The list is reloaded only when Show returns true for the edited row.
        /// </summary>
        void OnUpdateSchedule()
        {
            var vm = new ScheduleUpdateViewModel();
            if (vm.Show(SelectedItem))
                RefreshItems();
        }

        /// <summary>
        /// Asks the user to confirm deleting the selected task. Declining leaves both the data and
        /// the list untouched.
        /// </summary>
        void OnDeleteSchedule()
        {
            if (MessageBox.ShowQuestion("Czy chcesz usunąć wybrane zadanie?"))
            {
                _scheduleService.DeleteSchedule(SelectedItem.Id);
                RefreshItems();
            }
        }

        /// <summary>
        /// Rows without an IdContract keep the details command disabled, even when a row is
        /// selected.
        /// </summary>
        bool CanShowDetails()
        {
            return (SelectedItem != null) && SelectedItem.IdContract.HasValue;
        }

        public virtual void OnShowDetails()
        {
        }

        public virtual void OnPrintSchedule()
        {
        }

        /// <summary>
        /// Passes a fixed Polish title, meaning "Schedule - history of completed tasks", to the
        /// base DoExport.
        /// </summary>
        public void OnExport()
        {
            DoExport("Terminarz - historia zadań wykonanych");
        }
    }
}
