/*
 * Code-behind for a window that loads its markup, then attaches itself to the application's main
 * window.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for ContractListView.xaml
    /// </summary>
    public partial class ContractListView : Window
    {
        public ContractListView()
        {
            InitializeComponent();
            // An owned WPF window stays above its owner and closes when the owner closes.
            Owner = Application.Current.MainWindow;
        }
    }
}
