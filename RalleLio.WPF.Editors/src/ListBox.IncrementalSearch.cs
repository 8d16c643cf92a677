/*
 * Declares the ShowOnlyFilteredItems and IsFilteringEnabled properties and reacts to SearchText
 * changes. Each SearchText change runs UpdateFiltering, which does nothing while
 * IsFilteringEnabled is false. Otherwise it builds the item snapshot if needed, recomputes the
 * matches and selects the first one. It then collapses the non-matches when ShowOnlyFilteredItems
 * is on. ShowOnlyFilteredItems cannot be turned on while the items panel is virtualizing.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalleLio.Utilities;
using System.ComponentModel;
using RalleLio.WPF;


namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents a control that contains a list of selectable items.
    /// </summary>
    public partial class ListBox : System.Windows.Controls.ListBox
    {
        #region Dependency properties

        /// <summary>
        /// Identifies the ShowOnlyFilteredItems dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowOnlyFilteredItemsProperty =
                     DependencyProperty.Register("ShowOnlyFilteredItems", typeof(bool), typeof(ListBox),
                                                 new PropertyMetadata(false, OnShowOnlyFilteredItemsPropertyChanged));


        /// <summary>
        /// Identifies the IsFilteringEnabled dependency property.
        /// </summary>
        public static readonly DependencyProperty IsFilteringEnabledProperty =
                     DependencyProperty.Register("IsFilteringEnabled", typeof(bool), typeof(ListBox),
                                                 new PropertyMetadata(true));

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the IsFilteringEnabled.
        /// </summary>
        public bool IsFilteringEnabled
        {
            get
            {
                return (bool)GetValue(IsFilteringEnabledProperty);
            }
            set
            {
                SetValue(IsFilteringEnabledProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the ShowOnlyFilteredItems.
        /// </summary>
        public bool ShowOnlyFilteredItems
        {
            get
            {
                return (bool)GetValue(ShowOnlyFilteredItemsProperty);
            }
            set
            {
                SetValue(ShowOnlyFilteredItemsProperty, value);
            }
        }

        #endregion

        #region Property changed handlers

        /// <summary>
        /// Changes made in the designer are ignored.
        /// </summary>
        private static void OnShowOnlyFilteredItemsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListBox box = d as ListBox;
            if ((box != null) && !DesignerProperties.GetIsInDesignMode(box))
            {
                bool newVal = (bool)e.NewValue;

                if (box.IsVirtualized)
                {
                    if (newVal)
                    {
                        // Resets the property to false before throwing. That nested change runs
                        // this callback with false, so all items are made visible again before the
                        // exception leaves.
                        box.ShowOnlyFilteredItems = false;
                        throw new Exception("This property could not be set when you use a VirtualizedStackPanel!");
                    }
                }
                if (newVal)
                {
                    // Turning the property on applies the current match list; turning it off shows
                    // every realized container.
                    box.DoShowOnlyFilteredItems(box);
                }
                else
                {
                    box.DoShowAllItems(box);
                }
            }
        }

        private static void OnSearchTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListBox box = d as ListBox;
            if (box != null)
            {
                string strVal = (string)e.NewValue;                
                // Every SearchText change, including a change to an empty string, reruns
                // filtering.
                box.UpdateFiltering(strVal, box);
            }
        }

        private void UpdateFiltering(string newValue, ListBox box)
        {            
            // With filtering disabled, SearchText changes have no effect on the list.
            if (box.IsFilteringEnabled)
            {
                box.PrepareIncrementalSearch();
                box.UpdateFilteredItems(newValue);
                // Selection only changes when there is at least one match and the first match is
                // non-null.
                if ((box.collection.Count > 0) && (box.collection[0] != null))
                {
                    // Containers that FillCollection created itself are unknown to the generator
                    // and give -1. Their position in listboxItems is used instead, which equals
                    // their Items index because that list has one entry per item.
                    int index = box.ItemContainerGenerator.IndexFromContainer(box.collection[0] as ListBoxItem);
                    if (index == -1)
                    {
                        index = box.listboxItems.IndexOf(box.collection[0]);
                    }

                    ListBoxItem itm = null;
                    // SynchronizeForegrounds is called on the old selected container before
                    // SelectedIndex changes, and on the new one afterwards.
                    if (this.SelectedIndex >= 0 && this.SelectedIndex < this.Items.Count)
                    {
                        itm = box.ItemContainerGenerator.ContainerFromIndex(this.SelectedIndex) as ListBoxItem;
                        if (itm != null)
                        {
                            itm.SynchronizeForegrounds();
                        }
                    }

                    box.SelectedIndex = index;

                    if (this.SelectedIndex >= 0 && this.SelectedIndex < this.Items.Count)
                    {
                        itm = box.ItemContainerGenerator.ContainerFromIndex(this.SelectedIndex) as ListBoxItem;
                        if (itm != null)
                        {
                            itm.SynchronizeForegrounds();
                        }
                    }
                }
                // The match list has just been rebuilt, so visibility is reapplied from it.
                if (box.ShowOnlyFilteredItems)
                {
                    box.DoShowOnlyFilteredItems(box);
                }
            }

        }

        #endregion     
    }
}
