using System.Windows;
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
    }
}
