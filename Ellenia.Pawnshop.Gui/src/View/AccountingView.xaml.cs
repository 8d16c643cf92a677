using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for AccountingView.xaml
    /// </summary>
    public partial class AccountingView : UserControl
    {
        public AccountingView()
        {
            // Builds the XAML tree, so the period field stays null until this has run.
            InitializeComponent();
        }
    }
}
