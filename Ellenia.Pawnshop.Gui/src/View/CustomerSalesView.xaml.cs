/*
 * WPF user control code-behind; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    public partial class CustomerSalesView : UserControl
    {
        public CustomerSalesView()
        {
            InitializeComponent();
        }
    }
}
