/*
 * Defines a fluent builder for module commands. Each Add method returns a ModuleCommandBuilder, so
 * calls can be chained, and ToList yields the commands gathered so far. PeriodKind lists day, week
 * and month units.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Ellenia.Core.Gui.Model.Base
{
    public enum PeriodKind
    {
        Days,
        Weeks,
        Months
    }

    public interface IModuleCommandBuilder
    {
        /// <summary>
        /// Every argument after tooltip is optional and defaults to null or Key.None, so a plain
        /// command needs only the command, a name and a tooltip.
        /// </summary>
        ModuleCommandBuilder AddNewCommand(DelegateCommand command, string name, string tooltip, string permission = null, string image = null, Key key = Key.None, Func<bool> visibleFunc = null);
        ModuleCommandBuilder AddNewCommand(ModuleCommand command);
        ModuleCommandBuilder AddNewGroup(string name, string tooltip, string permission, string image, IEnumerable<ModuleCommand> commands, DelegateCommand command = null, Func<bool> visibleFunc = null);
        ModuleCommandBuilder AddSeparator();

        IList<ModuleCommand> ToList();
    }
}
