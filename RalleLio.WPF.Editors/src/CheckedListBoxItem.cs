/*
 * Represents a list box item with a nullable check state that is kept in step with a CheckBox
 * found in its template and reported to the enclosing CheckedListBox. A left mouse press first
 * records whether the press moved the selection. It then lets the base ListBoxItem select the
 * item, and DoCheck decides whether the check state should change. Any change to IsChecked,
 * whether from code or from the template check box events, is copied into the check box and raises
 * the owner's checked-changed notification. The owning CheckedListBox is found by walking Parent
 * links and is cached after the first success.
 */
#region

using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Class that represent an item in a CheckedListBox.
    /// </summary>
    public class CheckedListBoxItem : ListBoxItem
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CheckedListBoxItem class.
        /// </summary>
        public CheckedListBoxItem()
        {
            //Overrides the default style property of the CheckedListBoxItem.
            DefaultStyleKey = typeof(CheckedListBoxItem);
        }

        #endregion Constructors

        #region DependencyProperties

        /// <summary>
        /// Identifies the IsChecked dependency property.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty =
            DependencyProperty.Register("IsChecked", typeof(bool?), 
            typeof(CheckedListBoxItem), new PropertyMetadata(false, OnIsCheckedChanged));

        /// <summary>
        /// Identifies the IsThreeState dependency property.
        /// </summary>
        public static readonly DependencyProperty IsThreeStateProperty =
            DependencyProperty.Register("IsThreeState", typeof(bool), typeof(CheckedListBoxItem), 
            new PropertyMetadata(false, OnIsThreeStatePropertyChanged));

        /// <summary>
        /// Copies the new IsThreeState into the template check box. Before OnApplyTemplate has run
        /// there is no check box to update, and OnApplyTemplate copies the value itself later.
        /// </summary>
        private static void OnIsThreeStatePropertyChanged(
            DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (CheckedListBoxItem)d;
            if (item != null && item.CheckBox != null)
            {
                item.CheckBox.IsThreeState = item.IsThreeState;
            }
        }

        #endregion DependencyProperties

        #region Public Properties

        /// <summary>
        /// Gets or sets whether the item has 3 states.
        /// </summary>
        [Description("Gets or sets whether the item has 3 states.")]
        [Category("Behavior")]
        public bool IsThreeState
        {
            get
            {
                return (bool)GetValue(IsThreeStateProperty);
            }

            set
            {
                SetValue(IsThreeStateProperty, value);
            }
        }

        /// <summary>
        /// Gets a reference to the check box template part.
        /// </summary>
        public CheckBox CheckBox
        {
            get
            {
                return checkBox;
            }
        }

        /// <summary>
        /// Gets or sets whether an item is checked.
        /// </summary>
        [TypeConverter(typeof(NullableBoolConverter))]
        public bool? IsChecked
        {
            get
            {
                return (bool?)GetValue(IsCheckedProperty);
            }

            set
            {
                SetValue(IsCheckedProperty, value);
            }
        }

        #endregion Public Properties

        #region Private Members and Functions

        /// <summary>
        /// Owner cached by GetListBox. Once it is set, it is returned without walking the tree
        /// again.
        /// </summary>
        private CheckedListBox checkedListBox;
        private CheckBox checkBox;
        /// <summary>
        /// True when the current press moved the selection to this item, so that DoCheck does not
        /// toggle on a click that only selects.
        /// </summary>
        private bool selectionChanged;
        /// <summary>
        /// The owner's SelectedIndex as it stood after the previous press on this item. It is
        /// compared on the next press to detect a selection change.
        /// </summary>
        private int selectedIndex;
        private const string CheckBoxName = "CheckBox";

        /// <summary>
        /// Checks the item when the left mouse button is pressed.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // This lookup must run before the comparison below, because on the first click it is
            // what fills the checkedListBox cache.
            CheckedListBox listBox = GetListBox(this.Parent as FrameworkElement);
            selectionChanged = false;
            // A press counts as a selection change when the owner's index differs from the one
            // stored last time, or when this item is not yet selected.
            if (checkedListBox != null && (selectedIndex != checkedListBox.SelectedIndex || !IsSelected))
            {
                selectionChanged = true;
            }
            // The base handler performs the selection, so the SelectedIndex read afterwards
            // already reflects this click.
            base.OnMouseLeftButtonDown(e);
            if (listBox != null)
            {
                selectedIndex = checkedListBox.SelectedIndex;
                DoCheck(listBox);
            }
        }

        /// <summary>
        /// Toggles the state of an item.
        /// </summary>
        public virtual void OnToggle()
        {
            // Cycle: true goes to null when three-state and to false otherwise, false goes to
            // true, and null goes to false. For null, b != null is false, so the last line assigns
            // false.
            bool? b = IsChecked;
            if (b == true)
            {
                if (IsThreeState)
                {
                    IsChecked = null;
                    return;
                }
                else
                {
                    IsChecked = false;
                    return;
                }
            }
            IsChecked = b != null;
        }

        /// <summary>
        /// In three-state mode the full OnToggle cycle is used. Otherwise false becomes true, and
        /// true or null becomes false.
        /// </summary>
        private void PerformCheck()
        {
            if (IsThreeState)
            {
                OnToggle();
                return;
            }
            if (IsChecked != null && !IsChecked.Value)
            {
                IsChecked = true;
                return;
            }
            if (IsChecked != false)
            {
                IsChecked = false;
            }
        }

        /// <summary>
        /// Checks the item.
        /// </summary>
        /// <param name="checkedListBox">Specifies an instance of a CheckedListBox control.</param>
        protected virtual void DoCheck(CheckedListBox checkedListBox)
        {
            // With CheckOnClick set, every click changes the check state. Without it, the first
            // click only selects, and a later click on the already selected item toggles.
            if (checkedListBox.CheckOnClick)
            {
                PerformCheck();
                return;
            }

            if (!selectionChanged)
            {
                if (IsSelected)
                {
                    PerformCheck();
                    return;
                }
            }
            else
            {
                selectionChanged = false;
            }
        }

        /// <summary>
        /// Climbs logical Parent links recursively until a CheckedListBox is met. If a parent is
        /// missing or is not a FrameworkElement, it returns null and caches nothing, so a later
        /// call searches again.
        /// </summary>
        private CheckedListBox GetListBox(FrameworkElement element)
        {
            if (checkedListBox != null)
            {
                return checkedListBox;
            }

            if (element != null && !(element is CheckedListBox))
            {
                return GetListBox(element.Parent as FrameworkElement);
            }
            if (element is CheckedListBox)
            {
                checkedListBox = element as CheckedListBox;
                return checkedListBox;
            }
            return null;
        }

        private static void OnIsCheckedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CheckedListBoxItem item = d as CheckedListBoxItem;
            if (item != null)
            {
                // Starting the walk at the item itself is harmless, because the item is not a
                // CheckedListBox and the search moves on to its parent.
                CheckedListBox list = item.GetListBox(item);

                if (item.CheckBox != null)
                {
                    // Mirrors the value into the template check box. Its Checked and Unchecked
                    // handlers then see equal values and do not write back, which prevents a
                    // feedback loop.
                    item.CheckBox.IsChecked = (bool?)e.NewValue;
                }

                if (list != null)
                {
                    // Notifies the owner with this item, both for user clicks and for values set
                    // from code.
                    list.OnCheckedChanged(new CheckedChangedEventArgs(item));
                }
            }
        }

        /// <summary>
        /// Occurs when the ItemText of this item has been changed.
        /// </summary>
        protected override void DoTextPropertyChanged(ListBoxItem item)
        {
            base.DoTextPropertyChanged(item);
        }

        /// <summary>
        /// Gets the CheckBox template part.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Looks up the template part named "CheckBox". A template without that part leaves the
            // item working with no visual check box.
            checkBox = GetTemplateChild(CheckBoxName) as CheckBox;

            if (checkBox != null)
            {
                checkBox.IsChecked = IsChecked;
                checkBox.DataContext = this;
                checkBox.IsThreeState = IsThreeState;
                checkBox.Checked += checkBox_Checked;
                checkBox.Unchecked += checkBox_Unchecked;
                // Indeterminate shares the Checked handler, because both only copy the check box
                // value into IsChecked.
                checkBox.Indeterminate += checkBox_Checked;
            }
        }

        private void checkBox_Unchecked(object sender, RoutedEventArgs e)
        {
            bool? b1 = checkBox.IsChecked;
            bool? b2 = IsChecked;
            // Writes back only when the values differ, so a change that started in IsChecked does
            // not raise a second property change.
            if (b1 != b2 || b1.HasValue != b2.HasValue)
            {
                IsChecked = checkBox.IsChecked;
            }
        }

        private void checkBox_Checked(object sender, RoutedEventArgs e)
        {
            bool? b1 = checkBox.IsChecked;
            bool? b2 = IsChecked;
            if (b1 != b2 || b1.HasValue != b2.HasValue)
            {
                IsChecked = checkBox.IsChecked;
            }
        }

        #endregion Private Members and Functions
    }
}
