/*
 * Models a multi-select list of id and description triples, whose checked state starts from a
 * semicolon-separated id string. Each item holds its parent. Every IsChecked set makes the parent
 * rebuild SelectedItems, re-announce Display and raise SelectedItemsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Core.Gui.Model.Base
{
    public class MultiCheckViewModel : ViewModel
    {
        public MultiCheckViewModel(IList<Tuple<int, string, string>> items, string ids)
        {
            Items = (from x in items
                     select new MultiCheckItem(this, x, ids != null && (";" + ids + ";").Contains(string.Format(";{0};", x.Item1)))).ToList();

            SelectedItems = Items.Where(x => x.IsChecked).ToList();
        }

        public event EventHandler SelectedItemsChanged;

        public IList<MultiCheckItem> Items { get; set; }
        public IList<MultiCheckItem> SelectedItems { get; set; }

        public int Count
        {
            // Counts all items, not only the checked ones.
            get { return Items.Count; }
        }

        public string Display
        {
            // Falls back to the full description when the short one is null: selected
            // (1,"Alpha","A") and (2,"Beta",null) give "A, Beta".
            get { return string.Join(", ", from x in SelectedItems select x.ShortDescription ?? x.Description); }
        }

        public void Refresh()
        {
            SelectedItems = Items.Where(x => x.IsChecked).ToList(); ;

            OnPropertyChanged(() => Display);
            if (SelectedItemsChanged != null)
                SelectedItemsChanged(this, new EventArgs());
        }

        public class MultiCheckItem : ViewModel
        {
            private readonly MultiCheckViewModel _parent;

            public MultiCheckItem(MultiCheckViewModel parent, Tuple<int, string, string> item, bool isChecked)
            {
                _parent = parent;

                Item = item;
                // Sets the field directly, so no parent Refresh runs while the parent is still
                // building Items, which is null until the query finishes.
                _isChecked = isChecked;
            }

            private bool _isChecked;
            public bool IsChecked
            {
                get { return _isChecked; }
                set
                {
                    SetProperty(ref _isChecked, value, () => IsChecked);
                    _parent.Refresh();
                }
            }

            /// <summary>
            /// Item1 is the id, Item2 the description, Item3 the short description.
            /// </summary>
            public Tuple<int, string, string> Item { get; }

            public int Id
            {
                get { return Item.Item1; }
            }

            public string Description
            {
                get { return Item.Item2; }
            }

            public string ShortDescription
            {
                get { return Item.Item3; }
            }

            public override string ToString()
            {
                return null;
            }            
        }
    }
}
