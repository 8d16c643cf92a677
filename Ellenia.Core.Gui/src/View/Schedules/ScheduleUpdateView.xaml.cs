using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.Schedules
{
    public partial class ScheduleUpdateView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public ScheduleUpdateView()
        {
            InitializeComponent();
        }
    }
}
