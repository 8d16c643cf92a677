using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for StatistictsPerDayView.xaml
    /// </summary>
    public partial class StatistictsPerDayView : UserControl
    {
        public StatistictsPerDayView()
        {
            // Loads the XAML markup; named elements are usable only after this returns.
            InitializeComponent();
        }
    }
}
