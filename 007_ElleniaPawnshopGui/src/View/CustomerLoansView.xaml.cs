using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for CustomerLoansView.xaml
    /// </summary>
    public partial class CustomerLoansView : UserControl
    {
        public CustomerLoansView()
        {
            // Builds the XAML tree, so the contractNo field stays null until this has run.
            InitializeComponent();
        }
    }
}
