using System.Windows;
using Ellenia.Pawnshop.Gui.Model;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>The first-run configurator (ConfiguratorViewModel), one page per wizard step.</summary>
    public partial class ConfiguratorView : Window
    {
        public ConfiguratorView()
        {
            InitializeComponent();
        }

        /// <summary>Passes the typed passwords to the view model, which a PasswordBox cannot bind.</summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is ConfiguratorViewModel model)
            {
                model.Password1 = password1.Password;
                model.Password2 = password2.Password;
            }
        }
    }
}
