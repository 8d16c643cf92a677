/*
 * WPF user control code-behind; its constructor only loads the XAML-defined layout.
 */
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    public partial class CustomerLoansView : UserControl
    {
        public CustomerLoansView()
        {
            InitializeComponent();
        }
    }
}
