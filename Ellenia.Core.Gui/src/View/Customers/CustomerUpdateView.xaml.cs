using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Core.Gui.View.Customers
{
    public partial class CustomerUpdateView : Window
    {
        /// <summary>
        /// Only loads the XAML; the window has no code-behind logic.
        /// </summary>
        public CustomerUpdateView()
        {
            InitializeComponent();
        }
    }
}
