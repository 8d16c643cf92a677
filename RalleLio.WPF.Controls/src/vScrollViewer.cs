/*
 * Scroll viewer that sends every scroll request through its template's scroll bars and then moves
 * the visible offset toward the bar's value over time instead of jumping. A preview command
 * handler and the mouse-wheel override change a bar's Value, and its ValueChanged handler stores
 * that value as the target offset, whose setter calls AnimateScroller. AnimateScroller either
 * writes the target straight into the VerticalScrollPosition or HorizontalScrollPosition
 * dependency property or runs one shared storyboard on it. That property's change callback then
 * calls the base ScrollToVerticalOffset or ScrollToHorizontalOffset. OnApplyTemplate must run
 * first, since the bar fields it sets are used without null checks.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xaml;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents vScrollViewer control.
    /// </summary>
    [DefaultEvent("ScrollChangedEvent"), Localizability(LocalizationCategory.Ignore), TemplatePart(Name = "PART_VerticalScrollBar", Type = typeof(ScrollBar)), TemplatePart(Name = "PART_HorizontalScrollBar", Type = typeof(ScrollBar)), TemplatePart(Name = "PART_ScrollContentPresenter", Type = typeof(ScrollContentPresenter))]
    public class vScrollViewer : ScrollViewer
    {
        #region Private
        /// <summary>
        /// Reset to false at the start of each command in OnScrollCommand and set to true by the
        /// vertical branches.
        /// </summary>
        private bool isVerticalCommand = false;
        /// <summary>
        /// Template parts found in OnApplyTemplate; their Value is the scroll destination, which
        /// can run ahead of the visible offset while an animation plays.
        /// </summary>
        private ScrollBar hScrollBar;
        private ScrollBar vScrollBar;
        /// <summary>
        /// Last destination handed to AnimateScroller; the Target setters compare against it, so an
        /// unchanged value does not restart the animation.
        /// </summary>
        private double targetVerticalOffset = 0;
        private double targetHorizontalOffset = 0;
        /// <summary>
        /// One storyboard serves both axes; each AnimateScroller call stops and empties it before
        /// adding the new animation, so starting a horizontal scroll ends any vertical one still
        /// playing.
        /// </summary>
        private Storyboard storyBoard = new Storyboard();
        /// <summary>
        /// True only while AnimateScroller stops the storyboard and restores the position;
        /// OnScrollCommand ignores commands during that window.
        /// </summary>
        private bool ignoreScroll = false;
        /// <summary>
        /// Time and rate of the previous bar change, kept by ThrottleScroll; scrollVelocity is in
        /// offset units per second.
        /// </summary>
        private DateTime tLastScroll = DateTime.Now;
        private double scrollVelocity = 1.0;
        #endregion

        #region Dependency Properties
        /// <summary>
        /// The scroll animation time
        /// </summary>
        public static readonly DependencyProperty ScrollAnimationTimeProperty =
            DependencyProperty.Register("ScrollAnimationTime", typeof(TimeSpan), typeof(vScrollViewer), new PropertyMetadata(new TimeSpan(0, 0, 0, 0, 500)));

        /// <summary>
        /// The scroll animation mode
        /// </summary>
        public static readonly DependencyProperty ScrollAnimationModeProperty =
            DependencyProperty.Register("ScrollAnimationMode", typeof(ScrollAnimationModes), typeof(vScrollViewer), new PropertyMetadata(ScrollAnimationModes.DEFAULT));

        /// <summary>
        /// The vertical scroll position
        /// </summary>
        public static readonly DependencyProperty VerticalScrollPositionProperty =
            DependencyProperty.Register("VerticalScrollPosition", typeof(double), typeof(vScrollViewer), new PropertyMetadata(0.0, OnVerticalScrollPositionChanged));

        /// <summary>
        /// The horizontal scroll position
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollPositionProperty =
            DependencyProperty.Register("HorizontalScrollPosition", typeof(double), typeof(vScrollViewer), new PropertyMetadata(0.0, OnHorizontalScrollPositionChanged));
        #endregion

        /// <summary>
        /// Gets or sets the duration of the scroll animation
        /// </summary>
        [Category("Scrolling"), Description("Gets or sets the duration of the scroll animation.")]
        public TimeSpan ScrollAnimationTime
        {
            get
            {
                return (TimeSpan)GetValue(ScrollAnimationTimeProperty);
            }
            set
            {
                // Equal values return early so no property change is raised; values under 200 ms
                // make AnimateScroller jump instead of animate.
                if ((TimeSpan)GetValue(ScrollAnimationTimeProperty) == value)
                    return;
                SetValue(ScrollAnimationTimeProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the scroll animation mode
        /// </summary>
        [Category("Scrolling"), Description("Gets or sets the scroll animation mode.")]
        public ScrollAnimationModes ScrollAnimationMode
        {
            get
            {
                return (ScrollAnimationModes)GetValue(ScrollAnimationModeProperty);
            }
            set
            {
                // The mode is read on every AnimateScroller call and every command, so a change
                // takes effect from the next scroll on.
                if ((ScrollAnimationModes)GetValue(ScrollAnimationModeProperty) == value)
                    return;
                SetValue(ScrollAnimationModeProperty, value);
            }
        }


        /// <summary>
        /// Destination of the vertical scroll; a changed value calls AnimateScroller(true) at once,
        /// so assigning it starts the scroll.
        /// </summary>
        internal double TargetVerticalOffset
        {
            get
            {
                return targetVerticalOffset;
            }
            set
            {
                if (targetVerticalOffset == value)
                    return;
                targetVerticalOffset = value;
                AnimateScroller(true);

            }
        }

        /// <summary>
        /// Horizontal counterpart of TargetVerticalOffset; a changed value starts
        /// AnimateScroller(false).
        /// </summary>
        internal double TargetHorizontalOffset
        {
            get
            {
                return targetHorizontalOffset;
            }
            set
            {
                if (targetHorizontalOffset == value)
                    return;
                targetHorizontalOffset = value;
                AnimateScroller(false);
            }
        }

        /// <summary>
        /// Runs on every change of HorizontalScrollPosition, whether set directly or by each
        /// animation frame, and moves the base viewer's offset to the new value; when the offset
        /// already matches, no scroll is requested.
        /// </summary>
        private static void OnHorizontalScrollPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            vScrollViewer gs = (vScrollViewer)d;
            if (gs.HorizontalOffset == gs.HorizontalScroll)
                return;
            gs.ScrollToHorizontalOffset(gs.HorizontalScroll);
        }

        /// <summary>
        /// Vertical counterpart of the horizontal callback; this is where each animated value
        /// reaches the base viewer's VerticalOffset.
        /// </summary>
        private static void OnVerticalScrollPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            vScrollViewer gs = (vScrollViewer)d;
            if (gs.VerticalOffset == gs.VerticalScroll)
                return;
            gs.ScrollToVerticalOffset(gs.VerticalScroll);
        }

        /// <summary>
        /// Wrapper over HorizontalScrollPositionProperty; the storyboard animates the dependency
        /// property itself, and Browsable(false) keeps the wrapper out of property grids.
        /// </summary>
        [Browsable(false)]
        internal double HorizontalScroll
        {
            get { return (double)GetValue(HorizontalScrollPositionProperty); }
            set { SetValue(HorizontalScrollPositionProperty, value); }
        }

        [Browsable(false)]
        internal double VerticalScroll
        {
            get { return (double)GetValue(VerticalScrollPositionProperty); }
            set { SetValue(VerticalScrollPositionProperty, value); }
        }

        /// <summary>
        /// Gets the vertical value
        /// </summary>
        /// <returns>The vertical value</returns>
        public double GetVerticalValue()
        {
            // Returns the bar's Value, which is the destination rather than the offset shown while
            // an animation runs; vScrollBar stays null until OnApplyTemplate.
            return this.vScrollBar.Value;
        }

        /// <summary>
        /// Gets the horizontal value
        /// </summary>
        /// <returns>The horizontal value</returns>
        public double GetHorizontalValue()
        {
            return this.hScrollBar.Value;
        }

        /// <summary>
        /// Sets the vertical value
        /// </summary>
        /// <param name="value">The vertical value that must be set</param>
        public void SetVerticalValue(double value)
        {
            // In-range values are written as given and out-of-range ones are clamped below.
            // Example: with Minimum 0 and Maximum 300, 350 becomes 300 and -5 becomes 0. NaN
            // passes none of the comparisons and leaves Value unchanged. The write raises
            // ValueChanged, which starts the scroll.
            if(value >= vScrollBar.Minimum && value <= vScrollBar.Maximum)
            this.vScrollBar.Value = value;

            if (value < this.vScrollBar.Minimum)
            {
                this.vScrollBar.Value = this.vScrollBar.Minimum;
            }
            else if (value > this.vScrollBar.Maximum)
            {
                this.vScrollBar.Value = this.vScrollBar.Maximum;
            }
        }

        /// <summary>
        /// Sets the horizontal value
        /// </summary>
        /// <param name="value">The horizontal value that must be set</param>
        public void SetHorizontalValue(double value)
        {
            // Same clamping as SetVerticalValue, applied to the horizontal bar.
            if (value >= hScrollBar.Minimum && value <= hScrollBar.Maximum)
                this.hScrollBar.Value = value;

            if (value < this.hScrollBar.Minimum)
            {
                this.hScrollBar.Value = this.hScrollBar.Minimum;
            }
            else if (value > this.hScrollBar.Maximum)
            {
                this.hScrollBar.Value = this.hScrollBar.Maximum;
            }
        }
  

        // Must be called from UI thread
        private void AnimateScroller(bool isVertical)
        {

            // Runs on every call, before the mode is looked at.
            Licensing.LICheck(this);

            // Jumps instead of animating when animation is off or too short: with the default 500
            // ms the storyboard runs, with 150 ms the position property is set directly and its
            // change callback scrolls at once.
            if (ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION || ScrollAnimationTime.TotalMilliseconds < 200)
            {
                if (isVertical)
                {
                    VerticalScroll = TargetVerticalOffset;
                }
                else
                {
                    HorizontalScroll = TargetHorizontalOffset;
                }
                return;
            }
            try
            {
                // This is the value written to the position property before the new animation is
                // built. It is the current, possibly animated, position.
                double begin = isVertical ? VerticalScroll : HorizontalScroll;
                // Commands routed during the stop-and-restore steps below are not acted on.
                ignoreScroll = true;
                Storyboard.SetTarget(storyBoard, null);
                // Stopping removes the running animation, after which the property shows its base
                // value again; writing begin back keeps the position the old animation had
                // reached, so the new one starts from there without a jump.
                storyBoard.Stop();
                // Clearing leaves room for exactly the one animation built below for the current
                // axis.
                storyBoard.Children.Clear();
                if (isVertical)
                    VerticalScroll = begin;
                else
                    HorizontalScroll = begin;
                ignoreScroll = false;
                // DEFAULT uses one spline key frame with control points (0.25, 0) and (0.5, 0.7),
                // so the move starts slowly and reaches the target at ScrollAnimationTime.
                if (ScrollAnimationMode == ScrollAnimationModes.DEFAULT)
                {
                    KeySpline ks = new KeySpline();
                    ks.ControlPoint1 = new Point(0.25, 0);
                    ks.ControlPoint2 = new Point(0.5, 0.7);

                    Duration animDuration = new Duration(ScrollAnimationTime);

                    SplineDoubleKeyFrame frame = new SplineDoubleKeyFrame();
                    // The key time equals the duration, so the target is reached exactly when the
                    // animation ends.
                    frame.KeyTime = ScrollAnimationTime;
                    frame.KeySpline = ks;
                    frame.Value = isVertical ? TargetVerticalOffset : TargetHorizontalOffset;

                    DoubleAnimationUsingKeyFrames ani = new DoubleAnimationUsingKeyFrames();
                    ani.KeyFrames.Add(frame);
                    ani.Duration = animDuration;

                    storyBoard.Children.Add(ani);
                }

                else if (ScrollAnimationMode == ScrollAnimationModes.SMOOTH_SCROLL)
                {
                    // SMOOTH_SCROLL runs a linear animation from the position just restored to the
                    // target. Example: from 100 to 164 over 500 ms moves 0.128 units per
                    // millisecond.
                    DoubleAnimation ani = new DoubleAnimation();
                    ani.Duration = ScrollAnimationTime;
                    ani.From = isVertical ? VerticalScroll : HorizontalScroll;
                    ani.To = isVertical ? TargetVerticalOffset : TargetHorizontalOffset;
                    storyBoard.Children.Add(ani);
                }
                // Targeting this viewer and the axis's position property makes each frame pass
                // through the change callbacks above, which scroll the base viewer.
                Storyboard.SetTarget(storyBoard, this);
                Storyboard.SetTargetProperty(storyBoard, new PropertyPath(isVertical ? vScrollViewer.VerticalScrollPositionProperty : vScrollViewer.HorizontalScrollPositionProperty));
                storyBoard.Begin();
            }
            catch (Exception)
            {
            }
        }


        #region UI
        /// <summary>
        /// Called when the template is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Parts are looked up after the base template is applied; the code after this assumes
            // both scroll bars exist.
            base.OnApplyTemplate();
            hScrollBar = this.GetTemplateChild("PART_HorizontalScrollBar") as ScrollBar;
            vScrollBar = this.GetTemplateChild("PART_VerticalScrollBar") as ScrollBar;

            // Bar value changes feed UpdateTargetScrollOffsets, the single entry into the
            // animation path.
            vScrollBar.ValueChanged += new RoutedPropertyChangedEventHandler<double>(vScrollBar_ValueChanged);
            hScrollBar.ValueChanged += new RoutedPropertyChangedEventHandler<double>(hScrollBar_ValueChanged);

            // Fixed steps replace whatever the template set: 16 per line or wheel notch and 64 per
            // page, on both bars.
            vScrollBar.LargeChange = 64;
            vScrollBar.SmallChange = 16;
            hScrollBar.LargeChange = 64;
            hScrollBar.SmallChange = 16;

            ExecutedRoutedEventHandler eventHandler = new ExecutedRoutedEventHandler(OnScrollCommand);
            // A preview handler sees each command before the base class does, so OnScrollCommand
            // can move the bars and mark the command handled first.
            CommandManager.AddPreviewExecutedHandler(this, eventHandler);

            try
            {
                // Loads the shared theme dictionary named by the pack URI and applies its
                // RalleLioScrollViewer style only when no Style is set, so a caller's style wins;
                // a failed load is caught and ignored.
                ResourceDictionary vibDictionary = new ResourceDictionary();
                vibDictionary.Source = new Uri("/RalleLio.WPF.Utilities;component/Themes/Generic.xaml", UriKind.Relative);

                Style style = vibDictionary["RalleLioScrollViewer"] as Style;
                if (style != null && this.Style == null)
                    this.Style = style;
            }
            catch (Exception)
            {
            }
         }

        /// <summary>
        /// Records how fast the bar moves and returns newValue unchanged. Example: a 64-unit step
        /// 0.5 s after the last one gives 128 units per second. A gap over 1000 s counts as 1 s,
        /// and a zero gap keeps the previous velocity.
        /// </summary>
        double ThrottleScroll(double newValue, double oldValue)
        {
            double delta = Math.Abs(newValue - oldValue);
            TimeSpan tdelta = DateTime.Now - tLastScroll;
            // The time stamp is refreshed on every call, so the next gap is measured from here.
            tLastScroll = DateTime.Now;

            if (tdelta.TotalMilliseconds > 0)
            {
                if (tdelta.TotalSeconds > 1000)
                {
                    tdelta = TimeSpan.FromSeconds(1.0);
                }
                scrollVelocity = delta / tdelta.TotalSeconds;
            }
            return newValue;

        }

        /// <summary>
        /// Copies the bar's current Value into the matching target offset, whose setter starts the
        /// animation; isThrottleAllowed only decides whether ThrottleScroll records the velocity
        /// first, since it returns the bar value either way.
        /// </summary>
        private void UpdateTargetScrollOffsets(bool isThrottleAllowed, bool isVerticalScroll)
        {
            if(!isVerticalScroll)
            {
                double newValue = isThrottleAllowed ? ThrottleScroll(hScrollBar.Value, TargetHorizontalOffset) : hScrollBar.Value;

                    if (TargetHorizontalOffset != newValue)
                    {
                        TargetHorizontalOffset = newValue;
                        return;
                    }

            }
            else
            {
                double newValue = isThrottleAllowed ? ThrottleScroll(vScrollBar.Value, TargetVerticalOffset) : vScrollBar.Value;

                    if (TargetVerticalOffset != newValue)
                    {
                        TargetVerticalOffset = newValue;
                    }
                }
        }

        /// <summary>
        /// Both bar handlers ignore the event arguments and read the bar's Value directly.
        /// </summary>
        private void hScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateTargetScrollOffsets(true, false);
        }

        private void vScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateTargetScrollOffsets(true, true);
        }

        /// <summary>
        /// Replaces the base wheel handling: only the sign of Delta counts, and each notch moves
        /// the vertical bar by SmallChange. Example: Delta -120 adds 16 and Delta 120 subtracts 16,
        /// with the bar keeping Value inside its range.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            if (e.Delta < 0)
            {
                vScrollBar.Value += vScrollBar.SmallChange;
                return;
            }
            vScrollBar.Value -= vScrollBar.SmallChange;
        }
  
        /// <summary>
        /// Called when a scroll command is executed
        /// </summary>
        /// <param name="target">The target <see cref="vScrollViewer"/></param>
        /// <param name="args">The command arguments</param>
        private static void OnScrollCommand(Object target, ExecutedRoutedEventArgs args)
        {
            // The handler is registered only on the viewer itself in OnApplyTemplate, so the cast
            // yields that viewer.
            vScrollViewer viewer = target as vScrollViewer;

            // Commands arriving while AnimateScroller restores the position are left unhandled.
            if (viewer.ignoreScroll)
                return;
           

            viewer.isVerticalCommand = false;

            // Every branch moves a scroll bar, whose ValueChanged starts the animated scroll; only
            // in NO_ANIMATION is the base ScrollViewer method also called, so the content moves at
            // once.
            if (args.Command == ScrollBar.LineLeftCommand)
            {
                // Horizontal steps use the vertical bar's SmallChange and LargeChange, which
                // OnApplyTemplate sets to the same 16 and 64 as the horizontal bar.
                viewer.hScrollBar.Value -= viewer.vScrollBar.SmallChange;
                {
                    if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                        ((ScrollViewer)target).LineLeft();
                }

            }

            //LineRight
            else if (args.Command == ScrollBar.LineRightCommand)
            {
                viewer.hScrollBar.Value += viewer.vScrollBar.SmallChange;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).LineRight();
            }

            //PageLeft 
            else if (args.Command == ScrollBar.PageLeftCommand)
            {
                viewer.hScrollBar.Value -= viewer.vScrollBar.LargeChange;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).PageLeft();
            }

            //PageRight 
            else if (args.Command == ScrollBar.PageRightCommand)
            {
                viewer.hScrollBar.Value += viewer.vScrollBar.LargeChange;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).PageRight();
            }

            //LineUp 
            else if (args.Command == ScrollBar.LineUpCommand)
            {
                viewer.isVerticalCommand = true;
                viewer.vScrollBar.Value -= viewer.vScrollBar.SmallChange;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).LineUp();
            }

            //LineDown
            else if (args.Command == ScrollBar.LineDownCommand)
            {
                viewer.isVerticalCommand = true;
                viewer.vScrollBar.Value += viewer.vScrollBar.SmallChange;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).LineDown();
            }

            //PageUp 
            else if (args.Command == ScrollBar.PageUpCommand || args.Command == ComponentCommands.ScrollPageUp)
            {
                viewer.isVerticalCommand = true;
                viewer.vScrollBar.Value -= viewer.vScrollBar.LargeChange;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).PageUp();
            }

            //PageDown 
            else if (args.Command == ScrollBar.PageDownCommand || args.Command == ComponentCommands.ScrollPageDown)
            {
                viewer.isVerticalCommand = true;
                viewer.vScrollBar.Value += viewer.vScrollBar.LargeChange;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).PageDown();
            }

            //ScrollToEnd 
            else if (args.Command == ScrollBar.ScrollToEndCommand)
            {
                viewer.isVerticalCommand = true;
                // End and Home move only the vertical bar: End to Maximum, Home to 0.
                viewer.vScrollBar.Value = viewer.vScrollBar.Maximum;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).ScrollToEnd();
            }

            //ScrollToHome 
            else if (args.Command == ScrollBar.ScrollToHomeCommand)
            {
                viewer.isVerticalCommand = true;
                viewer.vScrollBar.Value = 0;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).ScrollToHome();
            }

            //ScrollToLeftEnd 
            else if (args.Command == ScrollBar.ScrollToLeftEndCommand)
            {
                // Left and right ends move only the horizontal bar, to 0 or to its Maximum.
                viewer.hScrollBar.Value = 0;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).ScrollToLeftEnd();
            }

            //ScrollToRightEnd 
            else if (args.Command == ScrollBar.ScrollToRightEndCommand)
            {
                viewer.hScrollBar.Value = viewer.hScrollBar.Maximum;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).ScrollToRightEnd();
            }

            //ScrollToTop 
            else if (args.Command == ScrollBar.ScrollToTopCommand)
            {
                viewer.isVerticalCommand = true;
                viewer.vScrollBar.Value = 0;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).ScrollToTop();
            }

            //ScrollToBottom 
            else if (args.Command == ScrollBar.ScrollToBottomCommand)
            {
                viewer.isVerticalCommand = true;
                viewer.vScrollBar.Value = viewer.vScrollBar.Maximum;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                    ((ScrollViewer)target).ScrollToBottom();
            }

            //ScrollToHorizontalOffset 
            else if (args.Command == ScrollBar.ScrollToHorizontalOffsetCommand && args.Parameter is Double)
            {
                // This branch is taken only when the parameter is a double; other parameters fall
                // through and the command is left unhandled.
                viewer.hScrollBar.Value = (double)args.Parameter;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                {
                    ((ScrollViewer)target).ScrollToHorizontalOffset((double)args.Parameter);
                }
            }

            //ScrollToVerticalOffset 
            else if (args.Command == ScrollBar.ScrollToVerticalOffsetCommand && args.Parameter is Double)
            {
                // The bar keeps Value inside its range, so a parameter past Maximum scrolls only
                // to Maximum.
                viewer.isVerticalCommand = true;
                viewer.vScrollBar.Value = (double)args.Parameter;
                if (viewer.ScrollAnimationMode == ScrollAnimationModes.NO_ANIMATION)
                {
                    ((ScrollViewer)target).ScrollToVerticalOffset((double)args.Parameter);
                }
            }
            else
                return;

            // Every command matched above is marked handled. This stops further routing.
            args.Handled = true;
        }
        #endregion
    }
}
