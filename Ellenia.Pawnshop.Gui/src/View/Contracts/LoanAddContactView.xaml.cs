/*
 * WPF window code-behind that loads its XAML layout and makes the application's main window its
 * owner.
 */
using System.Windows;
using Pawnshop.Services.Model.Model;
using Ellenia.Pawnshop.Gui.Commands;
using Pawnshop.Services.Securities;
using Pawnshop.Services.Model.Lib;

namespace Ellenia.Pawnshop.Gui.View.Contracts
{
    public partial class LoanAddContactView : Window
    {
        public LoanAddContactView()
        {
            InitializeComponent();
            // An owned window stays in front of its owner and is minimized and closed along with
            // it.
            Owner = Application.Current.MainWindow;
        }
    }
}
