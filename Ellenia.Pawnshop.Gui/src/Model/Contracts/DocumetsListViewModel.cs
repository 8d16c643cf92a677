/*
 * Selection dialog over a map of integer keys to display strings. The caller passes the map to
 * Show(items), the view binds to Items, SelectedIndex and SelectedItem, and the confirm button is
 * labelled through SaveText.
 */
using System.Collections.Generic;
using System.Windows;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Common;
using Ellenia.Pawnshop.Gui.View;
using System.Linq.Expressions;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public class DocumetsListViewModel : DialogModel
    {
        public DocumetsListViewModel()
            : base(new DocumetsListView())
        {
            this.SaveText = "Wybierz";
        }

        /// <summary>
        /// Returns the key of SelectedItem when the base Show reports confirmation, and 0
        /// otherwise. With nothing selected, SelectedItem is the default pair with key 0, so a
        /// cancel and a real key of 0 give the same result.
        /// </summary>
        public int Show(IDictionary<int, string> items)
        {
            Items = items;
            if (Show())
                return SelectedItem.Key;

            return 0;
        }

        public IDictionary<int, string> Items { get; set; }

        int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { SetProperty(ref _selectedIndex, value, () => SelectedIndex); }
        }

        KeyValuePair<int, string> _selectedItem;
        public KeyValuePair<int, string> SelectedItem
        {
            get { return _selectedItem; }
            set { SetProperty(ref _selectedItem, value, () => SelectedItem); }
        }
    }
}
