/*
 * Window owned by the main window that copies the category picked in its category tree onto the
 * ThingDetailsModel's item, unless the model is read-only.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Ellenia.Pawnshop.Gui.View.Store
{
    public partial class ThingDetailsView : Window
    {
        public ThingDetailsView()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        private void Categories_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The category picked in the tree becomes the thing's.
            var category = e.NewValue as Model.Common.ThingCategoryViewModel;
            var model = DataContext as Model.Store.ThingDetailsModel;
            // A cleared tree selection gives a null NewValue and keeps the current category; so
            // does a DataContext that is not a ThingDetailsModel.
            if (category != null && model != null && !model.Readonly)
                model.Item.CategoryItem = category;
        }
    }
}
