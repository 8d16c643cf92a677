using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for CustomerSummaryView.xaml
    /// </summary>
    public partial class CustomerSummaryView : UserControl
    {
        public CustomerSummaryView()
        {
            // Builds the visual tree from XAML; named elements are null before this.
            InitializeComponent();
        }
    }
}
