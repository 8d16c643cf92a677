/*
 * WPF user control code-behind whose constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Store
{
    public partial class StoreAlienationsView : UserControl
    {
        public StoreAlienationsView()
        {
            InitializeComponent();
        }
    }
}
