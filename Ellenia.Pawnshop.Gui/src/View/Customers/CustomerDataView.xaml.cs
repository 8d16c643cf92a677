/*
 * WPF user control code-behind whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Customers
{
    public partial class CustomerDataView : UserControl
    {
        public CustomerDataView()
        {
            InitializeComponent();
        }
    }
}
