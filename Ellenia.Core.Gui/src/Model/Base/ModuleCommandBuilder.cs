/*
 * Collects module commands fluently for ModuleViewModel.BuildCommands. Each call appends one entry
 * and returns the builder so calls can chain. ToList hands back the collected list in the order
 * the calls were made.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model.Base
{
    public class ModuleCommandBuilder : IModuleCommandBuilder
    {
        private readonly IList<ModuleCommand> _moduleCommands = new List<ModuleCommand>();

        /// <summary>
        /// Permission is resolved at the time of the call. ModifierKeys and CheckedFunc stay at
        /// their defaults, so the shortcut has no modifier and the command is not a toggle.
        /// </summary>
        public ModuleCommandBuilder AddNewCommand(DelegateCommand command, string name, string tooltip, string permission = null, string image = null,
            Key key = Key.None, System.Func<bool> visibleFunc = null)
        {
            _moduleCommands.Add(new ModuleCommand
            {
                Name = name,
                Tooltip = tooltip,
                Image = image,
                Command = command,
                Key = key,
                IsPermitted = HasPermission(permission),
                VisibleFunc = visibleFunc
            });

            return this;
        }

        public ModuleCommandBuilder AddNewCommand(ModuleCommand command)
        {
            _moduleCommands.Add(command);

            return this;
        }

        /// <summary>
        /// The subcommand sequence is copied into a list now, so later changes to the source do not
        /// reach the group.
        /// </summary>
        public ModuleCommandBuilder AddNewGroup(string name, string tooltip, string permission, string image,
            IEnumerable<ModuleCommand> commands, DelegateCommand command = null, System.Func<bool> visibleFunc = null)
        {
            _moduleCommands.Add(new ModuleCommand
            {
                Name = name,
                Tooltip = tooltip,
                Image = image,
                IsPermitted = HasPermission(permission),
                SubCommands = commands.ToList(),
                Command = command,
                VisibleFunc = visibleFunc
            });

            return this;
        }

        private bool HasPermission(string permissions)
        {
            // A null permission string allows everyone. Otherwise any one of the
            // semicolon-separated roles held by the current principal is enough.
            return permissions == null || permissions.Split(';').Any(role => PrincipalHelper.Principal.IsInRole(role));
        }
        
        public ModuleCommandBuilder AddSeparator()
        {
            return this;
        }

        /// <summary>
        /// Returns the builder's own list, not a copy, so commands added afterwards appear in it
        /// too.
        /// </summary>
        public IList<ModuleCommand> ToList()
        {
            return _moduleCommands;
        }
    }
}
