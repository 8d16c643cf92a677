/*
 * Code-behind for the cost recalculation window only loads its layout and makes the application's
 * main window its owner.
 */
namespace Ellenia.Pawnshop.Gui.View.Contracts
{
    /// <summary>
    /// Interaction logic for RecalculateCostsView.xaml
    /// </summary>
    public partial class RecalculateCostsView
    {
        public RecalculateCostsView()
        {
            InitializeComponent();
            this.Owner = System.Windows.Application.Current.MainWindow;
        }
    }
}
