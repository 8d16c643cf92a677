/*
 * Sorts the list in one of two ways. Bound items are sorted through a CollectionViewSource whose
 * sorted view replaces ItemsSource. Directly added ListBoxItems are sorted by their display text
 * and then re-added, each matched back by text. Sort and RemoveSort finish with ResetFilter, so
 * the filter snapshot is rebuilt in the new order. This part also holds the filter lists and the
 * combo box link shared with the other files.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalleLio.Utilities;
using System.ComponentModel;
using RalleLio.WPF;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.Collections.Generic;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents a control that contains a list of selectable items.
    /// </summary>
    public partial class ListBox : System.Windows.Controls.ListBox
    {
        /// <summary>
        /// One view source is reused by every sort; its SortDescriptions are cleared before each
        /// new sort.
        /// </summary>
        private System.Windows.Data.CollectionViewSource viewSource = new System.Windows.Data.CollectionViewSource();
        /// <summary>
        /// Holds the current matches, a subset of listboxItems in the same order.
        /// </summary>
        internal System.Collections.ObjectModel.ObservableCollection<object> collection;
        /// <summary>
        /// Holds one container per item, in Items order, as the filter's full snapshot.
        /// </summary>
        internal System.Collections.ObjectModel.ObservableCollection<object> listboxItems;
        /// <summary>
        /// When set, new containers are created as ComboBoxItem.
        /// </summary>
        internal RalleLio.WPF.Controls.ComboBox associatedComboBox;

        #region Public methods

        public virtual void Sort(System.ComponentModel.SortDescription sortDescription)
        {
            // An empty list is left unsorted and the filter is not reset.
            if (this.Items.Count <= 0)
            {
                return;
            }
            string str = this.DisplayMemberPath;
            if (string.IsNullOrEmpty(str))
            {
                str = "";
            }

            viewSource.SortDescriptions.Clear();

            if ((this.ItemsSource != null))
            {
                // An ICollectionView source is unwrapped to its SourceCollection. After the first
                // sort ItemsSource is the view itself, so a later sort unwraps it again.
                if (this.ItemsSource is System.ComponentModel.ICollectionView)
                {
                    viewSource.Source = (this.ItemsSource as System.ComponentModel.ICollectionView).SourceCollection;
                }
                else
                {
                    viewSource.Source = this.ItemsSource as System.Collections.IEnumerable;
                }

                viewSource.SortDescriptions.Add(sortDescription);
                this.ItemsSource = viewSource.View;
            }
            else
            {
                List<string> nameCollection = new List<string>();
                List<ListBoxItem> nameItemCollection = new List<ListBoxItem>();
                // Every item is cast to ListBoxItem, so unbound items must all be ListBoxItems. An
                // item with neither text nor content gets no sort key and is not re-added.
                foreach (ListBoxItem itm in this.Items)
                {
                    nameItemCollection.Add(itm);
                    if (!string.IsNullOrEmpty(itm.Text))
                    {
                        nameCollection.Add(itm.Text);
                    }
                    else if (itm.Content != null)
                    {
                        nameCollection.Add(itm.Content.ToString());
                    }
                }
                viewSource.Source = nameCollection;
                viewSource.SortDescriptions.Add(sortDescription);
                // Items are cleared here and rebuilt in sorted order from the texts below.
                this.Items.Clear();

                // Items are matched back by text, and each matched item is taken out of the
                // candidates, so duplicate texts resolve to items in their original order.
                foreach (string text in viewSource.View)
                {
                    ListBoxItem listBoxItem = GetItemByText(text, nameItemCollection);
                    if (listBoxItem != null)
                    {
                        nameItemCollection.Remove(listBoxItem);
                        this.Items.Add(listBoxItem);
                    }
                }
            }
            ResetFilter();
        }

        /// <summary>
        /// The sort key is DisplayMemberPath, or an empty property name when none is set.
        /// </summary>
        public virtual void Sort(System.ComponentModel.ListSortDirection direction)
        {
            string str = this.DisplayMemberPath;
            if (string.IsNullOrEmpty(str))
            {
                str = "";
            }
            this.Sort(new System.ComponentModel.SortDescription(str, direction));
        }

        /// <summary>
        /// Returns the first item whose Text, or when Text is empty its Content.ToString(), equals
        /// the text exactly; the comparison is case-sensitive. Returns null when none matches.
        /// </summary>
        ListBoxItem GetItemByText(string text, List<ListBoxItem> collection)
        {
            foreach (ListBoxItem itm in collection)
            {
                if (!string.IsNullOrEmpty(itm.Text))
                {
                    if (itm.Text.Equals(text))
                    {
                        return itm;
                    }
                }
                else if (itm.Content != null && (!string.IsNullOrEmpty(itm.Content.ToString()) && itm.Content.ToString().Equals(text)))
                {
                    return itm;
                }
            }
            return null;
        }

        /// <summary>
        /// Remove sort
        /// </summary>
        public void RemoveSort()
        {
            // Only the view source's sort descriptions are cleared. Unbound items that were
            // reordered keep their sorted order.
            if (this.Items.Count > 0)
            {                
                if (this.viewSource.SortDescriptions != null)
                {
                    this.viewSource.SortDescriptions.Clear();
                }
                ResetFilter();
            }
        }

        #endregion
    }
}
