/*
 * Code-behind for a WPF user control whose only logic is loading its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    /// <summary>
    /// Interaction logic for StatistictsPerMonthView.xaml
    /// </summary>
    public partial class StatistictsPerMonthView: UserControl
    {
        public StatistictsPerMonthView()
        {
            // Builds the controls declared in the XAML.
            InitializeComponent();
        }
    }
}
