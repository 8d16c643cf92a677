/*
 * Keeps a list of drawers ordered by their Order value and tracks one current drawer. Choosing the
 * current drawer by name clears IsChecked on every other drawer.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;

namespace Ellenia.Core.Gui.Model.Base
{
    public class DrawerView : IDrawer
    {
        public string Name { get; set; }
        public bool IsChecked { get; set; }
        public int Order { get; set; }
    }

    public class DrawersViewModel : ViewModel
    {
        public DrawersViewModel(IEnumerable<IDrawer> items)
        {
            // OrderBy is stable, so drawers with equal Order keep their input order; the list is
            // built once here.
            Items = items.OrderBy(x => x.Order).ToList();
        }

        public IList<IDrawer> Items
        {
            get; 
            private set;
        }

        private IDrawer _currentItem;
        public IDrawer CurrentItem
        {
            get { return _currentItem; }
            set { SetProperty(ref _currentItem, value, () => CurrentItem); }
        }

        public void SetCurrentItem(string name)
        {
            // With no name match, CurrentItem becomes null and the loop below unchecks every
            // drawer.
            CurrentItem = Items.FirstOrDefault(x => x.Name == name);

            foreach(var item in Items)
            {
                if (item != CurrentItem && item.IsChecked)
                    item.IsChecked = false;
            }
        }
    }
}
