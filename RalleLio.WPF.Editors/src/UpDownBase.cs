/*
 * Hosts a content object next to increase and decrease buttons taken from the control template,
 * and turns their clicks into OnSpin calls with a direction. Button enablement follows
 * ValidSpinDirection and is reapplied when the template is applied and whenever that setting
 * changes. Changing IsOpacityIncreased starts a 200 ms one-shot timer. Its tick runs the
 * increase-completed or decrease-completed hook according to the property's value at that moment,
 * and the decrease hook collapses the Grid holding the increase button. OnApplyTemplate must run
 * before any of this, since it wires the buttons and reads the storyboards from the template's
 * first trigger.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// These attributes declare the part names OnApplyTemplate looks up, and ContentProperty lets
    /// XAML child content fill the Content property.
    /// </summary>
    [TemplatePart(Name = ElementIncreaseButtonName, Type = typeof(ButtonBase))]
    [ContentProperty("Content")]
    [TemplatePart(Name = ElementDecreaseButtonName, Type = typeof(ButtonBase))]
    public class UpDownBase : ArrowButtonsContainer
    {
        private const string ElementIncreaseButtonName = "IncreaseButton";
        private const string ElementDecreaseButtonName = "DecreaseButton";
        /// <summary>
        /// Both storyboards are read from the template's first trigger in OnApplyTemplate. They
        /// stay null in design mode or when the control has no FrameworkElement as its first visual
        /// child.
        /// </summary>
        internal Storyboard CollapseStoryboard;
        internal Storyboard ExpandStoryboard;
        public static readonly DependencyProperty IsOpacityIncreasedProperty =
            DependencyProperty.Register("IsOpacityIncreased", typeof (bool), typeof (UpDownBase),
                                        new PropertyMetadata(OnIsOpacityIncreasedPropertyChanged));

        public bool IsOpacityIncreased
        {
            get { return (bool) GetValue(IsOpacityIncreasedProperty); }
            set { SetValue(IsOpacityIncreasedProperty, value); }
        }

        /// <summary>
        /// Any change starts the timer, and which hook runs is decided later, at tick time, not
        /// here.
        /// </summary>
        private static void OnIsOpacityIncreasedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDownBase = d as UpDownBase;
            upDownBase.timer.Start();
        }

        private ButtonBase upButton;
        /// <summary>
        /// The setter moves the Click subscription from the old button to the new one, so a
        /// reapplied template leaves no handler on a discarded button. Assigning null only
        /// unsubscribes.
        /// </summary>
        public ButtonBase IncreaseButton
        {
            get { return upButton; }
            set
            {
                if (upButton != null)
                {
                    upButton.Click -= OnButtonClick;
                }
                upButton = value;
                if (upButton != null)
                {
                    upButton.Click += OnButtonClick;
                }
            }
        }

        private ButtonBase downButton;
        /// <summary>
        /// This setter uses the same unsubscribe-then-subscribe pattern as IncreaseButton.
        /// </summary>
        public ButtonBase DecreaseButton
        {
            get { return downButton; }
            set
            {
                if (downButton != null)
                {
                    downButton.Click -= OnButtonClick;
                }
                downButton = value;
                if (downButton != null)
                {
                    downButton.Click += OnButtonClick;
                }
            }
        }

        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof (object), typeof (UpDownBase),
                                        new PropertyMetadata((object) null, OnContentPropertyChanged));

        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// This callback forwards the old and new values to OnContentChanged, which does nothing
        /// unless overridden.
        /// </summary>
        private static void OnContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDownBase = d as UpDownBase;
            upDownBase.OnContentChanged(e.OldValue, e.NewValue);
        }

        /// <summary>
        /// The timer is one-shot, because timer_Tick stops it after its first tick.
        /// </summary>
        internal DispatcherTimer timer = new DispatcherTimer();

        public UpDownBase()
        {
            DefaultStyleKey = typeof(UpDownBase);
            // This sets the 200 ms delay between an IsOpacityIncreased change and the matching
            // completion hook.
            timer.Interval = new TimeSpan(0, 0, 0, 0, 200);
            timer.Tick += new EventHandler(timer_Tick);
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // The property is read at tick time: true runs the increase hook and false runs the
            // decrease hook.
            if (IsOpacityIncreased)
            {
                OnIncreaseAnimationCompleted(EventArgs.Empty);
            }
            else
            {
                OnDecreaseAnimationCompleted(EventArgs.Empty);
            }
            // Stopping here makes each Start yield a single tick.
            timer.Stop();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            IncreaseButton = GetTemplateChild(ElementIncreaseButtonName) as ButtonBase;
            DecreaseButton = GetTemplateChild(ElementDecreaseButtonName) as ButtonBase;
            // The template must supply both named parts. Making the buttons non-focusable keeps a
            // click on them from taking keyboard focus.
            IncreaseButton.Focusable = false;
            DecreaseButton.Focusable = false;
            IncreaseButton.IsTabStop = false;
            DecreaseButton.IsTabStop = false;

            // Applies the current ValidSpinDirection to the newly found buttons.
            SetButtonUsage();

            FrameworkElement element =
                VisualTreeHelper.GetChild(this, 0) as FrameworkElement;
            Grid buttonsContainer = GetTemplateChild("ButtonsContainer") as Grid;
            if (buttonsContainer != null)
            {
                buttonsContainer.Loaded += ButtonsContainer_Loaded;
            }
            if (element != null && !DesignerProperties.GetIsInDesignMode(this))
            {
                // This requires the template's first trigger to have a BeginStoryboard as both its
                // first enter action and its first exit action.
                ExpandStoryboard = ((this.Template.Triggers[0].EnterActions[0] as BeginStoryboard)).Storyboard;
                CollapseStoryboard = ((this.Template.Triggers[0].ExitActions[0] as BeginStoryboard)).Storyboard;
            }
        }

        void ButtonsContainer_Loaded(object sender, RoutedEventArgs e)
        {
        }

        void CollapseStoryboard_Completed(object sender, EventArgs e)
        {
            OnDecreaseAnimationCompleted(e);
        }

        void ExpandStoryboard_Completed(object sender, EventArgs e)
        {
            OnIncreaseAnimationCompleted(e);
        }

        /// <summary>
        /// Override this to react to Content changes. It is called from the property-changed
        /// callback.
        /// </summary>
        protected virtual void OnContentChanged(object oldValue, object newValue)
        {
        }

        private void OnButtonClick(object sender, RoutedEventArgs e)
        {
            // Any sender other than IncreaseButton counts as Decrease.
            UpDownDirection direction = (sender == IncreaseButton) ? UpDownDirection.Increase : UpDownDirection.Decrease;
            OnSpin(new UpDownEventArgs(direction));
        }

        /// <summary>
        /// A disabled button lets the mouse-up reach this control. If the pointer lies strictly
        /// inside a disabled button's bounds, the event is marked handled. For example, with a
        /// 20x10 button, the point (5,5) is inside, but (0,5), on the edge, is not.
        /// </summary>
        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            Point point;
            if (IncreaseButton != null && !IncreaseButton.IsEnabled)
            {
                point = e.GetPosition(IncreaseButton);
                if (point.X > 0 && point.X < IncreaseButton.ActualWidth && point.Y > 0 && point.Y < IncreaseButton.ActualHeight)
                {
                    e.Handled = true;
                }
            }
            if (DecreaseButton != null && !DecreaseButton.IsEnabled)
            {
                point = e.GetPosition(DecreaseButton);
                if (point.X > 0 && point.X < DecreaseButton.ActualWidth && point.Y > 0 && point.Y < DecreaseButton.ActualHeight)
                {
                    e.Handled = true;
                }
            }
        }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
        }

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Keeps button enablement in step with the newly allowed directions.
        /// </summary>
        protected override void OnValidSpinDirectionChanged(SpinDirections oldValue, SpinDirections newValue)
        {
            base.OnValidSpinDirectionChanged(oldValue, newValue);
            SetButtonUsage();
        }

        /// <summary>
        /// This is an empty hook, called from timer_Tick when IsOpacityIncreased is true.
        /// </summary>
        protected virtual void OnIncreaseAnimationCompleted(EventArgs args)
        {
        }

        /// <summary>
        /// This hook collapses the Grid that directly parents IncreaseButton, so the template must
        /// place that button inside a Grid.
        /// </summary>
        protected virtual void OnDecreaseAnimationCompleted(EventArgs args)
        {
            (IncreaseButton.Parent as Grid).Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Each button is enabled only when its flag is set in ValidSpinDirection. For example,
        /// Increase alone enables IncreaseButton and disables DecreaseButton, and a null button is
        /// skipped.
        /// </summary>
        private void SetButtonUsage()
        {
            if (IncreaseButton != null)
            {
                IncreaseButton.IsEnabled = (ValidSpinDirection & SpinDirections.Increase) == SpinDirections.Increase;
            }
            if (DecreaseButton != null)
            {
                DecreaseButton.IsEnabled = (ValidSpinDirection & SpinDirections.Decrease) == SpinDirections.Decrease;
            }
        }
    }
}
