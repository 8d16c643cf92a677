using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.FiscalPrinter
{
    public partial class CurrentTimeView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public CurrentTimeView()
        {
            InitializeComponent();
        }
    }
}
