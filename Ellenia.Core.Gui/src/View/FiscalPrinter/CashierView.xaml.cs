using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.FiscalPrinter
{
    public partial class CashierView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public CashierView()
        {
            InitializeComponent();
        }
    }
}
