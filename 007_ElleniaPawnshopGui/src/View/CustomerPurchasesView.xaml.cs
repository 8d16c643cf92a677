using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for CustomerPurchasesView.xaml
    /// </summary>
    public partial class CustomerPurchasesView : UserControl
    {
        public CustomerPurchasesView()
        {
            // Builds the XAML tree, so the contractNo field stays null before this call returns.
            InitializeComponent();
        }
    }
}
