/*
 * Describes one entry in a module's command bar: its command, label, image, shortcut, permission,
 * optional subcommands and optional visibility and check-state callbacks. Visible and Checked are
 * computed on each read from those callbacks. Since they have no setters, RefreshCommandData
 * re-announces them so bindings query them again. Permission is resolved once, against the current
 * principal's roles.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model.Base
{
    public class ModuleCommand : ViewModel
    {
        public ModuleCommand()
        {
        }

        public ModuleCommand(DelegateCommand command, string name, string permission, string image,
            Key key = Key.None, Func<bool> visibleFunc = null, Func<bool> checkedFunc = null)
        {
            Name = name;
            Image = image;
            // Roles are checked only here, at construction. A later change of principal does not
            // update IsPermitted. The parameterless constructor leaves IsPermitted false until it
            // is set.
            IsPermitted = HasPermission(permission);
            Command = command;
            Key = key;
            VisibleFunc = visibleFunc;
            CheckedFunc = checkedFunc;
        }

        public string Name { get; set; }

        public string Tooltip { get; set; }

        public string Image { get; set; }

        public Func<bool> VisibleFunc { get; set; }

        public Func<bool> CheckedFunc { get; set; }

        public bool IsPermitted { get; set; }

        /// <summary>
        /// With no callback, the command counts as visible.
        /// </summary>
        public bool Visible => VisibleFunc == null || VisibleFunc();

        /// <summary>
        /// Returns null, meaning "not a toggle", when there is no callback.
        /// </summary>
        public bool? Checked => CheckedFunc?.Invoke();

        public Key Key { get; set; }

        public ModifierKeys ModifierKeys { get; set; }

        /// <summary>
        /// Builds shortcut text for display. For example, Control with Delete gives "Ctrl+Del", and
        /// Shift with F5 gives "Shift+F5". Combined flags use the enum's own text, so Control|Shift
        /// with S gives "Control, Shift+S". Key.None gives null whatever the modifiers are.
        /// </summary>
        public string KeyDesc
        {
            get
            {
                string modifier;
                switch (ModifierKeys)
                {
                    case ModifierKeys.None: modifier = ""; break;
                    case ModifierKeys.Control: modifier = "Ctrl+"; break;
                    default: modifier = $"{ModifierKeys}+"; break;
                }

                switch (Key)
                {
                    case Key.None:
                        return null;
                    case Key.Insert:
                        return modifier + "Ins";
                    case Key.Delete:
                        return modifier + "Del";
                    case Key.Return:
                        return modifier + "Enter";
                    case Key.Space:
                        return modifier + "Space";
                    default:
                        return modifier + Key;
                }
            }
        }

        public DelegateCommand Command { get; set; }

        public bool IsSeparator => false;

        /// <summary>
        /// Called after state changes that the callbacks depend on, such as from
        /// ModuleViewModel.RefreshCommandsState.
        /// </summary>
        public void RefreshCommandData()
        {
            OnPropertyChanged(() => Checked);
            OnPropertyChanged(() => Visible);
            OnPropertyChanged(() => VisibleSubCommands);
            OnPropertyChanged(() => SubCommands);
        }

        public string ImagePath => "\\View\\Images\\" + Image;

        public IList<ModuleCommand> SubCommands { get; set; }

        /// <summary>
        /// Null when there are no subcommands. Otherwise it is a fresh list of the subcommands that
        /// are both visible and permitted, taken at the time of reading.
        /// </summary>
        public IList<ModuleCommand> VisibleSubCommands => SubCommands?.Where(x => x.Visible && x.IsPermitted).ToList();

        private bool HasPermission(string permissions)
        {
            // A null permission string allows everyone. Otherwise the roles are separated by
            // semicolons and any one of them is enough. For example, "Admin;Sales" passes for a
            // user in Sales alone.
            return permissions == null || permissions.Split(';').Any(role => PrincipalHelper.Principal.IsInRole(role));
        }
    }
}
