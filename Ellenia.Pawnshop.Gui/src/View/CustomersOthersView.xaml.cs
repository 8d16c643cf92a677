using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for CustomersOthersView.xaml
    /// </summary>
    public partial class CustomersOthersView : UserControl
    {
        public CustomersOthersView()
        {
            // Loads the XAML markup; named elements exist only after this call.
            InitializeComponent();
        }
    }
}
