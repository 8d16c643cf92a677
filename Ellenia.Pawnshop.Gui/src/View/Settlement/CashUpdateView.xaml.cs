/*
 * WPF window code-behind; the constructor only loads its XAML layout, with no owner.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Settlement
{
    public partial class CashUpdateView : Window
    {
        public CashUpdateView()
        {
            InitializeComponent();
        }
    }
}
