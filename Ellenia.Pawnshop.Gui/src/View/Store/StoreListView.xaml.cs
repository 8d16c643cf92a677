/*
 * Window owned by the main window with two grids, storeGrid and metalsGrid; GetSelectedItems turns
 * the chosen grid's selected rows into a list of ids.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Store
{
    public partial class StoreListView : Window
    {
        public StoreListView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        /// <summary>The ids of the rows selected on the page (0 things, 1 precious metals).</summary>
        public IList<int> GetSelectedItems(int page)
        {
            // Any page other than 1 reads storeGrid, so 0 and also, say, 2 both give the things
            // grid.
            var grid = page == 1 ? metalsGrid : storeGrid;
            // Each row is read as a StoreView, otherwise as a PreciousMetalsView, and reduced to
            // its Id; no selection gives an empty list.
            return grid.SelectedItems.OfType<object>()
                .Select(x => x is Services.Model.StoreView ? ((Services.Model.StoreView)x).Id : ((Services.Model.PreciousMetalsView)x).Id)
                .ToList();
        }
    }
}
