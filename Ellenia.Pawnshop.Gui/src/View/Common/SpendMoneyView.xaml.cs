/*
 * Window code-behind that only loads the layout declared in its XAML.
 */
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Common
{
    public partial class SpendMoneyView : Window
    {
        public SpendMoneyView()
        {
            InitializeComponent();
        }
    }
}
