using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for StatistictsView.xaml
    /// </summary>
    public partial class StatistictsView : UserControl
    {
        /// <summary>
        /// Only the XAML is loaded; this view adds no behaviour.
        /// </summary>
        public StatistictsView()
        {
            InitializeComponent();
        }
    }
}
