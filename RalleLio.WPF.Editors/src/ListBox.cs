/*
 * Core of the ListBox. It registers the scroll and filter properties, creates item containers and
 * captures the items panel when the first container is prepared. It also raises item and
 * collection events and handles keyboard navigation. Keys use the base handling unless some
 * realized container is hidden by filtering; then DoKeyDown moves the selection among visible
 * items, with scroll animation switched off for the move. Selection changes call
 * SynchronizeForegrounds on the affected containers. With an animated viewer they also scroll a
 * single selected item into view.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using RalleLio.Utilities;
using System.ComponentModel;
using System.Windows.Input;
using RalleLio.WPF;
using System.Windows.Media;
using System.Windows.Data;
using System.Collections.Specialized;


namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents a control that contains a list of selectable items.
    /// </summary>
    [Description("Represents a control that contains a list of selectable items.")]
    public partial class ListBox : System.Windows.Controls.ListBox
    {
        /// <summary>
        /// Captured from the parent of the first prepared container; layout properties are
        /// forwarded to it.
        /// </summary>
        private ListPanel listPanel;
        /// <summary>
        /// Non-null when the items host is a VirtualizingStackPanel; IsVirtualized reads this
        /// field.
        /// </summary>
        private VirtualizingStackPanel virtualPanel;

        #region Dependency properties

        /// <summary>
        /// Defaults to 500 milliseconds.
        /// </summary>
        public static readonly DependencyProperty ScrollAnimationTimeProperty =
                     DependencyProperty.Register("ScrollAnimationTime", typeof(TimeSpan), typeof(ListBox),
                                                 new PropertyMetadata(new TimeSpan(0, 0, 0, 0, 500), OnIsScrollAnimationTimeChanged));

        /// <summary>
        /// Defaults to DEFAULT; DoKeyDown changes it temporarily.
        /// </summary>
        public static readonly DependencyProperty ScrollAnimationModeProperty =
             DependencyProperty.Register("ScrollAnimationMode", typeof(ScrollAnimationModes), typeof(ListBox),
                                         new PropertyMetadata(ScrollAnimationModes.DEFAULT, OnIsScrollAnimationModeChanged));

        public static readonly DependencyProperty SearchTextProperty =
                     DependencyProperty.Register("SearchText", typeof(string), typeof(ListBox),
                                                 new PropertyMetadata(string.Empty, OnSearchTextPropertyChanged));

        /// <summary>
        /// The default filter is the Contains predicate, matching the FilterMode default. One
        /// instance serves as the default for every ListBox.
        /// </summary>
        public static readonly DependencyProperty FilterProperty =
                    DependencyProperty.Register("Filter", typeof(EditFilterPredicate<string>), typeof(ListBox),
                                                new PropertyMetadata(AutoCompleteSearch.GetFilter(EditFilterMode.Contains)));

        /// <summary>
        /// Changing the mode replaces Filter in OnFilterModePropertyChanged.
        /// </summary>
        public static readonly DependencyProperty FilterModeProperty =
                    DependencyProperty.Register("FilterMode", typeof(EditFilterMode), typeof(ListBox),
                                                new PropertyMetadata(EditFilterMode.Contains, OnFilterModePropertyChanged));

        #endregion

        /// <summary>
        /// If this property is false the control doesn't scrolls its items into view
        /// when the selection is changed.
        /// </summary>
        [Browsable(false)]
        public bool CanScrollIntoView
        {
            get { return this.canScrollIntoView; }
            set { this.canScrollIntoView = value; }
        }

        /// <summary>
        /// Defaults to true, so selection changes scroll by default.
        /// </summary>
        private bool canScrollIntoView = true;

        /// <summary>
        /// This property indicates whether keyboard navigation is enabled or not.
        /// </summary>
        public bool EnableKeyboardNavigation { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ListBox" /> class.
        /// </summary>
        public ListBox()
        {
            // Points theme style lookup at this type rather than the base ListBox.
            this.DefaultStyleKey = typeof(ListBox);
            this.EnableKeyboardNavigation = true;
        }

        /// <summary>
        /// Gets the ListPanel of the control where items appear.
        /// </summary>
        /// <returns>Gets the ListPanel</returns>
        public ListPanel GetListPanel()
        {
            return this.listPanel;
        }

        /// <summary>
        /// Determines if the item is it's own container.
        /// </summary>
        /// <param name="item">The item.</param>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already ListBoxItems serve as their own containers. FillCollection
            // and Sort rely on this.
            if ((item is ListBoxItem))
            {
                return true;
            }
            return false;
        }

        internal void CallGetContainerForItemOverride()
        {
            // The returned container is discarded.
            this.GetContainerForItemOverride();
        }

        /// <summary>
        /// Returns a DependencyObject container for the item.
        /// </summary>
        /// <returns>
        /// The container.
        /// </returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // A ComboBoxItem is created when a combo box is associated. ItemContainerStyle is
            // assigned to it explicitly.
            if (this.associatedComboBox != null)
            {
                ComboBoxItem element = new ComboBoxItem();
                if (this.ItemContainerStyle != null)
                {
                    element.Style = this.ItemContainerStyle;
                }
                return element;
            }
            ListBoxItem item = new ListBoxItem();
            if (this.ItemContainerStyle != null)
            {
                item.Style = this.ItemContainerStyle;
            }
            return item;
        }

        /// <summary>
        /// Prepares the item and the container.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="item">The item.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            // The base call runs first so the container already holds the item before
            // DisplayMemberPath is applied.
            base.PrepareContainerForItemOverride(element, item);
            ListBoxItem itemContainer = (ListBoxItem)element;
            // Gives the container a reference back to this list.
            itemContainer.selector = this;

            // DisplayMemberPath is evaluated once through a temporary binding target. Content gets
            // the value at this moment and does not keep a live binding.
            if (!string.IsNullOrEmpty(this.DisplayMemberPath))
            {
                ListBoxItem ownItem = new ListBoxItem();
                ownItem.DataContext = item;
                BindingOperations.SetBinding(ownItem, ContentControl.ContentProperty, new Binding(this.DisplayMemberPath));

                object itemObj = ownItem.GetValue(ContentControl.ContentProperty);
                itemContainer.Content = itemObj;
            }

            // The panel is captured once, from the first prepared container's parent, and current
            // layout values are copied to it.
            if (this.listPanel == null)
            {
                this.listPanel = VisualTreeHelper.GetParent(element) as ListPanel;
                if (this.listPanel != null)
                {
                    this.listPanel.ColumnsCount = ColumnsCount;
                    this.listPanel.ColumnsWidth = ColumnsWidth;
                    this.listPanel.LayoutMode = LayoutMode;
                }
            }

            // Any newly prepared container invalidates the filter snapshot, so the next
            // UpdateFiltering rebuilds it.
            if (this.IsFilteringEnabled)
            {
                this.listboxItems = null;
                this.collection = null;
            }

            // Detecting a virtualizing host sets Standard mode, so containers are not recycled. It
            // also forces ShowOnlyFilteredItems off, which its change callback refuses for
            // virtualized panels.
            if (this.virtualPanel == null)
            {
                this.virtualPanel = VisualTreeHelper.GetParent(element) as VirtualizingStackPanel;
                if (this.virtualPanel != null)
                {
                    VirtualizingStackPanel.SetVirtualizationMode(this.virtualPanel, VirtualizationMode.Standard);
                    ShowOnlyFilteredItems = false;
                }
            }            
        }

        public bool IsVirtualized
        {
            // Only true after a container has been prepared inside a VirtualizingStackPanel.
            get { return this.virtualPanel != null; }
        }

        protected override void OnItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            // The base runs first, then subscribers get the same arguments.
            base.OnItemsChanged(e);
            OnItemsCollectionChanged(e);
        }

        /// <summary>
        /// Occurs when the items of the control are changed.
        /// </summary>
        public event EventHandler<System.Collections.Specialized.NotifyCollectionChangedEventArgs> ItemsCollectionChanged;

        /// <summary>
        /// Raises the ItemsCollectionChanged event.
        /// </summary>
        protected virtual void OnItemsCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
        {
            if (this.ItemsCollectionChanged != null)
            {
                this.ItemsCollectionChanged(this, args);
            }
        }

        /// <summary>
        /// Occurs when a mouse button is pressed over an item.
        /// </summary>
        [Category("Action")]
        public event EventHandler<ListBoxMouseEventArgs> ItemMouseDown;

        /// <summary>
        /// Occurs when a mouse button is released over an item.
        /// </summary>
        [Category("Action")]
        public event EventHandler<ListBoxMouseEventArgs> ItemMouseUp;

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            // Marking the right press handled stops it from bubbling past this control.
            e.Handled = true;
        }

        /// <summary>
        /// Raises the ItemMouseDown event.
        /// </summary>
        protected internal virtual void OnItemMouseDown(ListBoxMouseEventArgs args)
        {
            Licensing.LICheck(this);
            if (this.ItemMouseDown != null)
            {
                this.ItemMouseDown(this, args);
            }
        }

        /// <summary>
        /// Raises the ItemMouseUp event.
        /// </summary>
        protected internal virtual void OnItemMouseUp(ListBoxMouseEventArgs args)
        {
            if (this.ItemMouseUp != null)
            {
                this.ItemMouseUp(this, args);
            }
        }

        /// <summary>
        /// Registered with handledEventsToo, so DoKeyDown runs even for keys already handled by the
        /// animated viewer.
        /// </summary>
        private void ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            //do native keyboard handling
            this.DoKeyDown(e);
        }

        public override void OnApplyTemplate()
        {
            // Both viewer references are read from the same "ScrollViewer" part; see the scroll
            // partial.
            base.OnApplyTemplate();

            //Searching the scroll viewer
            this.scrollView = this.GetTemplateChild("ScrollViewer") as System.Windows.Controls.ScrollViewer;

            this.animatedScrollView = this.GetTemplateChild("ScrollViewer") as RalleLio.WPF.Controls.vScrollViewer;
            if ((this.animatedScrollView != null))
            {
                // The key handler is added only when the part is a vScrollViewer.
                this.AddHandler(KeyDownEvent, new KeyEventHandler(ListBox_KeyDown), true);
            }

            // A new subscription is added on every template application; UnwireEvents removes one.
            this.SelectionChanged += new SelectionChangedEventHandler(this.ListBox_SelectionChanged);
        }

        public void UnwireEvents()
        {
            this.SelectionChanged -= new SelectionChangedEventHandler(this.ListBox_SelectionChanged);
        }
        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemContainerGenerator generator = this.ItemContainerGenerator;

            for (int i = 0; i < e.AddedItems.Count; i++)
            {
                // Looks up the generated container first, then the item itself when it is its own
                // container.
                ListBoxItem itemContainer = generator.ContainerFromItem(e.AddedItems[i]) as ListBoxItem;
                if (itemContainer == null)
                {
                    itemContainer = e.AddedItems[i] as ListBoxItem;
                }
                if (itemContainer != null)
                {
                    itemContainer.SynchronizeForegrounds();
                }
                else if (itemContainer is CheckedListBoxItem)
                {
                    itemContainer.SynchronizeForegrounds();
                }
                else if (itemContainer is ComboBoxItem)
                {
                    itemContainer.SynchronizeForegrounds();
                }
            }
            for (int i = 0; i < e.RemovedItems.Count; i++)
            {
                // Removed items are handled the same way as added ones.
                ListBoxItem itemContainer = generator.ContainerFromItem(e.RemovedItems[i]) as ListBoxItem;
                if (itemContainer == null)
                {
                    itemContainer = e.RemovedItems[i] as ListBoxItem;
                }
                if (itemContainer != null)
                {
                    itemContainer.SynchronizeForegrounds();
                }
                else if (itemContainer is CheckedListBoxItem)
                {
                    itemContainer.SynchronizeForegrounds();
                }
                else if (itemContainer is ComboBoxItem)
                {
                    itemContainer.SynchronizeForegrounds();
                }
            }
            // Scrolling happens only with an animated viewer and exactly one selected item.
            if (this.animatedScrollView != null && this.SelectedItems.Count == 1)
            {
                this.ScrollIntoView(this.SelectedIndex);
            }
        }


        private void scrollView_LayoutUpdated(object sender, EventArgs e)
        {

        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // With navigation disabled, keys are ignored completely, including the base ListBox
            // handling.
            if (!this.EnableKeyboardNavigation)
            {
                return;
            }
            this.HandleKeyboardNavigation(e);
        }

        /// <summary>
        /// Skips items off the page in the step direction, then walks through the on-page items and
        /// returns the last one, which is the far edge of the page. With items 5 to 14 visible,
        /// starting at 7 returns 14 forward and 5 backward. A start index out of range returns -1.
        /// </summary>
        private int GetFirstItemOnCurrentPage(int startingIndex, bool forward)
        {
            int step = forward ? 1 : -1;            
            int index = -1;
            int current = startingIndex;
            while ((0 <= current) && (current < this.Items.Count) && !this.IsOnCurrentPage(current))
            {
                index = current;
                current += step;
            }
            while ((0 <= current) && (current < this.Items.Count) && this.IsOnCurrentPage(current))
            {
                index = current;
                current += step;
            }
            return index;
        }

        private bool IsOnCurrentPage(int index)
        {
            Rect rect, rect2;
            return this.IsOnCurrentPage(index, out rect, out rect2);
        }


        /// <summary>
        /// Makes the selection visible, then finds the page edge. If the selection is already on
        /// that edge, it pages the viewer and finds the edge again. With no selection it returns
        /// -1.
        /// </summary>
        internal int NavigateByPage(bool forward)
        {
            object selectedItem = (-1 != this.SelectedIndex) ? this.Items[this.SelectedIndex] : null;

            if ((selectedItem != null) && !this.IsOnCurrentPage(this.SelectedIndex))
            {
                this.ScrollIntoView(this.SelectedIndex);
                // UpdateLayout makes IsOnCurrentPage see positions after the scroll.
                if ((this.animatedScrollView != null) &&
                    !DesignerProperties.GetIsInDesignMode(this))
                {
                    ((UIElement)this.animatedScrollView).UpdateLayout();
                }
            }
            if (selectedItem != null)
            {
                int firstIndex = this.GetFirstItemOnCurrentPage(this.SelectedIndex, forward);
                if (firstIndex != this.SelectedIndex)
                {
                    return firstIndex;
                }
                if (this.animatedScrollView != null)
                {
                    // Pages vertically when the vertical scrollbar is shown, otherwise
                    // horizontally.
                    if (((System.Windows.Controls.ScrollViewer)this.animatedScrollView).ComputedVerticalScrollBarVisibility == Visibility.Visible)
                    {
                        if (forward)
                        {
                            ((System.Windows.Controls.ScrollViewer)this.animatedScrollView).PageDown();
                        }
                        else
                        {
                            ((System.Windows.Controls.ScrollViewer)this.animatedScrollView).PageUp();
                        }
                    }
                    else if (forward)
                    {
                        ((System.Windows.Controls.ScrollViewer)this.animatedScrollView).PageRight();
                    }
                    else
                    {
                        ((System.Windows.Controls.ScrollViewer)this.animatedScrollView).PageLeft();
                    }
                    ((UIElement)this.animatedScrollView).UpdateLayout();
                }
            }
            // After paging, the edge is recomputed from the new layout.
            return this.GetFirstItemOnCurrentPage(this.SelectedIndex, forward);
        }

        /// <summary>
        /// Keyboard handling
        /// </summary>
        protected internal virtual void HandleKeyboardNavigation(KeyEventArgs e)
        {
            //check if there are filtered items
            bool atLeastOneItemVisible = true;
            // atLeastOneItemVisible stays true only when no realized container is hidden;
            // containers not generated are not checked.
            for (int index = 0; index < this.Items.Count; index++)
            {
                ListBoxItem itemContainer = (this.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem);
                if (itemContainer != null && itemContainer.Visibility != Visibility.Visible)
                {
                    atLeastOneItemVisible = false;
                    break;
                }
            }
            //use the base method if no item is filtered out
            if (atLeastOneItemVisible)
            {
                base.OnKeyDown(e);
                return;
            }

            // Key events already handled are left alone.
            if (!e.Handled)
            {
                this.DoKeyDown(e);
            }
        }

        /// <summary>
        /// Key down methar
        /// </summary>
        /// <param name="e">Key event arguments</param>
        protected virtual void DoKeyDown(KeyEventArgs e)
        {
            // Animation is switched off so ScrollIntoView jumps immediately during the move. The
            // saved mode is restored at the end, and both changes are forwarded to the animated
            // viewer.
            ScrollAnimationModes mode = this.ScrollAnimationMode;
            this.ScrollAnimationMode = ScrollAnimationModes.NO_ANIMATION;
            switch (e.Key)
            {
                case Key.Up:
                case Key.Left:
                    // Up and Left both move back; Right and Down both move forward.
                    this.SelectPrevVisibleItem(this.SelectedIndex);
                    break;
                case Key.Right:
                case Key.Down:
                    this.SelectNextVisibleItem(this.SelectedIndex);
                    break;
                case Key.PageUp:
                    {
                        int previousPageIndex = this.NavigateByPage(false);
                        // NavigateByPage can return -1, which clears the selection.
                        this.SelectedIndex = previousPageIndex;
                        break;
                    }
                case Key.PageDown:
                    {
                        int nextPageIndex = this.NavigateByPage(true);
                        this.SelectedIndex = nextPageIndex;
                        break;
                    }
                case (Key.End):
                    {
                        // End and Home pick the first or last item without checking visibility;
                        // with no items End sets -1.
                        this.SelectedIndex = this.Items.Count - 1;
                    }
                    break;
                case (Key.Home):
                    {
                        this.SelectedIndex = 0;
                    }
                    break;
            }
            this.ScrollAnimationMode = mode;
        }

        /// <summary>
        /// Selects the previous visible item
        /// </summary>
        /// <param name="index">Current index</param>
        protected virtual void SelectPrevVisibleItem(int index)
        {
            // Scans backwards and calls SynchronizeForegrounds on each realized container it
            // passes. It stops at the first visible one; if none is visible the selection stays.
            for (int i = index - 1; i >= 0; i--)
            {
                ListBoxItem itm = this.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (itm != null)
                {
                    itm.SynchronizeForegrounds();
                }
                if (itm != null && itm.Visibility == Visibility.Visible)
                {
                    this.SelectedIndex = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Selects the next visible item
        /// </summary>
        /// <param name="index">Current index</param>
        protected virtual void SelectNextVisibleItem(int index)
        {
            // Scans forwards and calls SynchronizeForegrounds on each realized container it
            // passes. It stops at the first visible one; if none is visible the selection stays.
            for (int i = index + 1; i < this.Items.Count; i++)
            {
                ListBoxItem itm = this.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                if (itm != null)
                {
                    itm.SynchronizeForegrounds();
                }
                if (itm != null && itm.Visibility == Visibility.Visible)
                {
                    this.SelectedIndex = i;
                    break;
                }
            }
        }
    }
}
