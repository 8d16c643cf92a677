/*
 * Loads the purchase details layout and routes a double-click on the events list and two Click
 * handlers on the things list to the ContractDetailsViewModel held in DataContext. Each handler
 * does nothing when DataContext holds another type or nothing suitable is selected.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.View
{
    public partial class PurchaseDetailsView : UserControl
    {
        public PurchaseDetailsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Acts on the view model's SelectedEvent rather than the row under the pointer, so a
        /// double-click with no selection does nothing.
        /// </summary>
        private void Events_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var model = DataContext as ContractDetailsViewModel;
            if (model?.SelectedEvent != null)
                model.OnShowEventDetails(model.SelectedEvent);
        }

        /// <summary>
        /// Reads the selection straight from the things list; a selected item that is not a Thing
        /// is ignored.
        /// </summary>
        private void ThingDetails_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is ContractDetailsViewModel model && things.SelectedItem is Thing thing)
                model.OnShowThingDetails(thing);
        }

        /// <summary>
        /// Same checks as ThingDetails_Click, but asks the view model to print a label for the
        /// thing.
        /// </summary>
        private void ThingLabel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (DataContext is ContractDetailsViewModel model && things.SelectedItem is Thing thing)
                model.OnPrintThingLabel(thing);
        }
    }
}
