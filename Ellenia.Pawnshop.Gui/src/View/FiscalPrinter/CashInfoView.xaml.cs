/*
 * Code-behind for a WPF window that loads its XAML layout and makes the application's main window
 * its owner.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.FiscalPrinter
{
    /// <summary>
    /// Interaction logic for CashInfoView.xaml
    /// </summary>
    public partial class CashInfoView : Window
    {
        #region Constructor
        public CashInfoView()
        {
            InitializeComponent();
            // An owned window stays above its owner and closes along with it.
            this.Owner = Application.Current.MainWindow;
        }
        #endregion

    }
}
