/*
 * WPF user control code-behind; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Store
{
    public partial class StoreStateView : UserControl
    {
        public StoreStateView()
        {
            InitializeComponent();
        }
    }
}
