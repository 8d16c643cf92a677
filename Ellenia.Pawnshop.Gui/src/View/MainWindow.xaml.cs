using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// The main window: the login panel, then the module list (MainWindowModel).
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A database without its company is configured first (ConfiguratorViewModel); false when
        /// the configuration was given up, and the program ends.
        /// </summary>
        public bool OnStartup()
        {
            if (ServiceLocator.GetService<IConfigurationService>().ConfigurationRequired())
            {
                if (!new ConfiguratorViewModel().Show())
                    return false;
                // The point and its settings are read again: the configurator has just made them.
                Global.Reset();
            }

            DataContext = new MainWindowModel();
            return true;
        }

        /// <summary>
        /// A key pressed in the module shown goes to the module's PreviewKey command, which runs
        /// the command shown with that key, the focused part's first (the nearest model of a list
        /// with its own commands); in a text box only the function keys do. A key whose command
        /// ran is handled, so that a grid's own binding of the key does not run a command again;
        /// any other goes on to the focused control (a button, an open list).
        /// </summary>
        private void OnModulePreviewKeyDown(object sender, KeyEventArgs e)
        {
            var module = ((ContentControl)sender).Content as ModuleViewModel;
            var key = e.Key == Key.System ? e.SystemKey : e.Key;
            if (module == null || (e.OriginalSource is TextBoxBase && (key < Key.F1 || key > Key.F24)))
                return;
            var element = e.OriginalSource as DependencyObject;
            while (element is Visual && element != sender && !((element as FrameworkElement)?.DataContext is ModuleViewModel))
                element = VisualTreeHelper.GetParent(element);
            var description = new PreviewKeyDescription { Key = key, ModifierKeys = Keyboard.Modifiers, Part = (element as FrameworkElement)?.DataContext as ModuleViewModel };
            module.PreviewKey.Execute(description);
            e.Handled = description.Handled;
        }
    }
}
