/*
 * Implements incremental-search filtering over item containers using two parallel lists.
 * FillCollection fills listboxItems with one container per item, in Items order, and fills
 * collection with the same instances. UpdateFilteredItems then edits collection in place so it
 * holds, in that order, only the containers the Filter predicate accepts for the search text.
 * DoShowOnlyFilteredItems collapses every container not in collection. Filter is replaced whenever
 * FilterMode changes. ResetFilter drops both lists so the next filtering pass rebuilds them from
 * the current items.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using RalleLio.Utilities;
using RalleLio.WPF;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents a control that contains a list of selectable items.
    /// </summary>
    public partial class ListBox : System.Windows.Controls.ListBox
    {
        #region Private methods

        /// <summary>
        /// Does nothing unless ShowOnlyFilteredItems is on and a match list exists.
        /// </summary>
        private void DoShowOnlyFilteredItems(System.Windows.Controls.ItemsControl control)
        {
            if (!ShowOnlyFilteredItems)
            {
                return;
            }

            if (collection == null)
            {
                return;
            }

            // Loops over control.Items.Count but reads listboxItems. This relies on listboxItems
            // holding one entry per item, which FillCollection provides.
            for (int index = 0; index < control.Items.Count; index++)
            {
                ListBoxItem container = this.listboxItems[index] as ListBoxItem;
                if (container == null)
                {
                    continue;
                }
                // Containment is checked by reference; this works because collection and
                // listboxItems hold the same container instances.
                if (!this.collection.Contains((object)container))
                {
                    container.Visibility = Visibility.Collapsed;
                }
                else
                {
                    container.Visibility = Visibility.Visible;
                }
            }
            // Collapsed items take no space, so the panel is re-measured and re-arranged at once.
            // This is skipped in the designer.
            ListPanel panel = this.GetListPanel();
            if ((panel != null) && DesignerProperties.GetIsInDesignMode(panel))
            {
                return;
            }
            if (panel != null)
            {
                panel.InvalidateMeasure();
                panel.InvalidateArrange();
                panel.UpdateLayout();
            }
        }

        /// <summary>
        /// Clearing both lists makes PrepareIncrementalSearch rebuild them. UpdateFiltering does
        /// this immediately with the current SearchText, provided IsFilteringEnabled is true.
        /// </summary>
        public void ResetFilter()
        {
            listboxItems = null;
            collection = null;
            this.UpdateFiltering(this.SearchText, this);
        }

        /// <summary>
        /// Only realized containers are made visible; items without a generated container are
        /// skipped.
        /// </summary>
        private void DoShowAllItems(System.Windows.Controls.ItemsControl control)
        {
            for (int index = 0; index < control.Items.Count; index++)
            {
                ListBoxItem container = this.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
                if (container != null)
                {
                    container.Visibility = Visibility.Visible;
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets the SearchText.
        /// </summary>				
        [Category("Behavior")]
        public string SearchText
        {
            get
            {
                return (string)GetValue(SearchTextProperty);
            }
            set
            {
                SetValue(SearchTextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the auto complete filter.
        /// </summary>
        [Description("Gets or sets the auto complete filter.")]
        [Category("Behavior")]
        public EditFilterPredicate<string> Filter
        {
            get
            {
                return GetValue(FilterProperty) as EditFilterPredicate<string>;
            }
            set
            {
                SetValue(FilterProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the filter mode.
        /// </summary>        
        [Category("Behavior")]
        public EditFilterMode FilterMode
        {
            get
            {
                return (EditFilterMode)GetValue(FilterModeProperty);
            }
            set
            {
                SetValue(FilterModeProperty, value);
            }
        }

        /// <summary>
        /// Each supported mode swaps in the matching predicate; any other value
        /// is reverted to the old mode.
        /// </summary>
        private static void OnFilterModePropertyChanged(DependencyObject d,
                                                        DependencyPropertyChangedEventArgs e)
        {
            ListBox box = d as ListBox;
            // The eight listed modes map to a predicate from AutoCompleteSearch. Any other value
            // is written back to the old one, which runs this callback again with the old mode.
            switch ((EditFilterMode)e.NewValue)
            {
                case EditFilterMode.Contains:
                case EditFilterMode.ContainsCaseSensitive:
                case EditFilterMode.EndsWith:
                case EditFilterMode.EndsWithCaseSensitive:
                case EditFilterMode.StartsWith:
                case EditFilterMode.StartsWithCaseSensitive:
                case EditFilterMode.Equals:
                case EditFilterMode.EqualsCaseSensitive:
                    {
                        EditFilterMode _e = (EditFilterMode)e.NewValue;
                        box.Filter = AutoCompleteSearch.GetFilter(_e);
                    }
                    break;
                default:
                    {
                        box.SetValue(e.Property, e.OldValue);
                    }
                    break;
            }
        }

        /// <summary>
        /// Creates collection if it is missing, otherwise empties it. listboxItems is left
        /// untouched.
        /// </summary>
        private void ClearCollection()
        {
            if (collection == null)
            {                
                    collection = new System.Collections.ObjectModel.ObservableCollection<object>();             
                return;
            }            
                collection.Clear();            
        }

        /// <summary>
        /// Prepares incremental search
        /// </summary>
        public void PrepareIncrementalSearch()
        {
            // The snapshot is built only once. Later calls reuse it until ResetFilter or
            // PrepareContainerForItemOverride sets listboxItems to null.
            if (listboxItems == null)
            {
                this.FillCollection(this);
            }
        }

        private void FillCollection(System.Windows.Controls.ItemsControl control)
        {
            // Both lists are created together here. If listboxItems already exists, new entries
            // are appended to the existing lists.
            if (listboxItems == null)
            {
                collection = new System.Collections.ObjectModel.ObservableCollection<object>();
                listboxItems = new System.Collections.ObjectModel.ObservableCollection<object>();
            }
            for (int index = 0; index < control.Items.Count; index++)
            {
                // Finds a container in this order: the generated container, then the item itself
                // if it is a ListBoxItem, then a new ListBoxItem wrapping the item. A DataTemplate
                // item becomes the new container's ContentTemplate. A null item adds a null entry.
                ListBoxItem container = this.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
                if (container == null)
                {
                    container = this.Items[index] as ListBoxItem;
                }
                if (container == null)
                {
                    if (this.Items[index] != null)
                    {
                        container = new ListBoxItem();
                        if (this.Items[index] is System.Windows.DataTemplate)
                        {
                            container.ContentTemplate = this.Items[index] as System.Windows.DataTemplate;
                        }
                        else
                        {
                            container.Content = this.Items[index];
                        }
                    }
                }
                // The same instance goes into both lists, so right after filling, every item
                // counts as a match.
                collection.Add(container);
                listboxItems.Add(container);
            }
        }

        /// <summary>
        /// Walks listboxItems in order while position marks the next slot in collection and count
        /// its length. For example, with collection [C] and a filter that matches B and C: A fails
        /// and is left alone; B matches but C sits at slot 0, so C is replaced by B; C then matches
        /// at the end and is appended. The result is [B, C].
        /// </summary>
        private void UpdateFilteredItems(string text)
        {
            string _text = text == null ? string.Empty : text;
            bool hasFilter = this.Filter != null;
            int position = 0;
            int count = collection.Count;
            foreach (ListBoxItem item in listboxItems)
            {
                // A null entry ends the whole pass, so later items are not processed.
                if (item == null)
                {
                    return;
                }
                // Picks the text to match in this order: Text, then Content.ToString() when
                // neither path is set, then SearchMemberPath evaluated on Content, then
                // DisplayMemberPath evaluated on DataContext, then Content.ToString().
                string str = item.Text;
                if (string.IsNullOrEmpty(str))
                {
                    if (item.Content != null)
                    {
                        if (string.IsNullOrEmpty(this.DisplayMemberPath) && string.IsNullOrEmpty(this.SearchMemberPath))
                        {
                            str = item.Content.ToString();
                        }
                        else if (!string.IsNullOrEmpty(this.SearchMemberPath))
                        {
                            // A temporary ListBoxItem serves as a binding target so the path can
                            // be evaluated against the content. Its value is read straight after
                            // SetBinding.
                            ListBoxItem itemCont2 = new ListBoxItem();
                            itemCont2.DataContext = item.Content;
                            BindingOperations.SetBinding(itemCont2, ContentControl.ContentProperty, new Binding(this.SearchMemberPath));

                            object searchMemberVal = itemCont2.GetValue(ContentControl.ContentProperty);
                            if (searchMemberVal != null)
                            {
                                str = searchMemberVal.ToString();
                            }
                        }
                        else if (item.DataContext != null)
                        {
                            ListBoxItem itemCont = new ListBoxItem();
                            itemCont.DataContext = item.DataContext;
                            BindingOperations.SetBinding(itemCont, ContentControl.ContentProperty, new Binding(this.DisplayMemberPath));

                            object searchVal = itemCont.GetValue(ContentControl.ContentProperty);
                            if (searchVal != null)
                            {
                                str = searchVal.ToString();
                            }
                        }
                        else
                        {
                            str = item.Content.ToString();
                        }
                    }
                }
                // With no Filter nothing matches, so the pass empties collection.
                bool isMatch = hasFilter ? this.Filter(_text, str) : false;
                if ((count > position) && (isMatch && (collection[position] == item)))
                {
                    position++;
                }
                else if (isMatch)
                {
                    if ((count > position) && (collection[position] != item))
                    {
                        // Another item sits in this slot, so it is replaced by the matching item.
                        // Count stays the same.
                        collection.RemoveAt(position);
                        collection.Insert(position, item);
                        position++;
                    }
                    else
                    {
                        // When the match belongs past the current end it is appended, otherwise
                        // inserted. count grows to track the new length.
                        if (position == count)
                        {
                            collection.Add(item);
                        }
                        else
                        {
                            collection.Insert(position, item);
                        }
                        position++;
                        count++;
                    }
                }
                else if ((count > position) && (collection[position] == item))
                {
                    // position is not advanced because the next element shifts into this slot.
                    collection.RemoveAt(position);
                    count--;
                }
            }
        }

        /// <summary>
        /// Returns the first item whose ToString() passes the predicate, and null for a null or
        /// empty collection.
        /// </summary>
        private object IsMatch(string searchText, System.Collections.ObjectModel.ObservableCollection<object> collection, EditFilterPredicate<string> predicate)
        {
            if ((collection != null) && (collection.Count > 0))
            {
                foreach (object item in collection)
                {
                    if (predicate(searchText, item.ToString()))
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Occurs when the items collection is updated.
        /// </summary>
        [Description("Occurs when the items collection is updated.")]
        [Category("Action")]
        public event EventHandler CollectionUpdated;

        /// <summary>
        /// Raises the CollectionUpdated event.
        /// </summary>
        protected virtual void OnCollectionUpdated()
        {
            // Raised with EventArgs.Empty; with no subscribers nothing happens.
            if (this.CollectionUpdated != null)
            {
                this.CollectionUpdated(this, EventArgs.Empty);
            }
        }
    }
}
