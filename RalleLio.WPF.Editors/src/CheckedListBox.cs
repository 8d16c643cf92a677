using System;
using System.Windows.Controls;
using System.Windows;
using Windows = System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Automation.Peers;
using System.Windows.Controls.Primitives;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// ListBox whose row containers are CheckedListBoxItem. Check state lives on those containers,
    /// not on the data items, so every check API here works only through generated containers.
    /// </summary>
    [TemplateVisualState(GroupName = "ValidationStates", Name = "InvalidUnfocused")]
    [TemplateVisualState(GroupName = "ValidationStates", Name = "Valid")]
    [TemplateVisualState(GroupName = "ValidationStates", Name = "InvalidFocused")]
    [TemplatePart(Name = "ScrollViewer", Type = typeof(ScrollViewer))]
    public class CheckedListBox : ListBox
    {

        /// <summary>
        /// CheckOnClick Dependency Property
        /// </summary>
        public static readonly DependencyProperty CheckOnClickProperty =
            DependencyProperty.Register(
                name: "CheckOnClick",
                propertyType: typeof(bool),
                ownerType: typeof(CheckedListBox),
                typeMetadata: new PropertyMetadata(true));

        /// <summary>
        /// Gets or sets the CheckOnClick property. If that property is set to false the
        /// first clicking on an item selects it, the second click - checks/unchecks it.
        /// </summary>
        public bool CheckOnClick
        {
            get { return (bool)GetValue(CheckOnClickProperty); }
            set { SetValue(CheckOnClickProperty, value); }
        }

        /// <summary>
        /// Occurs when a Check of the underlying CheckedListBoxItems gets changed.
        /// </summary>
        public event EventHandler<CheckedChangedEventArgs> CheckedChanged;

        /// <summary>
        /// Creates and returns a new CheckedListBox instance
        /// </summary>
        public CheckedListBox()
        {
            // Makes the theme look up the CheckedListBox style instead of the ListBox one.
            DefaultStyleKey = typeof(CheckedListBox);
        }

        /// <summary>
        /// Called when the underlying CheckedListBoxItems gets checked/unchecked.
        /// </summary>
        /// <param name="args">An arguments object holding info of recent changed item.</param>
        protected internal virtual void OnCheckedChanged(CheckedChangedEventArgs args)
        {
            if (CheckedChanged != null)
                CheckedChanged(this, args);
        }

        /// <summary>
        /// Initial settings to the container of the CheckedListBox
        /// </summary>
        /// <param name="element">The DependencyObject element to prepare as a container.</param>
        /// <param name="item">The item displayed by the container.</param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            CheckedListBoxItem chlbi = element as CheckedListBoxItem;
            if (ItemTemplate != null)
            {
                chlbi.ContentTemplate = ItemTemplate;
                chlbi.Content = item;
            }

            if (ItemContainerStyle != null)
            {
                chlbi.Style = ItemContainerStyle;
            }
            // Exact type match, so subclasses of CheckedListBoxItem skip the DisplayMemberPath and
            // template handling below.
            if (chlbi != null && chlbi.GetType() == typeof(CheckedListBoxItem))
            {
                if (String.IsNullOrEmpty(DisplayMemberPath))
                {
                    // The content stays as the base call set it.
                    return;// no need  to process a header and content change
                }
                else
                {
                    try
                    {
                        // A throwaway item evaluates the DisplayMemberPath binding against the
                        // data item. Only the resulting value is copied into Content, so later
                        // changes to that property do not update the row.
                        CheckedListBoxItem tempChlBox = new CheckedListBoxItem();
                        tempChlBox.DataContext = item;

                        string st = DisplayMemberPath;
                        if (st != null && st != "")
                        {
                            BindingOperations.SetBinding(tempChlBox, ContentControl.ContentProperty, new System.Windows.Data.Binding(DisplayMemberPath));
                            object content = (object)tempChlBox.GetValue(ContentControl.ContentProperty);
                            chlbi.Content = content;
                        }
                    }
                    catch (Exception)
                    {
                        //could not locate an Item's property to display its text
                    }
                }
                // Runs after the DisplayMemberPath step, so an ItemTemplate wins: Content goes
                // back to the whole item and the extracted text is discarded.
                if (ItemTemplate != null)
                {
                    chlbi.ContentTemplate = ItemTemplate;
                    chlbi.Content = item;
                }
                if (ItemContainerStyle != null)
                {
                    chlbi.Style = ItemContainerStyle;
                }
            }
        }


        /// <summary>
        /// Creale a new CheckedListBoxItem
        /// </summary>
        /// <returns>A CheckedListBoxItem</returns>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // The style is set here as well as in PrepareContainerForItemOverride, so a container
            // has it from creation.
            CheckedListBoxItem chlbi = new CheckedListBoxItem();
            if (ItemContainerStyle != null)
            {
                chlbi.Style = ItemContainerStyle;
            }
            return chlbi;
        }

        /// <summary>
        /// Checks whether a specific item is its own container.
        /// </summary>
        /// <param name="item">The item to be checked.</param>
        /// <returns>True if the item is a CheckedListBoxItem type otherwise False.</returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that already are CheckedListBoxItem are shown directly and never wrapped in a
            // new container.
            return item is CheckedListBoxItem;
        }

        /// <summary>
        /// Checks/unchecks the selected item if space is pressed.
        /// </summary>
        /// <param name="e">Current arguments of KeyDown event.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base handler runs first, so the toggle acts on whatever SelectedItem is after
            // base key handling.
            base.OnKeyDown(e);
            if (e.Key == Key.Space)
            {
                // The container of SelectedItem is looked up, so plain data items are toggled too.
                // Items that are their own containers map to themselves.
                CheckedListBoxItem selectedItem = this.ItemContainerGenerator.ContainerFromItem(SelectedItem) as CheckedListBoxItem;
                if (selectedItem != null)
                {
                    // Only false turns into true. Both true and the null (indeterminate) state
                    // become false.
                    if (selectedItem.IsChecked != null && selectedItem.IsChecked.Value == false)
                    {
                        selectedItem.IsChecked = true;
                    }
                    else
                    {
                        selectedItem.IsChecked = false;
                    }
                }
            }
        }


        /// <summary>
        /// Checks an item of a specific index.
        /// </summary>
        /// <param name="itemIndex">The index of the item that should be checked.</param>
        public virtual void CheckItem(int itemIndex)
        {
            // Out-of-range indexes are ignored without error.
            if (itemIndex >= 0 && itemIndex < Items.Count)
            {
                // ContainerFromIndex gives null for an item with no generated container, for
                // example a virtualized row off screen. Such rows are left unchanged.
                CheckedListBoxItem chlbi = this.ItemContainerGenerator.ContainerFromIndex(itemIndex) as CheckedListBoxItem;
                if (chlbi != null)
                {
                    chlbi.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Unchecks an item of a specific index.
        /// </summary>
        /// <param name="itemIndex">The index of the item that should be unchecked.</param>
        public virtual void UnCheckItem(int itemIndex)
        {
            if (itemIndex >= 0 && itemIndex < Items.Count)
            {
                CheckedListBoxItem chlbi = this.ItemContainerGenerator.ContainerFromIndex(itemIndex) as CheckedListBoxItem;
                if (chlbi != null)
                {
                    chlbi.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// Checks all the items of the CheckedListBox.
        /// </summary>
        public void CheckAllItems()
        {
            // Only items with generated containers are affected, so with virtualization rows off
            // screen keep their state.
            for (int i = 0; i < Items.Count; i++)
            {
                CheckedListBoxItem chlbi = this.ItemContainerGenerator.ContainerFromIndex(i) as CheckedListBoxItem;
                if (chlbi != null)
                    chlbi.IsChecked = true;
            }
        }

        /// <summary>
        /// Unchecks all the items of the CheckedListBox.
        /// </summary>
        public void UnCheckAllItems()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                CheckedListBoxItem chlbi = this.ItemContainerGenerator.ContainerFromIndex(i) as CheckedListBoxItem;
                if (chlbi != null)
                    chlbi.IsChecked = false;
            }
        }

        /// <summary>
        /// Gets all the checked items in a CheckedListBox.
        /// </summary>
        /// <returns>The checked items collection.</returns>
        public List<CheckedListBoxItem> GetCheckedItems()
        {
            // Returns containers, not data items. The list is empty when nothing is checked, and
            // an item in the null state counts as unchecked.
            List<CheckedListBoxItem> checkedItems = new List<CheckedListBoxItem>();
            for (int i = 0; i < Items.Count; i++)
            {
                CheckedListBoxItem chlbi = this.ItemContainerGenerator.ContainerFromIndex(i) as CheckedListBoxItem;
                if (chlbi != null && chlbi.IsChecked != null)
                {
                    if (chlbi.IsChecked.Value == true)
                    {
                        checkedItems.Add(chlbi);
                    }
                }
            }
            return checkedItems;
        }
    }
}
