using System.Collections.Generic;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.Properties;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// The history of the program's operations (module "Historia zdarzeń"): Core.Gui's log list
    /// (ICoreConfigurationService.GetDataLoader(EventsLog), ClearLogs, GetLogsSummary), with the
    /// pawnshop's print of the summary beside the list's own commands.
    /// </summary>
    public class EventsLogViewModel : LogsViewModel
    {
        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            var commands = base.BuildCommands(mcBuilder);
            commands.Add(new ModuleCommand(new DelegateCommand(OnPrintSummary, ContainsItems), Resources.CMD_EVENTS_LOG_PRINT_SUMMARY, null, "print.png")
            {
                Tooltip = Resources.CMD_EVENTS_LOG_PRINT_TOOLTIP_SUMMARY
            });
            return commands;
        }
    }
}
