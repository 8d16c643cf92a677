using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for SalesByCategoryView.xaml
    /// </summary>
    public partial class SalesByCategoryView : UserControl
    {
        /// <summary>
        /// Nothing is computed here; the screen is defined entirely by its XAML.
        /// </summary>
        public SalesByCategoryView()
        {
            InitializeComponent();
        }
    }
}
