/*
 * Lists planned schedule entries through a virtualizing collection over the schedule service's
 * loader. It offers commands to add, edit, delete one entry, delete all filtered entries, mark an
 * entry as done, show details, print and export. The delete and state-change handlers ask the user
 * first, then call the service and reload the list with RefreshItems. The service is fetched in
 * OnInitialize, so BuildItems and the handlers depend on that having run. Details and print are
 * empty virtual hooks for a subclass.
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
    /// Class ScheduleViewModel
    /// </summary>
    public class ScheduleViewModel : FilteredListViewModel<Schedules.ScheduleFilterModel, ScheduleView>
    {
        /// <summary>
        /// Set in OnInitialize rather than in a constructor, so it stays null until initialization
        /// runs.
        /// </summary>
        ICoreScheduleService _scheduleService;

        protected override void OnInitialize()
        {
            // Assigned before base.OnInitialize, so the service is ready for anything the base
            // does that reaches BuildItems or a command.
            _scheduleService = ServiceLocator.GetService<ICoreScheduleService>();
            base.OnInitialize();
        }

        /// <summary>
        /// Follows the same pattern as the history list, with three extra commands: add, delete-all
        /// and mark-done. Add has no predicate, so it is always enabled. Delete-all needs the list
        /// to hold items, and mark-done needs a selected row. The first five commands share the
        /// string "410".
        /// </summary>
        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return mcBuilder.AddNewCommand(
                new DelegateCommand(OnAddNewSchedule),
                Resources.CMD_SCHEDULE_ADD,
                Resources.CMD_SCHEDULE_ADD_TOOLTIP,
                "410", "add.png",
                Key.Insert)
            .AddNewCommand(
                new DelegateCommand(OnUpdateSchedule, IsSelectedItem),
                Resources.CMD_SCHEDULE_EDIT,
                Resources.CMD_SCHEDULE_EDIT_TOOLTIP,
                "410", "edit.png",
                Key.Enter)
            .AddNewCommand(
                new DelegateCommand(OnDeleteSchedule, IsSelectedItem),
                Resources.CMD_SCHEDULE_DEL,
                Resources.CMD_SCHEDULE_DEL_TOOLTIP,
                "410", "delete.png",
                Key.Delete)
            .AddNewCommand(
                new DelegateCommand(OnDeleteScheduleAll, ContainsItems),
                Resources.CMD_SCHEDULE_DEL_ALL,
                Resources.CMD_SCHEDULE_DEL_ALL_TOOLTIP,
                "410","delete.png",
                Key.None)
            .AddNewCommand(
                new DelegateCommand(OnChangeScheduleState, IsSelectedItem),
                Resources.CMD_SCHEDULE_STATE,
                Resources.CMD_SCHEDULE_STATE_TOOLTIP,
                "410","set.png",
                Key.None)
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
                Resources.CMD_SCHEDULE_EXPORT,
                Resources.CMD_SCHEDULE_EXPORT_TOOLTIP,
                "440", "export.png",
                Key.F8)
            .ToList();
        }

        protected override IList<ScheduleView> BuildItems()
        {
            return new VirtualizingCollection<ScheduleView>(_scheduleService.GetDataLoader(typeof(ScheduleView)), 100);
        }

        /// <summary>
        /// The parameterless Show keeps the blank entry the dialog constructor prepared. Saving
        /// therefore passes a new entry to UpdateSchedule, and the list reloads only when Show
        /// returns true.
        /// </summary>
        void OnAddNewSchedule()
        {
            var vm = new ScheduleUpdateViewModel();
            if (vm.Show())
                RefreshItems();
        }

        void OnUpdateSchedule()
        {
            var vm = new ScheduleUpdateViewModel();
            if (vm.Show(SelectedItem))
                RefreshItems();
        }

        void OnDeleteSchedule()
        {
            if (MessageBox.ShowQuestion("Czy chcesz usunąć wybrane zadanie?"))
            {
                _scheduleService.DeleteSchedule(SelectedItem.Id);
                RefreshItems();
            }
        }

        /// <summary>
        /// Deletes by the filter held in the collection's data provider, so the service is asked to
        /// remove every entry matching the list's filter, not only the loaded rows. The cast relies
        /// on Items being the VirtualizingCollection created in BuildItems.
        /// </summary>
        void OnDeleteScheduleAll()
        {
            if (MessageBox.ShowQuestion("Czy chcesz usunąć wszystkie wyfiltrowane na liście zadania?"))
            {
                var filter = (Items as VirtualizingCollection<ScheduleView>).DataProvider.GetFilter();
                _scheduleService.DeleteScheduleAll(filter);
                RefreshItems();
            }
        }

        /// <summary>
        /// Always passes true after confirmation, marking the entry as done. This command offers no
        /// way to reverse it.
        /// </summary>
        void OnChangeScheduleState()
        {
            if (MessageBox.ShowQuestion("Czy chcesz oznaczyć zadanie jako wykonane?"))
            {
                _scheduleService.SetState(SelectedItem.Id, true);
                RefreshItems();                
            }
        }

        /// <summary>
        /// Unlike the history list, a row linked to an action also qualifies. Details are enabled
        /// when either IdContract or ActionId has a value.
        /// </summary>
        bool CanShowDetails()
        {
            return (SelectedItem != null) && (SelectedItem.IdContract.HasValue || SelectedItem.ActionId.HasValue);
        }

        public virtual void OnShowDetails()
        {
        }

        public virtual void OnPrintSchedule()
        {
        }

        /// <summary>
        /// Passes a fixed Polish title, meaning "Schedule - planned tasks", to the base DoExport.
        /// </summary>
        public void OnExport()
        {
            DoExport("Terminarz - zadania zaplanowane");
        }
    }
}
