/*
 * WPF user control code-behind whose constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View
{
    public partial class SchemesView : UserControl
    {
        public SchemesView()
        {
            InitializeComponent();
        }
    }
}
