/*
 * Selection dialog listing id-to-name pairs; Show returns the chosen key, with "Wybierz" as the
 * save text.
 */
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View;

namespace Ellenia.Core.Gui.Model
{
    public class DocumentsListViewModel : DialogModel
    {
        private int _selectedIndex;
        private KeyValuePair<int, string> _selectedItem;

        public DocumentsListViewModel()
            : base(new DocumentsListView())
        {
            SaveText = "Wybierz";
        }

        public int Show(IDictionary<int, string> items)
        {
            Items = items;
            // Returns 0 on cancel. It also returns 0 when confirmed with no selection, because the
            // default pair's key is 0. For example, confirming {5: "A"} with "A" selected returns
            // 5.
            return Show() ? SelectedItem.Key : 0;
        }

        public IDictionary<int, string> Items { get; set; }
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { SetProperty(ref _selectedIndex, value, () => SelectedIndex); }
        }

        public KeyValuePair<int, string> SelectedItem
        {
            get { return _selectedItem; }
            set { SetProperty(ref _selectedItem, value, () => SelectedItem); }
        }
    }
}
