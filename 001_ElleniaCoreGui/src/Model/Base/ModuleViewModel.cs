using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.View.Base;

namespace Ellenia.Core.Gui.Model.Base
{
    public abstract class ModuleViewModel : ViewModel
    {
        private bool _initialized;

        public ObservableCollection<ModuleCommand> Commands { get; set; }

        public ModuleViewModel()
        {
            PreviewKey = new DelegateCommand<PreviewKeyDescription>((e) => { OnPreviewKey(e.Key, e.ModifierKeys); });
        }

        public ICommand PreviewKey { get; private set; }

        public void Initialize()
        {
            IModuleCommandBuilder mcBuilder = new ModuleCommandBuilder();
            var allCommands = BuildCommands(mcBuilder).Where(x => x.IsPermitted);
            Commands = new ObservableCollection<ModuleCommand>(allCommands);

            OnInitialize();
            _initialized = true;
        }

        public void Activate()
        {
            if (!_initialized) Initialize();

            OnActivate();
        }

        public virtual void RefreshCommandsState()
        {
            if (Commands == null) return;

            foreach (var cmd in Commands)
            {
                cmd.Command?.RaiseCanExecuteCommand();
                cmd.RefreshCommandData();
            }
        }

        protected virtual IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return new List<ModuleCommand>();
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnActivate()
        {
        }

        protected virtual void OnPreviewKey(Key key, ModifierKeys modifierKeys)
        {
            // The exact key and modifier match among top-level commands wins first.
            var cmd = Commands.FirstOrDefault(x => x.Key == key && x.ModifierKeys == modifierKeys);
            if (cmd != null && cmd.IsPermitted && cmd.Command.CanExecute(null))
            {
                cmd.Command.Execute(null);
                return;
            }

            // look for subcommands
            var cmdSub = Commands
                .Where(x => x.IsPermitted && x.SubCommands != null)
                .SelectMany(x => x.SubCommands)
                .FirstOrDefault(x => x.Key == key && x.ModifierKeys == modifierKeys);

            if (cmdSub != null && cmdSub.Command.CanExecute(null))
            {
                cmdSub.Command.Execute(null);
            }
        }
    }
}
