/*
 * Base class for module view models. Activate runs Initialize the first time, which builds the
 * command list through the overridable BuildCommands and keeps only permitted top-level entries.
 * Then OnActivate runs on each activation. Key presses reaching PreviewKey are matched against the
 * shortcuts of the shown commands. Subclasses extend behaviour through the protected virtual
 * hooks.
 */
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
        private PreviewKeyDescription _keyPressed;

        public ObservableCollection<ModuleCommand> Commands { get; set; }

        public ModuleViewModel()
        {
            // The event description is kept so OnPreviewKey can reach the focused part's view
            // model and mark the key as handled.
            PreviewKey = new DelegateCommand<PreviewKeyDescription>((e) => { _keyPressed = e; OnPreviewKey(e.Key, e.ModifierKeys); });
        }

        public ICommand PreviewKey { get; private set; }

        /// <summary>
        /// Only top-level commands are filtered by permission here. Subcommands are filtered later,
        /// when they are shown. Calling Initialize directly a second time rebuilds Commands.
        /// </summary>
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
            // Initialization is lazy and happens once. Every call to Activate, including the
            // first, still runs OnActivate.
            if (!_initialized) Initialize();

            OnActivate();
        }

        /// <summary>
        /// Re-queries CanExecute and the computed visibility and check state of every top-level
        /// command. Before Initialize there are no commands, so nothing happens.
        /// </summary>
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
            // The command shown with the key takes it: the focused part's first, even those the
            // module does not hold, then the module's; the top-level commands of each before the
            // subcommands shown. It runs once, if it can, and only then is the key handled.
            var cmd = ShownCommands(_keyPressed.Part).Concat(ShownCommands(this))
                .FirstOrDefault(x => x.Key == key && x.ModifierKeys == modifierKeys);
            if (cmd == null || !cmd.Command.CanExecute(null))
                return;
            _keyPressed.Handled = true;
            cmd.Command.Execute(null);
        }

        /// <summary>
        /// A null model yields nothing. Subcommands are taken only from visible parents, and every
        /// entry, top-level or sub, must be permitted and visible.
        /// </summary>
        private static IEnumerable<ModuleCommand> ShownCommands(ModuleViewModel model)
        {
            var commands = model?.Commands ?? Enumerable.Empty<ModuleCommand>();
            return commands.Concat(commands.Where(x => x.Visible && x.SubCommands != null).SelectMany(x => x.SubCommands))
                .Where(x => x.IsPermitted && x.Visible);
        }
    }
}
