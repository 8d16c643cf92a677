using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Ellenia.Pawnshop.Gui.Model;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>The login panel of the main window (StartupViewModel).</summary>
    public partial class StartupView : UserControl
    {
        public StartupView()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is StartupViewModel model)
                    model.PropertyChanged += OnModelPropertyChanged;
            };
        }

        /// <summary>Passes the typed password to the view model, which a PasswordBox cannot bind.</summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is StartupViewModel model)
                model.Password = password.Password;
        }

        /// <summary>Clears the box when the view model clears the password after a login.</summary>
        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Password" && string.IsNullOrEmpty(((StartupViewModel)sender).Password) && password.Password.Length > 0)
                password.Clear();
        }
    }
}
