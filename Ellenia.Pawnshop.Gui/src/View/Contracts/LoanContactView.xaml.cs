/*
 * Window that loads its XAML layout and takes the application's main window as owner.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Contracts
{
    public partial class LoanContactView : Window
    {
        public LoanContactView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
