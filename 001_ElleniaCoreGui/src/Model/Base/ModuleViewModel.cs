using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ellenia.Core.Gui.Model.Base
{
    public abstract class ModuleViewModel : ViewModel
    {
        private bool _initialized;

        public ObservableCollection<ModuleCommand> Commands { get; set; }

        public ModuleViewModel() { }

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
    }
}
