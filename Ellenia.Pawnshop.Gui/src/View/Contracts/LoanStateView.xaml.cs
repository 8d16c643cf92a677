/*
 * Window that loads its XAML layout and takes the application's main window as owner.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Contracts
{
    public partial class LoanStateView : Window
    {
        public LoanStateView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }
    }
}
