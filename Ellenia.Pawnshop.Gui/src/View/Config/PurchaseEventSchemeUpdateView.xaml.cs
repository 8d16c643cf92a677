/*
 * WPF window code-behind; the constructor only loads the XAML layout and sets no owner window.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Config
{
    public partial class PurchaseEventSchemeUpdateView : Window
    {
        public PurchaseEventSchemeUpdateView()
        {
            InitializeComponent();
        }
    }
}
