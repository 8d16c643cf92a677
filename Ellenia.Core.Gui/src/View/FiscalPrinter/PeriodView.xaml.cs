using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.FiscalPrinter
{
    public partial class PeriodView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public PeriodView()
        {
            InitializeComponent();
        }
    }
}
