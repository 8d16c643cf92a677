using Ellenia.Core.Gui.SignaturePad;
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.Config
{
    public partial class CompanyUserUpdateView : Window
    {
        public CompanyUserUpdateView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gives code outside the view access to the signature host named in the XAML.
        /// </summary>
        public WacomSignatureHost SignatureHost => signatureHost;

        /// <summary>Passes the typed passwords to the view model, which a PasswordBox cannot bind.</summary>
        private void OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            // With any other DataContext the typed passwords are not passed on.
            if (DataContext is Model.Config.CompanyUserUpdateViewModel model)
            {
                model.Password1 = password1.Password;
                model.Password2 = password2.Password;
            }
        }
    }
}
