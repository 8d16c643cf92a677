using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Core.Gui.Model.Base
{
    /// <summary>The checkable item view model.</summary>
    public class CheckableItemViewModel : ViewModel
    {
        /// <summary>Initializes a new instance of the <see cref="CheckableItemViewModel"/> class.</summary>
        /// <param name="items">The items.</param>
        /// <param name="ids">The ids.</param>
        public CheckableItemViewModel(IDictionary<string, string> items, string ids)
        {
            // Both the list and each code are wrapped in ';' so a code matches only as a whole
            // entry; "1" is not found in "10;11". Null ids leave every item unchecked, and an
            // empty item dictionary gives an empty list.
            Items = items.Select(x => new CheckableItem(this, x, ids != null && (";" + ids + ";").Contains(";" + x.Key + ";"))).ToList();
            // SelectedItems keeps the order of Items, not the order of the codes in ids; "B;A"
            // over items A, B shows "A, B".
            SelectedItems = Items.Where(x => x.IsChecked).ToList();
        }

        /// <summary>Sets the check.</summary>
        /// <param name="id">The id.</param>
        /// <param name="value">The value.</param>
        public void SetCheck(string id, bool value = true)
        {
            // An unknown id is ignored, and if the same id appears twice only the first item
            // changes.
            var chk = Items.FirstOrDefault(x => x.Id == id);

            if (chk != null)
            {
                chk.IsChecked = value;
            }
        }

        /// <summary>Gets or sets the items.</summary>
        public IList<CheckableItem> Items { get; set; }

        /// <summary>Gets or sets the selected items.</summary>
        public IList<CheckableItem> SelectedItems { get; set; }

        /// <summary>Gets the display.</summary>
        public string Display => string.Join(", ", SelectedItems.Select(x => x.Description));

        /// <summary>Gets the id display.</summary>
        public string IdDisplay => string.Join(", ", SelectedItems.Select(x => x.Id));

        /// <summary>The refresh.</summary>
        public void Refresh()
        {
            // The selection is rebuilt from every item after each change, so it always follows
            // Items order and holds no duplicates.
            SelectedItems = Items.Where(x => x.IsChecked).ToList();
            OnPropertyChanged(() => Display);
            OnPropertyChanged(() => IdDisplay);
        }

        /// <summary>The checkable item.</summary>
        public class CheckableItem : ViewModel
        {
            #region Attributes
            private readonly CheckableItemViewModel _parent;

            /// <summary>The _data.</summary>
            private readonly KeyValuePair<string, string> _data;

            /// <summary>The _is checked.</summary>
            internal bool _isChecked;
            #endregion


            /// <summary>Initializes a new instance of the <see cref="CheckableItem"/> class.</summary>
            /// <param name="parent">The parent.</param>
            /// <param name="data">Initial value of the data</param>
            /// <param name="isChecked">Initial value of is checked</param>
            public CheckableItem(CheckableItemViewModel parent, KeyValuePair<string, string> data, bool isChecked)
            {
                _parent = parent;
                _data = data;
                _isChecked = isChecked;
            }

            /// <summary>Gets or sets a value indicating whether is checked.</summary>
            public bool IsChecked
            {
                get => _isChecked;
                set
                {
                    // The parent is refreshed even when the value does not change, so a repeated
                    // tick still raises Display and IdDisplay.
                    SetProperty(ref _isChecked, value, () => IsChecked);
                    _parent.Refresh();
                }
            }

            /// <summary>Gets the id.</summary>
            public string Id => _data.Key;

            /// <summary>Gets the description.</summary>
            public string Description => _data.Value;


            /// <summary>Returns a string that represents the current object.</summary>
            /// <returns>A string that represents the current object.</returns>
            public override string ToString()
            {
                // An item renders as the whole selection, not as its own description.
                return _parent?.Display;
            }
        }
    }
}
