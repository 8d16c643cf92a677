using System.Windows.Controls;
using Ellenia.Core.Services.Animations;
using Ellenia.Pawnshop.Gui.ViewModel.EventView;
using Ellenia.Pawnshop.Services.Dao;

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
