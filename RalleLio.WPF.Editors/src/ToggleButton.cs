using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents a toggle button control.
    /// </summary>
    [System.ComponentModel.Description("Represents a toggle button control.")]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Pressed", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Unchecked", GroupName = "CheckStates")]
    [TemplateVisualState(Name = "Checked", GroupName = "CheckStates")]
    [TemplateVisualState(Name = "Indeterminate", GroupName = "CheckStates")]
    public class ToggleButton : Button
    {
        internal const string GroupCheck = "CheckStates";
        internal const string StateChecked = "Checked";
        internal const string StateIndeterminate = "Indeterminate";
        internal const string StateUnchecked = "Unchecked";
        /// <summary>
        /// This string is the template part name looked up in OnApplyTemplate and must match the
        /// part name in the template exactly as spelled.
        /// </summary>
        internal const string CheckedHighlightName = "BackgoundChecked_Highlight";
        internal const string CheckedShadowName1 = "BackgroundCheckedShadow";
        internal const string CheckedShadowName2 = "BackgroundCheckedInnerShadow";
        internal System.Windows.Controls.Border checkedShadow1;
        internal System.Windows.Controls.Border checkedShadow2;
        internal System.Windows.Controls.Border checkedHighlight;
        /// <summary>
        /// Defaults to false, so a new button starts unchecked without any callback having run.
        /// </summary>
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register(
            "IsChecked", typeof(bool?), typeof(ToggleButton), new PropertyMetadata(false, OnIsCheckedPropertyChanged));
        /// <summary>
        /// Null metadata gives the default bool value, false, so null is reached through OnToggle
        /// only when this is set to true.
        /// </summary>
        public static readonly DependencyProperty IsThreeStateProperty = DependencyProperty.Register(
            "IsThreeState",
            typeof(bool),
            typeof(ToggleButton),
            null);
        [Category("Action")]
        public event EventHandler Checked;
        [Category("Action")]
        public event EventHandler Indeterminate;
        [Category("Action")]
        public event EventHandler Unchecked;
        /// <summary>
        /// Both switches default to true; their setters refresh the visual state at once, even
        /// before a template exists.
        /// </summary>
        private bool isEnabledMouseOverVisualState = true;
        private bool isEnabledCheckedVisualState = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleButton"/> class.
        /// </summary>
        public ToggleButton()
        {
            this.DefaultStyleKey = typeof(ToggleButton);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.MouseLeave"/> event.
        /// </summary>
        /// <param name="e">Instance containing the event data.</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.UpdateVisualState(true);
        }
        /// <summary>
        /// Gets or sets a value indicating whether enable mouse over visual state.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if enable mouse over visual state; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabledMouseOverVisualState
        {
            get { return this.isEnabledMouseOverVisualState; }
            set
            {
                this.isEnabledMouseOverVisualState = value;
                this.ChangeVisualState(true);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether enable checked visual state.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [enable checked visual state]; otherwise, <c>false</c>.
        /// </value>
        public bool IsEnabledCheckedVisualState
        {
            get { return this.isEnabledCheckedVisualState; }
            set
            {
                this.isEnabledCheckedVisualState = value;
                this.ChangeVisualState(true);
            }
        }

        /// <summary>
        /// Occurs when the left mouse button is released.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            this.ChangeVisualState(true);
        }

        /// <summary>
        /// Occurs when the left mouse button is pressed.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            this.ChangeVisualState(true);
        }

        /// <summary>
        /// Changes the state of the visual.
        /// </summary>
        /// <param name="useTransitions">if set to <c>true</c> [use transitions].</param>
        internal void ChangeVisualState(bool useTransitions)
        {
            bool? isChecked = this.IsChecked;
            bool enabled = IsEnabled;

            // Raised before the states are applied, and on every visual refresh, including content
            // changes and mouse moves, not just on a checked change.
            this.OnButtonStateChanged();
            if (!enabled)
            {
                VisualStateManager.GoToState(this, "Disabled", useTransitions);
            }
            else if (IsPressed)
            {
                VisualStateManager.GoToState(this, "Pressed", useTransitions);
            }
            else if (this.IsMouseOver && IsEnabledMouseOverVisualState)
            {
                VisualStateManager.GoToState(this, "MouseOver", useTransitions);
            }
            else
            {

                VisualStateManager.GoToState(this, "Normal", useTransitions);
            }
            if (this.IsEnabledCheckedVisualState)
            {
                if (isChecked == true)
                {
                    VisualStateManager.GoToState(this, StateChecked, useTransitions);
                }
                else if (isChecked == false)
                {
                    VisualStateManager.GoToState(this, StateUnchecked, useTransitions);
                }
                else if (!VisualStateManager.GoToState(this, StateIndeterminate, useTransitions))
                {
                    VisualStateManager.GoToState(this, StateUnchecked, useTransitions);
                }
            }
            else
            {
                // With checked states turned off the template always shows Unchecked, whatever
                // IsChecked holds.
                VisualStateManager.GoToState(this, StateUnchecked, useTransitions);
            }
            if (this.IsFocused && enabled)
            {
                VisualStateManager.GoToState(this, "Focused", useTransitions);
            }
            else
            {
                // This name matches the declared template state "Unfocused";
                // GoToState matches the name as written here.
                VisualStateManager.GoToState(this, "Unfocused", useTransitions);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="RalleLio.WPF.Controls.ToggleButton"/> state changed.
        /// </summary>
        [Category("Action")]
        public event EventHandler ButtonStateChanged;

        /// <summary>
        /// Called when the <see cref="RalleLio.WPF.Controls.ToggleButton"/> state changed.
        /// </summary>
        protected virtual void OnButtonStateChanged()
        {
            if (this.ButtonStateChanged != null)
            {
                this.ButtonStateChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Updates the visual state.
        /// </summary>
        /// <param name="useTransitions">if set to <c>true</c> [use transitions].</param>
        private void UpdateVisualState(bool useTransitions)
        {
            this.ChangeVisualState(useTransitions);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="RalleLio.WPF.Controls.ToggleButton"/> is checked.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is checked; <c>false</c> if unchecked; <c>null</c> if indeterminate.
        /// </value>
        /// <returns>
        /// true if the <see cref="ToggleButton"/> is checked; otherwise, false or null.
        /// </returns>
        [TypeConverter(typeof(NullableBoolConverter))]
        public bool? IsChecked
        {
            get
            {
                // The as cast yields null for a stored null, which is the indeterminate value.
                return this.GetValue(IsCheckedProperty) as bool?;
            }
            set
            {
                this.SetValue(IsCheckedProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="ToggleButton"/> is three stated.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is three stated; otherwise, <c>false</c>.
        /// </value>
        /// <returns>
        /// true if the <see cref="ToggleButton"/> can be switched between three states by the user; otherwise, false.
        /// </returns>
        public bool IsThreeState
        {
            get
            {
                return (bool)this.GetValue(IsThreeStateProperty);
            }
            set
            {
                this.SetValue(IsThreeStateProperty, value);
            }
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            Licensing.LICheck(this);
            base.OnApplyTemplate();

            // Each part is optional: a template without a matching Border leaves its field null.
            this.checkedHighlight = this.GetTemplateChild(CheckedHighlightName) as Border;
            this.checkedShadow1 = this.GetTemplateChild(CheckedShadowName1) as Border;
            this.checkedShadow2 = this.GetTemplateChild(CheckedShadowName2) as Border;

          // No transitions on first display, so the template opens directly in its current state.
          this.UpdateVisualState(false);
        }

        /// <summary>
        /// Called when when the <see cref="Checked"/> event occurs.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        internal virtual void OnChecked(EventArgs e)
        {
            Licensing.LICheck(this);
            this.UpdateVisualState(true);
            EventHandler handler = this.Checked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the ToggleButton.Click event.
        /// </summary>
        protected override void OnClick()
        {
            // Toggling comes before the base Click, so Click handlers already see the new
            // IsChecked value.
            this.OnToggle();
            base.OnClick();
        }

        /// <summary>
        /// Called when the <see cref="P:System.Windows.Controls.ContentControl.Content"/> property changes.
        /// </summary>
        /// <param name="oldContent">Old value of the <see cref="P:System.Windows.Controls.ContentControl.Content"/> property.</param>
        /// <param name="newContent">New value of the <see cref="P:System.Windows.Controls.ContentControl.Content"/> property.</param>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            this.UpdateVisualState(false);
        }

        /// <summary>
        /// Called when when the <see cref="Indeterminate"/> event occurs.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        internal virtual void OnIndeterminate(EventArgs e)
        {
            this.UpdateVisualState(true);
            EventHandler handler = this.Indeterminate;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Called when when the value of the IsChecked property has changed.
        /// </summary>
        /// <param name="d">The <see cref="ToggleButton"/> whose IsChecked property value has changed.</param>
        /// <param name="e">Event  data.</param>
        private static void OnIsCheckedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ToggleButton toggle = d as ToggleButton;
            // This callback runs only when the value actually changes, so setting the same value
            // twice raises no Checked, Unchecked or Indeterminate event.
            bool? v = (bool?)e.NewValue;
            if (v == true)
            {
                // The visual state is refreshed inside OnChecked before the event handlers run, so
                // handlers see the new template state.
                toggle.OnChecked(EventArgs.Empty);
            }
            else if (v == false)
            {
                toggle.OnUnchecked(EventArgs.Empty);
            }
            else
            {
                toggle.OnIndeterminate(EventArgs.Empty);
            }
        }

        /// <summary>
        /// <see cref="ToggleButton"/> is the base class for controls such as <see cref="CheckBox" /> and RadioButton.
        /// This method toggles controls derived from ToggleButton to their next state.
        /// </summary>
        protected internal virtual void OnToggle()
        {
            bool? current = this.IsChecked;
            if (current == true)
            {
                // Order is true, then null if IsThreeState, else false. Turning IsThreeState off
                // does not move a null value; the next toggle takes it to false.
                this.IsChecked = this.IsThreeState ? default(bool?) : false;
            }
            else
            {
                // Null gives HasValue false, so indeterminate goes to false, while false gives
                // true, so false goes to checked.
                this.IsChecked = new bool?(current.HasValue);
            }            
        }

        /// <summary>
        /// Called when the <see cref="Unchecked"/> event occurs.
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        internal virtual void OnUnchecked(EventArgs e)
        {
            this.UpdateVisualState(true);
            EventHandler handler = this.Unchecked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return "RalleLio ToggleButton for WPF";
        }   
    }
}
