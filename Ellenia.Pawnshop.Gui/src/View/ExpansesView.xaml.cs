using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for ExpansesView.xaml
    /// </summary>
    public partial class ExpansesView : UserControl
    {
        public ExpansesView()
        {
            // Builds the XAML tree, so the period field stays null until this has run.
            InitializeComponent();
        }
    }
}
