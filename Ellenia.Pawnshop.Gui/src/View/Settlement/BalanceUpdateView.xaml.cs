/*
 * WPF window code-behind; the constructor only loads the XAML layout, leaving Owner unset.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Settlement
{
    public partial class BalanceUpdateView : Window
    {
        public BalanceUpdateView()
        {
            InitializeComponent();
        }
    }
}
