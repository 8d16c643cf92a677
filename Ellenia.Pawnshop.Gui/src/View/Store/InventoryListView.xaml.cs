/*
 * WPF window code-behind whose constructor loads the markup layout before anything else.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Store
{
    public partial class InventoryListView : Window
    {
        public InventoryListView()
        {
            InitializeComponent();
            // Owned windows stay above their owner and minimize and close along with it.
            Owner = Application.Current.MainWindow;
        }
    }
}
