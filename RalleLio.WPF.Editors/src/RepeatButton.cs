using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents a button control that repeatedly fires Click events when pressed.
    /// </summary>
    [Description("Represents a button control that repeatedly fires Click events when pressed.")]  
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "MouseOver", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Pressed", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Unfocused", GroupName = "FocusStates")]
    [TemplateVisualState(Name = "Focused", GroupName = "FocusStates")]             
    public sealed class RepeatButton : Button
    {
        #region Private Vars

        /// <summary>
        /// Set while the space key is held, cleared on key up, on focus loss and whenever IsEnabled
        /// changes; together with repeatFromMouse it decides in UpdateRepeatState whether the timer
        /// runs.
        /// </summary>
        private bool repeatFromKeyboard;
        /// <summary>
        /// Set on left button down in Press and Release modes, or on mouse enter in Hover mode;
        /// cleared by the matching up or leave event, on focus loss and on any IsEnabled change.
        /// </summary>
        private bool repeatFromMouse;
        /// <summary>
        /// Created lazily on the first StartTimer and reused afterwards, so the Tick handler is
        /// attached exactly once for the life of the button.
        /// </summary>
        private DispatcherTimer repeatButtonTimer;
        public static readonly DependencyProperty DelayProperty;
        public static readonly DependencyProperty IntervalProperty;        

        #endregion

        #region Constructors and Destructors


        /// <summary>
        /// Initializes a new instance of the <see cref="RepeatButton"/> class.
        /// </summary>
        public RepeatButton()
        {
            this.DefaultStyleKey = typeof(RepeatButton);
            // Press mode makes the base class raise the first Click on button down; the timer then
            // supplies the repeats while the button stays pressed.
            this.ClickMode = ClickMode.Press;         
        }
            #endregion

        #region Public methods

        /// <summary>
        /// Updates the visual state.
        /// </summary>
        /// <param name="useTransitions">if set to <c>true</c> [use transitions].</param>
        public void UpdateVisualState(bool useTransitions)
        {
            ChangeVisualState(useTransitions);
        }

        /// <summary>
        /// Updates the visual state.
        /// </summary>
        public void UpdateVisualState()
        {
            ChangeVisualState(false);
        }

        /// <summary>
        /// Changes the visual state.
        /// </summary>
        /// <param name="useTransitions">if set to <c>true</c> [use transitions].</param>
        private void ChangeVisualState(bool useTransitions)
        {
            bool enabled = IsEnabled;

            if (!enabled)
            {
                VisualStateManager.GoToState(this, "Disabled", useTransitions);
            }
            else if (IsPressed)
            {
                VisualStateManager.GoToState(this, "Pressed", useTransitions);
            }
            else if (IsMouseOver)
            {
                VisualStateManager.GoToState(this, "MouseOver", useTransitions);
            }
            else
            {
                VisualStateManager.GoToState(this, "Normal", useTransitions);
            }

            // The focus group is set independently of the common group, so a pressed or hovered
            // button still gets a focus state in the same pass.
            if (IsFocused && enabled)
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
        /// Applies the template, updates the visual state and subscribes to enabled state changes.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateVisualState();
            // Subscribed on every template application, so a template applied more than once
            // attaches the handler more than once; each call only clears flags and stops the
            // timer, so repeats have no further effect.
            this.IsEnabledChanged += RepeatButton_IsEnabledChanged;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// If the <seealso cref="RepeatButton"/> is disabled, it should also stop repeat when the button is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private void RepeatButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any change of IsEnabled, in either direction, clears both sources, so re-enabling
            // never resumes repeating until a new press, key down or hover starts it.
            repeatFromKeyboard = false;
            repeatFromMouse = false;
            UpdateRepeatState();
        }

        /// <summary>
        /// Called when [delay property changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnDelayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = (int)e.NewValue;
            // Zero is accepted for Delay, so the first repeat comes on the next dispatcher tick,
            // but Interval must be at least 1.
            if (newValue < 0)
            {
                // Thrown from the property changed callback, so the out of range value has already
                // been stored before the exception reaches the caller of SetValue.
                throw new ArgumentOutOfRangeException("Delay should be positive!");
            }
        }

        /// <summary>
        /// Called when [interval property changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnIntervalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = (int)e.NewValue;
            // Zero is refused for Interval because it becomes the repeat period once the delay has
            // passed.
            if (newValue <= 0)
            {
                throw new ArgumentOutOfRangeException("Interval should be positive!");
            }
        }

        #endregion
      
        #region Event Overriders

        /// <summary>
        /// When mode is Press, the RepeatButton will start repeat.
        /// When mode is Release or Hover, nothing is done here.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // NOTE: Button base class implementation handles repeat clicks this way
            if ((e.Key == Key.Space) && this.ClickMode != System.Windows.Controls.ClickMode.Hover)
            {
                // Key repeat from the operating system calls this again while space is held;
                // StartTimer returns early when the timer is running, so the delay is not
                // restarted.
                repeatFromKeyboard = true;
                UpdateRepeatState();
            }

            // The base call runs after the timer is started so the base press handling sees the
            // key too; the flag is set even if the base marks the event handled.
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.KeyUp"/> routed event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Input.KeyEventArgs"/> that contains event data.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // Here the base runs first, so the key-up Click and the IsPressed change happen before
            // the timer stops and the visual state is refreshed.
            base.OnKeyUp(e);
            
            if ((e.Key == Key.Space) && this.ClickMode != System.Windows.Controls.ClickMode.Hover)
            {
                repeatFromKeyboard = false;
                UpdateRepeatState();
            }

            UpdateVisualState();
        }
       
        /// <summary>
        /// When mode is Press, the RepeatButton will stop repeat, no matter what state focus has.
        /// When mode is Release or Hover, nothing is done here.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);

            // In Hover mode repeating is tied to the pointer, not focus, so losing focus leaves a
            // hover repeat running until the mouse leaves.
            if (this.ClickMode != System.Windows.Controls.ClickMode.Hover)
            {
                repeatFromKeyboard = false;
                repeatFromMouse = false;
                UpdateRepeatState();
            }
        }

        /// <summary>
        /// Called before the <see cref="E:System.Windows.UIElement.MouseEnter"/> event occurs.
        /// </summary>
        /// <param name="e">The data for the event.</param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // Only Hover mode starts repeating from the pointer entering; Press and Release modes
            // wait for a button down.
            if (this.ClickMode == System.Windows.Controls.ClickMode.Hover)
            {
                repeatFromMouse = true;
                UpdateRepeatState();
            }
            UpdateVisualState();
        }

        /// <summary>
        /// Called before the <see cref="E:System.Windows.UIElement.MouseLeave"/> event occurs.
        /// </summary>
        /// <param name="e">The data for the event.</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);

            // Leaving clears only the mouse source, so a space key still held keeps the timer
            // running.
            if (this.ClickMode == System.Windows.Controls.ClickMode.Hover)
            {
                repeatFromMouse = false;
                UpdateRepeatState();
            }

            UpdateVisualState();
        }

        /// <summary>
        /// When mode is Release, nothing is done here.
        /// When mode is Hover or Press, the RepeatButton will start repeat.
        /// </summary>
        /// <param name="e">The data for the event.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // NOTE: ButtonBase base class implementation should handle repeat clicks this way,
            // however, it also causes ReleaseCapture() to be called. The mouse has to be released
            // in "Press" mode. However, there is another flag, be.Handled, to control the mouse capture in Button_Base class.
            // In RepeatButton class, any flag deciding to release the mouse in "Press" mode is missing.
            // To erase un-expected side-effect by-passing the parent's implementation, have to
            // hack base class's member function OnMouseLeftButtonDown, by simply ignore the event that it should handle.
            if (!e.Handled)
            {
                base.OnMouseLeftButtonDown(e);
                // In Hover mode the mouse flag belongs to enter and leave, so a click inside must
                // not set or clear it.
                if (this.ClickMode != System.Windows.Controls.ClickMode.Hover)
                {
                    repeatFromMouse = true;
                    UpdateRepeatState();
                }
            }
        }

        /// <summary>
        /// When mode is Press, nothing is done here.
        /// When mode is Hover or Release, the RepeatButton will stop repeat.
        /// </summary>
        /// <param name="e">The data for the event.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            // This check runs on every left button release, before the handled test, so it also
            // runs for events the rest of the method ignores.
            Licensing.LICheck(this);
            // NOTE: ButtonBase base class implementation should handle repeat clicks this way,
            // however, it also causes ReleaseCapture() to be called. The mouse has to be released
            // in "Press" mode. However, there is another flag, be.Handled, to control the mouse capture in Button_Base class.
            // In RepeatButton class, any flag deciding to release the mouse in "Press" mode is missing.
            // To erase un-expected side-effect by-passing the parent's implementation, have to
            // hack base class's member function OnMouseLeftButtonUp, by simply ignore the event that it should handle.
            if (!e.Handled)
            {
                base.OnMouseLeftButtonUp(e);
                if (this.ClickMode != System.Windows.Controls.ClickMode.Hover)
                {
                    repeatFromMouse = false;
                    UpdateRepeatState();
                }

                // Runs only for unhandled events, so a handled release leaves the template in its
                // previous visual state until another event updates it.
                UpdateVisualState();
            }
        }

        #endregion

        #region Timer Methods


        /// <summary>
        /// If still pressed, fires the Click event.
        /// </summary>
        /// <param name="sender">The <see cref="System.Object"/> instance.</param>
        /// <param name="e">The event args.</param>
        private void OnTimeout(object sender, EventArgs e)
        {
            int interval = Interval;
            // The first tick fires after Delay; from then on the period switches to Interval.
            // Milliseconds is only the millisecond component, 0 to 999, so for a period of one
            // second or more (Interval 1500 gives 500 here) this compares unequal and reassigns
            // the same value each tick.
            if ((repeatButtonTimer.Interval.Milliseconds != interval))
            {
                repeatButtonTimer.Interval = TimeSpan.FromMilliseconds(interval);
            }

            // Ticks while the button is not pressed, such as a Hover repeat, raise no Click; the
            // timer keeps running until its flag is cleared.
            if (IsPressed)
            {
                OnClick();
            }
        }

        /// <summary>
        /// Starts the timer.
        /// </summary>
        private void StartTimer()
        {
            if (repeatButtonTimer == null)
            {
                repeatButtonTimer = new DispatcherTimer();
                repeatButtonTimer.Tick += OnTimeout;
            }
            else if (repeatButtonTimer.IsEnabled)
            {
                // Returning here keeps the current period; without it a repeated start would reset
                // the period to Delay in mid-repeat.
                return;
            }

            // Every fresh start begins with Delay, even if an earlier run had already switched the
            // timer to Interval.
            repeatButtonTimer.Interval = TimeSpan.FromMilliseconds(Delay);
            repeatButtonTimer.Start();
        }

        /// <summary>
        /// Stops the timer.
        /// </summary>
        private void StopTimer()
        {
            if (repeatButtonTimer != null)
            {
                // Stopping keeps the timer object and its handler for reuse by the next
                // StartTimer.
                repeatButtonTimer.Stop();
            }
        }

        /// <summary>
        /// Update RepeatState, whether it should be start or stop
        /// </summary>
        private void UpdateRepeatState()
        {
            // Either source alone keeps repeating; the timer stops only when both mouse and
            // keyboard have let go.
            if (repeatFromMouse || repeatFromKeyboard)
            {
                StartTimer();
            }
            else
            {
                StopTimer();
            }
        }

        /// <summary>
        /// Gets or sets the amount of time, in milliseconds, that the button must be held down to start firing the Click event repeatedly.
        /// </summary>
        /// <value>The delay in milliseconds.</value>
        /// <returns>The amount of time in milliseconds that the button must be held down before it repeatedly fires the Click event. The default value is 250 milliseconds.</returns>
        public int Delay
        {
            get
            {
                return (int)GetValue(DelayProperty);
            }

            set
            {
                SetValue(DelayProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the amount of time, in milliseconds, between repeated Click events after the <see cref="Delay"/> time passes.
        /// </summary>
        /// <value>The interval in milliseconds.</value>
        /// <returns>The amount of time in milliseconds repeated Click events. Set the <see cref="Delay"/> property to delay the start of the repeated Click events. The default value is 30 milliseconds.</returns>
        public int Interval
        {
            get
            {
                return (int)GetValue(IntervalProperty);
            }

            set
            {
                SetValue(IntervalProperty, value);
            }
        }

        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return "RalleLio RepeatButton for WPF";
        }


        static RepeatButton()
        {
            // Registered in the static constructor so both fields are set before any instance
            // exists; the defaults are 250 ms for Delay and 30 ms for Interval.
            DelayProperty = DependencyProperty.Register(
                "Delay", typeof(int), typeof(RepeatButton), new PropertyMetadata(250, OnDelayPropertyChanged));
            IntervalProperty = DependencyProperty.Register(
                "Interval", typeof(int), typeof(RepeatButton), new PropertyMetadata(30, OnIntervalPropertyChanged));
            
        }
    }
}
