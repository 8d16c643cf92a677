using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.Main
{
    public partial class ChangePwdView : Window
    {
        public ChangePwdView()
        {
            InitializeComponent();
        }

        /// <summary>Passes the typed passwords to the view model, which a PasswordBox cannot bind.</summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is Model.Main.ChangePwdViewModel model)
            {
                model.Password0 = password0.Password;
                model.Password1 = password1.Password;
                model.Password2 = password2.Password;
            }
        }
    }
}
