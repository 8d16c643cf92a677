/*
 * Hosts content in a templated control and scrolls it through the IPanelScrollInfo held in
 * ScrollInfo, using up to two horizontal and two vertical ScrollElement bars taken from the
 * template. Keyboard keys, bar Scroll events and the Line, Page and ScrollTo methods all become
 * ScrollEventArgs. HandleHorizontalScroll or HandleVerticalScroll turn those into ScrollInfo
 * calls, clamped against the cached scrollable size. InvalidateScrollInfo copies the scroll info's
 * offsets, viewports and extents into cached fields and dependency properties, moves the bars and
 * raises ScrollChanged. MeasureOverride decides which Auto bars are shown, and OnApplyTemplate and
 * the Loaded handler wire the parts together and force a layout followed by a sync.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// The named parts are looked up with "as" in OnApplyTemplate, so a template may leave out any
    /// of them or give one the wrong type; that part is then null and the code skips it.
    /// </summary>
    [TemplatePart(Name = "VerticalTopScrollBar", Type = typeof(ScrollElement))]
    [TemplatePart(Name = "VerticalBottomScrollBar", Type = typeof(ScrollElement))]
    [TemplatePart(Name = "ScrollContentPresenter", Type = typeof(PanelContentPresenter))]
    [TemplatePart(Name = "HorizontalLeftScrollBar", Type = typeof(ScrollElement))]
    [TemplatePart(Name = "HorizontalRightScrollBar", Type = typeof(ScrollElement))]
    public sealed class ScrollablePanel : ContentControl
    {
        #region Constants

        internal const double mouseWheelDelta = 48.0;

        internal const double scrollLineDelta = 16.0;

        #endregion Constants

        #region Public properties

        /// <summary>
        /// Backed by AccelerationMaxStepProperty with a default of 3; this class stores the value
        /// but has no change callback or range check for it.
        /// </summary>
        public double AccelerationMaxStep {
            get { return (double)GetValue(AccelerationMaxStepProperty); }
            set { SetValue(AccelerationMaxStepProperty, value); }
        }

        /// <summary>
        /// Backed by DelayProperty with a default of 10; OnDelayPropertyChanged rejects negative
        /// values, while 0 is accepted.
        /// </summary>
        public int Delay {
            get { return (int)GetValue(DelayProperty); }
            set { SetValue(DelayProperty, value); }
        }

        /// <summary>
        /// Backed by IntervalProperty with a default of 10; OnIntervalPropertyChanged rejects 0 and
        /// negative values, so 1 is the smallest accepted value.
        /// </summary>
        public int Interval {
            get { return (int)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        /// <summary>
        /// Runs after Delay changes; for example, setting -1 makes the SetValue call in the Delay
        /// setter throw ArgumentException back to the caller.
        /// </summary>
        static void OnDelayPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            int delay = (int)e.NewValue;

            if (delay < 0) {
                throw new ArgumentException("Out of Range");
            }
        }

        /// <summary>
        /// Unlike the Delay check, this one also rejects 0, so Interval = 0 throws
        /// ArgumentException from SetValue.
        /// </summary>
        static void OnIntervalPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            int interval = (int)e.NewValue;

            if (interval <= 0) {
                throw new ArgumentException("Out of Range");
            }
        }

        static void OnScrollTypePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) { }

        /// <summary>
        /// Backed by ScrollTypeProperty with a default of ScrollType.Hover; its change callback has
        /// an empty body, so a change triggers no work here.
        /// </summary>
        public ScrollType ScrollType {
            get { return (ScrollType)GetValue(ScrollTypeProperty); }
            set { SetValue(ScrollTypeProperty, value); }
        }

        #endregion

        #region CLR Events
        /// <summary>
        /// Receives the new horizontal and vertical offsets, in that order.
        /// </summary>
        internal delegate void ScrollChangedDelegate(double xOffset, double yOffset);
        /// <summary>
        /// Raised only at the end of InvalidateScrollInfo, and only when at least one cached
        /// offset, viewport, extent or scrollable size changed during that call.
        /// </summary>
        internal event ScrollChangedDelegate ScrollChanged;
        #endregion

        #region Methods

        /// <summary>
        /// Returns true when this panel has no local value for the property, so its current value
        /// comes from a style, inheritance or the default rather than from a direct assignment.
        /// </summary>
        internal bool CanForwardPropertyValue(DependencyProperty property) {
            return ReadLocalValue(property) == DependencyProperty.UnsetValue;
        }

        /// <summary>
        /// Helper to get the HorizontalScrollBarVisibility property.
        /// </summary>
        /// <param name="element">Element to get the property value from.</param>
        /// <returns></returns>
        public static ScrollBarVisibility GetHorizontalScrollBarVisibility(DependencyObject element) {
            // Reads the attached value from any DependencyObject, not only from a ScrollablePanel;
            // a null element throws before GetValue is reached.
            if (element == null) {
                throw new ArgumentNullException("element");
            }
            return (ScrollBarVisibility)element.GetValue(ScrollablePanel.HorizontalScrollBarVisibilityProperty);
        }

        /// <summary>
        /// Helper to get the VerticalScrollBarVisibility property.
        /// </summary>
        /// <param name="element">Element to get the property value from.</param>
        /// <returns></returns>
        public static ScrollBarVisibility GetVerticalScrollBarVisibility(DependencyObject element) {
            if (element == null) {
                throw new ArgumentNullException("element");
            }
            return (ScrollBarVisibility)element.GetValue(ScrollablePanel.VerticalScrollBarVisibilityProperty);
        }

        /// <summary>
        /// Handle a horizontal scroll event.
        /// </summary>
        /// <param name="e">Event.</param>
        private void HandleHorizontalScroll(ScrollEventArgs e) {
            // With no scroll info attached, every horizontal scroll request is dropped without
            // error.
            if (ScrollInfo == null)
                return;

            // The offset is read before any ScrollInfo call. For line and page steps the target
            // keeps this value, so when it already lies inside the range the comparison below
            // finds no difference and ScrollInfo's own step stands.
            double hOffset = ScrollInfo.HorizontalOffset;
            double targetHorizontal = hOffset;

            switch (e.ScrollEventType) {
                case ScrollEventType.SmallDecrement:
                    ScrollInfo.LineLeft();
                    break;
                case ScrollEventType.SmallIncrement:
                    ScrollInfo.LineRight();
                    break;
                case ScrollEventType.LargeDecrement:
                    ScrollInfo.PageLeft();
                    break;
                case ScrollEventType.LargeIncrement:
                    ScrollInfo.PageRight();
                    break;
                // Dragging or dropping the thumb gives an absolute position in e.NewValue; the
                // position is clamped below before it is applied.
                case ScrollEventType.ThumbPosition:
                case ScrollEventType.ThumbTrack:
                    targetHorizontal = e.NewValue;
                    break;
                // First and Last use the extreme doubles so that the clamp turns them into 0 and
                // ScrollableWidth, whatever the content size is.
                case ScrollEventType.First:
                    targetHorizontal = double.MinValue;
                    break;
                case ScrollEventType.Last:
                    targetHorizontal = double.MaxValue;
                    break;
            }

            // Clamp to [0..ScrollableWidth] range.
            targetHorizontal = Math.Max(targetHorizontal, 0.0);
            // ScrollableWidth comes from the cached extent and viewport fields. With extent 1000
            // and viewport 300 it is 700, so Last gives min(700, MaxValue) = 700, a thumb value of
            // 850 also gives 700, and -20 becomes 0 through the Max above.
            targetHorizontal = Math.Min(ScrollableWidth, targetHorizontal);

            // Setting the offset only when the two values are not reported as close avoids a
            // redundant SetHorizontalOffset call. Event types not handled in the switch, such as
            // EndScroll, leave the target at the current offset and do nothing.
            if (!DoubleUtil.AreClose(hOffset, targetHorizontal)) {
                ScrollInfo.SetHorizontalOffset(targetHorizontal);
            }
        }

        /// <summary>
        /// Helper function that makes programmatically calls to the IScrollInfo
        /// interface, emulating scroll bar events.
        /// </summary>
        /// <param name="orientation">Orientation of the scrolling event.</param>
        /// <param name="e">Event args for special scroll bar routed event.</param>
        private void HandleScroll(Orientation orientation, ScrollEventArgs e) {
            // Used by OnKeyDown, whose key mapping produces an orientation as well as an event
            // type.
            if (orientation == Orientation.Horizontal) {
                HandleHorizontalScroll(e);
            } else {
                HandleVerticalScroll(e);
            }
        }

        /// <summary>
        /// Handle a vertical scroll event.
        /// </summary>
        /// <param name="e">Event.</param>
        private void HandleVerticalScroll(ScrollEventArgs e) {
            // Mirrors HandleHorizontalScroll on the vertical axis: line and page steps are
            // delegated to ScrollInfo, and absolute targets are clamped to [0..ScrollableHeight].
            if (ScrollInfo == null)
                return;

            double vOffset = ScrollInfo.VerticalOffset;
            double targetVertical = vOffset;

            switch (e.ScrollEventType) {
                case ScrollEventType.SmallDecrement:
                    ScrollInfo.LineUp();
                    break;
                case ScrollEventType.SmallIncrement:
                    ScrollInfo.LineDown();
                    break;
                case ScrollEventType.LargeDecrement:
                    ScrollInfo.PageUp();
                    break;
                case ScrollEventType.LargeIncrement:
                    ScrollInfo.PageDown();
                    break;
                case ScrollEventType.ThumbPosition:
                case ScrollEventType.ThumbTrack:
                    targetVertical = e.NewValue;
                    break;
                case ScrollEventType.First:
                    targetVertical = double.MinValue;
                    break;
                case ScrollEventType.Last:
                    targetVertical = double.MaxValue;
                    break;
            }

            // Clamp to [0..ScrollableHeight] range.
            targetVertical = Math.Max(targetVertical, 0.0);
            // For example, extent 800 and viewport 500 give ScrollableHeight 300, so Last lands on
            // 300 and a thumb value of -5 lands on 0.
            targetVertical = Math.Min(ScrollableHeight, targetVertical);

            if (!DoubleUtil.AreClose(vOffset, targetVertical)) {
                ScrollInfo.SetVerticalOffset(targetVertical);
            }
        }

        /// <summary>
        /// Invalidate the scroll information, measure, and arrange.
        /// </summary>
        public void InvalidateScrollInfo() {
            // Without scroll info there is nothing to sync; the cached fields, bars and
            // ScrollChanged stay as they were.
            if (ScrollInfo == null)
                return;

            // While MeasureOverride runs, it decides bar visibility itself, so this re-check is
            // skipped to avoid invalidating measure from inside the measure pass.
            if (!inMeasure) {
                //  if scroll bar's visibility is auto, Extent and Viewport changes may
                //  require the scroll bars to be shown or hidden, so measure again

                //  verify horizontal auto scroll bar first
                double extentWidth = ScrollInfo.ExtentWidth,
                        viewportWidth = ScrollInfo.ViewportWidth;

                bool measureInvalidated = false;

                // An Auto bar needs a new measure when its state no longer fits the content. For
                // example, with the bar collapsed, an extent of 1200 and a viewport of 800 mean it
                // must appear. Equal extent and viewport match neither condition because both
                // comparisons are strict.
                if (HorizontalScrollBarVisibility == ScrollBarVisibility.Auto) {
                    if ((scrollVisibilityX == Visibility.Collapsed && extentWidth > viewportWidth) ||
                        (scrollVisibilityX == Visibility.Visible && extentWidth < viewportWidth)) {
                        InvalidateMeasure();
                        measureInvalidated = true;
                    }
                }

                // One InvalidateMeasure is enough because the next MeasureOverride re-evaluates
                // both axes, so the vertical check only runs when the horizontal one did not
                // already request it.
                if (!measureInvalidated) {
                    //  now, verify vertical auto scroll bar
                    double extentHeight = ScrollInfo.ExtentHeight,
                           viewportHeight = ScrollInfo.ViewportHeight;

                    if (VerticalScrollBarVisibility == ScrollBarVisibility.Auto) {
                        if ((scrollVisibilityY == Visibility.Collapsed && extentHeight > viewportHeight) ||
                            (scrollVisibilityY == Visibility.Visible && extentHeight < viewportHeight)) {
                            InvalidateMeasure();
                        }
                    }
                }
            }

            // Fresh values from the scroll info, compared below against the cached fields that the
            // public properties and the clamping code read.
            double computedHorizontalOffset = ScrollInfo.HorizontalOffset,
                computedVerticalOffset = ScrollInfo.VerticalOffset,
                newComputedViewportWidth = ScrollInfo.ViewportWidth,
                newComputedViewportHeight = ScrollInfo.ViewportHeight,
                newComputedExtentWidth = ScrollInfo.ExtentWidth,
                newComputedExtentHeight = ScrollInfo.ExtentHeight;

            // The rest of the method runs only when at least one of the six metrics differs from
            // its cached copy; otherwise no property is written and ScrollChanged is not raised.
            if (!(DoubleUtil.AreClose(xOffset, computedHorizontalOffset) &&
                DoubleUtil.AreClose(yOffset, computedVerticalOffset) &&
                DoubleUtil.AreClose(xViewport, newComputedViewportWidth) &&
                DoubleUtil.AreClose(yViewport, newComputedViewportHeight) &&
                DoubleUtil.AreClose(xExtent, newComputedExtentWidth) &&
                DoubleUtil.AreClose(yExtent, newComputedExtentHeight))) {
                //  grab local variables before calling any setter in order to avoid
                //  eventual changes on them in funcion chain
                double oldComputedHorizontalOffset = xOffset,
                    oldComputedVerticalOffset = yOffset,
                    oldComputedViewportWidth = xViewport,
                    oldComputedViewportHeight = yViewport,
                    oldComputedExtentWidth = xExtent,
                    oldComputedExtentHeight = yExtent,
                    oldComputedScrollableWidth = ScrollableWidth,
                    oldComputedScrollableHeight = ScrollableHeight;

                // Records whether any property was written, so the finally block updates the bars
                // and raises ScrollChanged only after a real change.
                bool fChange = false;
                try {
                    if (!DoubleUtil.AreClose(oldComputedHorizontalOffset, computedHorizontalOffset)) {
                        // The internal setter writes both the xOffset field and
                        // HorizontalOffsetProperty, which is why the old values were copied into
                        // locals first.
                        HorizontalOffset = computedHorizontalOffset;
                        fChange = true;
                    }

                    if (!DoubleUtil.AreClose(oldComputedVerticalOffset, computedVerticalOffset)) {
                        VerticalOffset = computedVerticalOffset;
                        fChange = true;
                    }

                    if (!DoubleUtil.AreClose(oldComputedViewportWidth, newComputedViewportWidth)) {
                        ViewportWidth = newComputedViewportWidth;
                        fChange = true;
                    }

                    if (!DoubleUtil.AreClose(oldComputedViewportHeight, newComputedViewportHeight)) {
                        ViewportHeight = newComputedViewportHeight;
                        fChange = true;
                    }

                    if (!DoubleUtil.AreClose(oldComputedExtentWidth, newComputedExtentWidth)) {
                        ExtentWidth = newComputedExtentWidth;
                        fChange = true;
                    }

                    if (!DoubleUtil.AreClose(oldComputedExtentHeight, newComputedExtentHeight)) {
                        ExtentHeight = newComputedExtentHeight;
                        fChange = true;
                    }

                    // The getter recomputes from the extent and viewport just written. For
                    // example, extent 1000 with viewport 300 gave 700 before; if the viewport
                    // grows to 400 this gives 600, and ScrollableWidthProperty is updated to 600
                    // for bindings.
                    double newComputedScrollableWidth = ScrollableWidth;
                    if (!DoubleUtil.AreClose(oldComputedScrollableWidth, newComputedScrollableWidth)) {
                        ScrollableWidth = newComputedScrollableWidth;
                        fChange = true;
                    }

                    double newComputedScrollableHeight = ScrollableHeight;
                    if (!DoubleUtil.AreClose(oldComputedScrollableHeight, newComputedScrollableHeight)) {
                        ScrollableHeight = newComputedScrollableHeight;
                        fChange = true;
                    }
                } finally {
                    // Runs even if a setter above throws, so the bars and listeners still see
                    // whatever offsets were stored before the failure.
                    if (fChange) {
                        // Both bars of an axis receive the same offset, and only when that offset
                        // actually moved, so a change limited to extent or viewport leaves the bar
                        // values untouched.
                        if (!DoubleUtil.AreClose(oldComputedHorizontalOffset, xOffset) && ElementLeftHorizontalScrollBar != null)
                            ElementLeftHorizontalScrollBar.Value = xOffset;

                        if (!DoubleUtil.AreClose(oldComputedHorizontalOffset, xOffset) && ElementRightHorizontalScrollBar != null)
                            ElementRightHorizontalScrollBar.Value = xOffset;

                        if (!DoubleUtil.AreClose(oldComputedVerticalOffset, yOffset) && ElementTopVerticalScrollBar != null)
                            ElementTopVerticalScrollBar.Value = yOffset;

                        if (!DoubleUtil.AreClose(oldComputedVerticalOffset, yOffset) && ElementBottomVerticalScrollBar != null)
                            ElementBottomVerticalScrollBar.Value = yOffset;

                        // The event carries the updated public offsets, which equal the xOffset
                        // and yOffset fields.
                        if (ScrollChanged != null)
                            ScrollChanged(HorizontalOffset, VerticalOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Scrolls down within content by one logical unit.
        /// </summary>
        internal void LineDown() {
            // Sends a SmallIncrement through HandleVerticalScroll, which calls
            // ScrollInfo.LineDown; the 0 passed as the new value is ignored for this event type.
            HandleVerticalScroll(new ScrollEventArgs(ScrollEventType.SmallIncrement, 0));
        }

        /// <summary>
        /// Scrolls left within content by one logical unit.
        /// </summary>
        internal void LineLeft() {
            HandleHorizontalScroll(new ScrollEventArgs(ScrollEventType.SmallDecrement, 0));
        }

        /// <summary>
        /// Scrolls right within content by one logical unit.
        /// </summary>
        internal void LineRight() {
            HandleHorizontalScroll(new ScrollEventArgs(ScrollEventType.SmallIncrement, 0));
        }

        /// <summary>
        /// Scrolls up within content by one logical unit.
        /// </summary>
        internal void LineUp() {
            HandleVerticalScroll(new ScrollEventArgs(ScrollEventType.SmallDecrement, 0));
        }

        /// <summary>
        /// Manages scrolling when the viewer owns the scrolling. The viewer will
        /// measure for its content accordingly. Extents and offsets will be set
        /// accordingly.
        /// </summary>
        /// <param name="constraint">The size that is avaialble to the control.</param>
        protected override Size MeasureOverride(Size constraint) {
            // Cleared at the start of each pass and set again only when this pass measures the
            // child a second time.
            inChildInvalidateMeasure = false;

            // The first visual child is the template root, which in a plain ContentControl is
            // usually the root element of the applied template; without a template there is no
            // child and the panel asks for zero size.
            UIElement child = VisualTreeHelper.GetChildrenCount(this) == 0 ? null : VisualTreeHelper.GetChild(this, 0) as UIElement;

            if (child == null) {
                return new Size();
            }

            // Captured before the child is measured; it is read again after the first measure, so
            // its value may differ from this one.
            IPanelScrollInfo isi = ScrollInfo;
            ScrollBarVisibility verticalVisibility = VerticalScrollBarVisibility;
            ScrollBarVisibility horizontalVisibility = HorizontalScrollBarVisibility;

            bool autoVertical = verticalVisibility == ScrollBarVisibility.Auto;
            bool autoHorizontal = horizontalVisibility == ScrollBarVisibility.Auto;

            //  computed locals indicate if control must add scroll bars in the layout.
            Visibility scrollHorizontal = (horizontalVisibility == ScrollBarVisibility.Visible) ? Visibility.Visible : Visibility.Collapsed;
            // Each pass starts from the declared settings: only ScrollBarVisibility.Visible shows
            // a bar at first, while Auto, Hidden and Disabled start collapsed. An Auto bar that is
            // no longer needed therefore disappears on the next measure.
            Visibility scrollVertical = (verticalVisibility == ScrollBarVisibility.Visible) ? Visibility.Visible : Visibility.Collapsed;

            try {
                // Tells InvalidateScrollInfo, which may run while the child is measured, not to
                // request another measure of its own.
                inMeasure = true;

                // The computed dependency property is written only when the state actually
                // changes, so unchanged passes cause no property notifications.
                if (scrollVisibilityY != scrollVertical) {
                    scrollVisibilityY = scrollVertical;

                    ComputedVerticalScrollBarVisibility = scrollVisibilityY;
                }

                if (scrollVisibilityX != scrollHorizontal) {
                    scrollVisibilityX = scrollHorizontal;

                    ComputedHorizontalScrollBarVisibility = scrollVisibilityX;
                }

                // Disabled is the only setting that forbids scrolling on an axis; Hidden still
                // lets the content scroll.
                if (isi != null) {
                    isi.CanHorizontallyScroll = (HorizontalScrollBarVisibility != ScrollBarVisibility.Disabled);
                    isi.CanVerticallyScroll = (VerticalScrollBarVisibility != ScrollBarVisibility.Disabled);
                }

                // The first measure gives the scroll info an extent and a viewport for the current
                // bar layout, which the Auto checks below compare.
                child.Measure(constraint);

                isi = ScrollInfo;

                if (isi != null) {
                    if (autoHorizontal || autoVertical) {
                        // A bar is needed only when content overflows strictly; for example, an
                        // extent width of 640 in a viewport of 600 turns on the horizontal Auto
                        // bar.
                        bool needHorizontal = autoHorizontal && isi.ExtentWidth > isi.ViewportWidth;
                        bool needVertical = autoVertical && isi.ExtentHeight > isi.ViewportHeight;

                        if (needHorizontal && (scrollVisibilityX != Visibility.Visible)) {
                            scrollVisibilityX = Visibility.Visible;

                            ComputedHorizontalScrollBarVisibility = scrollVisibilityX;
                        }

                        if (needVertical && (scrollVisibilityY != Visibility.Visible)) {
                            scrollVisibilityY = Visibility.Visible;

                            ComputedVerticalScrollBarVisibility = scrollVisibilityY;
                        }

                        // Showing a bar changes the space the content gets, so the child is
                        // invalidated and measured again, and the flag records that this second
                        // measure came from here.
                        if (needHorizontal || needVertical) {
                            inChildInvalidateMeasure = true;

                            child.InvalidateMeasure();
                            child.Measure(constraint);
                        }

                        if (autoHorizontal) {
                            // When both axes are Auto and only one bar was turned on, that bar can
                            // shrink the other viewport. For example, a vertical bar may reduce
                            // the viewport width from 500 to 483, so content 490 wide now
                            // overflows and the horizontal bar is needed as well.
                            if (autoVertical && (needHorizontal != needVertical)) {
                                bool alsoNeedHorizontal = !needHorizontal && isi.ExtentWidth > isi.ViewportWidth;
                                bool alsoNeedVertical = !needVertical && isi.ExtentHeight > isi.ViewportHeight;

                                // Only one of the two flags can be true here, because each
                                // requires its own axis to have been unneeded and exactly one axis
                                // was needed.
                                if (alsoNeedHorizontal) {
                                    if (scrollVisibilityX != Visibility.Visible) {
                                        scrollVisibilityX = Visibility.Visible;

                                        ComputedHorizontalScrollBarVisibility = scrollVisibilityX;
                                    }
                                } else if (alsoNeedVertical) {
                                    if (scrollVisibilityY != Visibility.Visible) {
                                        scrollVisibilityY = Visibility.Visible;

                                        ComputedVerticalScrollBarVisibility = scrollVisibilityY;
                                    }
                                }

                                if (alsoNeedHorizontal || alsoNeedVertical) {
                                    inChildInvalidateMeasure = true;

                                    child.InvalidateMeasure();
                                    child.Measure(constraint);
                                }
                            }
                        }
                    }
                }
            } finally {
                // Cleared even when a measure throws, so later InvalidateScrollInfo calls resume
                // their Auto re-checks.
                inMeasure = false;
            }
            // The panel reports the child's desired size as its own and adds no room for bars.
            return child.DesiredSize;
        }

        /// <summary>
        /// Gets the template items.
        /// </summary>
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            // The part names come from the public constants, which match the TemplatePart
            // attributes on the class.
            ElementScrollContentPresenter = this.GetTemplateChild(ScrollablePanel.ElementScrollContentPresenterName) as PanelContentPresenter;
            ElementLeftHorizontalScrollBar = this.GetTemplateChild(ScrollablePanel.ElementLeftHorizontalScrollBarName) as ScrollElement;
            ElementRightHorizontalScrollBar = this.GetTemplateChild(ScrollablePanel.ElementRightHorizontalScrollBarName) as ScrollElement;

            // This runs before the null check below, so it checks on its own for a template without
            // a PanelContentPresenter part.
            if (ElementScrollContentPresenter != null)
                ElementScrollContentPresenter.ScrollOwner = this;

            if (ElementRightHorizontalScrollBar != null) {
                ElementRightHorizontalScrollBar.IsButtonMouseOverChanged += ElementRightHorizontalScrollBar_IsButtonMouseOverChanged;
                // Both horizontal bars route their Scroll events to the same handler, so either
                // one moves the content.
                ElementRightHorizontalScrollBar.Scroll += (sender, e) =>
                {
                    HandleHorizontalScroll(e);
                };
            }

            if (ElementLeftHorizontalScrollBar != null) {
                ElementLeftHorizontalScrollBar.IsButtonMouseOverChanged += ElementLeftHorizontalScrollBar_IsButtonMouseOverChanged;
                ElementLeftHorizontalScrollBar.Scroll += (sender, e) =>
                {
                    HandleHorizontalScroll(e);
                };
            }

            ElementTopVerticalScrollBar = this.GetTemplateChild(ScrollablePanel.ElementTopVerticalScrollBarName) as ScrollElement;
            ElementBottomVerticalScrollBar = this.GetTemplateChild(ScrollablePanel.ElementBottomVerticalScrollBarName) as ScrollElement;

            if (ElementTopVerticalScrollBar != null) {
                ElementTopVerticalScrollBar.IsButtonMouseOverChanged += ElementTopVerticalScrollBar_IsButtonMouseOverChanged;
                ElementTopVerticalScrollBar.Scroll += (sender, e) =>
                {
                    HandleVerticalScroll(e);
                };
            }
            if (ElementBottomVerticalScrollBar != null) {
                ElementBottomVerticalScrollBar.IsButtonMouseOverChanged += ElementBottomVerticalScrollBar_IsButtonMouseOverChanged;
                ElementBottomVerticalScrollBar.Scroll += (sender, e) =>
                {
                    HandleVerticalScroll(e);
                };
            }

            if (ElementScrollContentPresenter != null) {
                // The presenter's own template is applied before HookupScrollingComponents runs,
                // which it may need for its own parts.
                ElementScrollContentPresenter.ApplyTemplate();
                ElementScrollContentPresenter.HookupScrollingComponents(this);
            }

            // The Loaded handler repeats the hookup and the layout sync after the control has
            // joined a loaded tree.
            this.Loaded += CustomScrollViewer_Loaded;
            // Forcing a synchronous layout lets the scroll info report current metrics before
            // InvalidateScrollInfo copies them into the properties and bars.
            InvalidateMeasure();
            UpdateLayout();
            InvalidateScrollInfo();
        }

        /// <summary>
        /// Copies the bar's button hover state into the presenter's IsHovered. All four handlers
        /// write the same property, so the most recent change from any bar wins.
        /// </summary>
        void ElementLeftHorizontalScrollBar_IsButtonMouseOverChanged(object sender, EventArgs e) {
            if (ElementScrollContentPresenter != null)
                ElementScrollContentPresenter.IsHovered = ElementLeftHorizontalScrollBar.IsButtonMouseOver;
        }

        void ElementRightHorizontalScrollBar_IsButtonMouseOverChanged(object sender, EventArgs e) {
            if (ElementScrollContentPresenter != null)
                ElementScrollContentPresenter.IsHovered = ElementRightHorizontalScrollBar.IsButtonMouseOver;
        }

        void ElementTopVerticalScrollBar_IsButtonMouseOverChanged(object sender, EventArgs e) {
            if (ElementScrollContentPresenter != null)
                ElementScrollContentPresenter.IsHovered = ElementTopVerticalScrollBar.IsButtonMouseOver;
        }

        void ElementBottomVerticalScrollBar_IsButtonMouseOverChanged(object sender, EventArgs e) {
            if (ElementScrollContentPresenter != null)
                ElementScrollContentPresenter.IsHovered = ElementBottomVerticalScrollBar.IsButtonMouseOver;
        }

        /// <summary>
        /// Runs the same hookup, measure, layout and sync sequence as the end of OnApplyTemplate.
        /// </summary>
        void CustomScrollViewer_Loaded(object sender, RoutedEventArgs e) {
            if (ElementScrollContentPresenter != null)
                ElementScrollContentPresenter.HookupScrollingComponents(this);
            InvalidateMeasure();
            UpdateLayout();
            InvalidateScrollInfo();
        }

        /// <summary>
        /// Responds to the KeyDown event.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);

            // Keys already handled by a child, or keys while the templated parent does the
            // scrolling, leave the event untouched for other handlers.
            if (e.Handled || TemplatedParentHandlesScrolling) {
                return;
            }

            // Control changes only Home and End: with it they act on the vertical axis, without it
            // on the horizontal one.
            bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

            Orientation orientation = Orientation.Vertical;

            // ThumbTrack serves as the "no scrolling key" marker, since no key below maps to it.
            ScrollEventType type = ScrollEventType.ThumbTrack;
            switch (e.Key) {
                case Key.Prior:
                    type = ScrollEventType.LargeDecrement;
                    break;
                case Key.Next:
                    type = ScrollEventType.LargeIncrement;
                    break;
                case Key.End:
                    // For example, End alone jumps to the right edge and Ctrl+End to the bottom,
                    // because the orientation starts as vertical.
                    if (!ctrl) orientation = Orientation.Horizontal;
                    type = ScrollEventType.Last;
                    break;
                case Key.Home:
                    if (!ctrl) orientation = Orientation.Horizontal;
                    type = ScrollEventType.First;
                    break;
                case Key.Left:
                    orientation = Orientation.Horizontal;
                    type = ScrollEventType.SmallDecrement;
                    break;
                case Key.Up:
                    type = ScrollEventType.SmallDecrement;
                    break;
                case Key.Right:
                    orientation = Orientation.Horizontal;
                    type = ScrollEventType.SmallIncrement;
                    break;
                case Key.Down:
                    type = ScrollEventType.SmallIncrement;
                    break;
            }
            // Only keys that map to a scroll are handled; all other keys stay unhandled and keep
            // bubbling.
            if (ScrollEventType.ThumbTrack != type) {
                HandleScroll(orientation, new ScrollEventArgs(type, 0.0));

                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles the left mouse button event.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);

            if (e.Handled)
                return;
            // Taking focus on a click lets the arrow and page keys reach OnKeyDown afterwards; the
            // event is marked handled only when focus was actually gained.
            if (Focus()) {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handle the change of scrollbar visibility.
        /// </summary>
        /// <param name="d">Source of the event.</param>
        /// <param name="e">Args containing the event.</param>
        static void OnScrollBarVisibilityChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            // The visibility properties are attached, so they can sit on any element, but only a
            // ScrollablePanel reacts to the change.
            ScrollablePanel scrollablePanel = d as ScrollablePanel;

            if (scrollablePanel != null) {
                if (scrollablePanel.ScrollInfo != null) {
                    // A change on either axis refreshes both flags, reading the current values of
                    // both properties from the panel.
                    scrollablePanel.ScrollInfo.CanHorizontallyScroll = scrollablePanel.HorizontalScrollBarVisibility != ScrollBarVisibility.Disabled;
                    scrollablePanel.ScrollInfo.CanVerticallyScroll = scrollablePanel.VerticalScrollBarVisibility != ScrollBarVisibility.Disabled;
                }

                // The new setting takes effect in the next MeasureOverride, which recomputes the
                // shown bars.
                scrollablePanel.InvalidateMeasure();
            }
        }

        /// <summary>
        /// Scrolls down within content by one page.
        /// </summary>
        internal void PageDown() {
            HandleVerticalScroll(new ScrollEventArgs(ScrollEventType.LargeIncrement, 0));
        }

        /// <summary>
        /// Scrolls to the right end within content.
        /// </summary>
        internal void PageEnd() {
            // Uses Last on the horizontal axis, which the clamp turns into ScrollableWidth.
            HandleHorizontalScroll(new ScrollEventArgs(ScrollEventType.Last, 0));
        }

        /// <summary>
        /// Scrolls to the left end within content.
        /// </summary>
        internal void PageHome() {
            HandleHorizontalScroll(new ScrollEventArgs(ScrollEventType.First, 0));
        }

        /// <summary>
        /// Scrolls left within content by one page.
        /// </summary>
        internal void PageLeft() {
            HandleHorizontalScroll(new ScrollEventArgs(ScrollEventType.LargeDecrement, 0));
        }

        /// <summary>
        /// Scrolls right within content by one page.
        /// </summary>
        internal void PageRight() {
            HandleHorizontalScroll(new ScrollEventArgs(ScrollEventType.LargeIncrement, 0));
        }

        /// <summary>
        /// Scrolls up within content by one page.
        /// </summary>
        internal void PageUp() {
            HandleVerticalScroll(new ScrollEventArgs(ScrollEventType.LargeDecrement, 0));
        }

        /// <summary>
        /// Scroll the content by the delta in the right direction depending on key.
        /// </summary>
        internal void ScrollInDirection(Key key) {
            // Unlike OnKeyDown, Home and End here always act horizontally, with no Control check;
            // keys not listed do nothing.
            switch (key) {
                case Key.Prior:
                    PageUp();
                    break;
                case Key.Next:
                    PageDown();
                    break;
                case Key.End:
                    PageEnd();
                    break;
                case Key.Home:
                    PageHome();
                    break;
                case Key.Left:
                    LineLeft();
                    break;
                case Key.Up:
                    LineUp();
                    break;
                case Key.Right:
                    LineRight();
                    break;
                case Key.Down:
                    LineDown();
                    break;
            }
        }

        /// <summary>
        /// Scrolls the content to the given horizontal offset.
        /// </summary>
        /// <param name="offset">The offset to scroll to.</param>
        public void ScrollToHorizontalOffset(double offset) {
            // Goes through the ThumbPosition path, so the offset is clamped; with ScrollableWidth
            // 700, a request for 900 scrolls to 700.
            HandleHorizontalScroll(new ScrollEventArgs(ScrollEventType.ThumbPosition, offset));
        }

        /// <summary>
        /// Scrolls the content to the given vertical offset.
        /// </summary>
        /// <param name="offset">The offset to scroll to.</param>
        public void ScrollToVerticalOffset(double offset) {
            HandleVerticalScroll(new ScrollEventArgs(ScrollEventType.ThumbPosition, offset));
        }

        /// <summary>
        /// Helper to set the HorizontalScrollBarVisibility property.
        /// </summary>
        /// <param name="element">Element to set the property on.</param>
        /// <param name="horizontalScrollBarVisibility">Property value.</param>
        public static void SetHorizontalScrollBarVisibility(DependencyObject element, ScrollBarVisibility horizontalScrollBarVisibility) {
            if (element == null) {
                throw new ArgumentNullException("element");
            }
            // Writes the attached value on any element; on a ScrollablePanel this triggers
            // OnScrollBarVisibilityChanged.
            element.SetValue(ScrollablePanel.HorizontalScrollBarVisibilityProperty, horizontalScrollBarVisibility);
        }

        /// <summary>
        /// Helper to set the VerticalScrollBarVisibility property.
        /// </summary>
        /// <param name="element">Element to set the property on.</param>
        /// <param name="verticalScrollBarVisibility">Property value.</param>
        public static void SetVerticalScrollBarVisibility(DependencyObject element, ScrollBarVisibility verticalScrollBarVisibility) {
            if (element == null) {
                throw new ArgumentNullException("element");
            }
            element.SetValue(ScrollablePanel.VerticalScrollBarVisibilityProperty, verticalScrollBarVisibility);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Holds the visibility MeasureOverride decided for the horizontal bar, so a template can
        /// bind its bar to it.
        /// </summary>
        public static readonly DependencyProperty ComputedHorizontalScrollBarVisibilityProperty =
                DependencyProperty.Register("ComputedHorizontalScrollBarVisibility", typeof(Visibility), typeof(ScrollablePanel));

        /// <summary>
        /// Gets the actual visibility for horizontal scrollbar
        /// </summary>
        /// <value>The actual visibility for horizontal scroll.</value>
        public Visibility ComputedHorizontalScrollBarVisibility {
            get { return (Visibility)GetValue(ComputedHorizontalScrollBarVisibilityProperty); }
            // Written only by MeasureOverride, and only when the decided visibility changes.
            internal set { SetValue(ComputedHorizontalScrollBarVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ComputedVerticalScrollBarVisibilityProperty =
                DependencyProperty.Register("ComputedVerticalScrollBarVisibility", typeof(Visibility), typeof(ScrollablePanel));

        /// <summary>
        /// Gets the actual visibility for vertical scrollbar
        /// </summary>
        /// <value>The actual visibility for vertical scroll.</value>
        public Visibility ComputedVerticalScrollBarVisibility {
            get { return (Visibility)GetValue(ComputedVerticalScrollBarVisibilityProperty); }
            internal set { SetValue(ComputedVerticalScrollBarVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ExtentHeightProperty =
                DependencyProperty.Register("ExtentHeight", typeof(double), typeof(ScrollablePanel));

        /// <summary>
        /// Gets the height of the extent.
        /// </summary>
        /// <value>The height of the extent.</value>
        public double ExtentHeight {
            // The getter reads the yExtent field, not the dependency property; a value written
            // directly with SetValue on ExtentHeightProperty is not seen here or by the clamping
            // code.
            get { return yExtent; }
            internal set { yExtent = value; SetValue(ExtentHeightProperty, value); }
        }

        public static readonly DependencyProperty ExtentWidthProperty =
                DependencyProperty.Register("ExtentWidth", typeof(double), typeof(ScrollablePanel));

        /// <summary>
        /// Gets the width of the extent.
        /// </summary>
        /// <value>The width of the extent.</value>
        public double ExtentWidth {
            get { return xExtent; }
            internal set { xExtent = value; SetValue(ExtentWidthProperty, value); }
        }

        public static readonly DependencyProperty HorizontalOffsetProperty =
                DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(ScrollablePanel));

        /// <summary>
        /// Gets the horizontal offset.
        /// </summary>
        /// <value>The horizontal offset.</value>
        public double HorizontalOffset {
            get { return xOffset; }
            internal set { xOffset = value; SetValue(HorizontalOffsetProperty, value); }
        }

        public static readonly DependencyProperty HorizontalScrollBarVisibilityProperty =
                DependencyProperty.RegisterAttached("HorizontalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ScrollablePanel),
                    new PropertyMetadata(new PropertyChangedCallback(OnScrollBarVisibilityChanged)));

        /// <summary>
        /// Gets or sets the horizontal scroll bar visibility.
        /// </summary>
        /// <value>The horizontal scroll bar visibility.</value>
        public ScrollBarVisibility HorizontalScrollBarVisibility {
            get { return (ScrollBarVisibility)GetValue(HorizontalScrollBarVisibilityProperty); }
            set { SetValue(HorizontalScrollBarVisibilityProperty, value); }
        }

        internal bool InChildInvalidateMeasure {
            get { return inChildInvalidateMeasure; }
            set { inChildInvalidateMeasure = value; }
        }

        public static readonly DependencyProperty ScrollableHeightProperty =
                DependencyProperty.Register("ScrollableHeight", typeof(double), typeof(ScrollablePanel));

        /// <summary>
        /// Gets the scrollable height.
        /// </summary>
        /// <value>The scrollable height.</value>
        public double ScrollableHeight {
            // Derived rather than stored, and never negative. For example, extent 1200 and
            // viewport 500 give 700, while extent 200 and viewport 500 give 0.
            get { return Math.Max(0, ExtentHeight - ViewportHeight); }
            // The setter only updates the dependency property for bindings; the getter keeps
            // computing from the cached extent and viewport.
            internal set { SetValue(ScrollableHeightProperty, value); }
        }

        public static readonly DependencyProperty ScrollableWidthProperty =
                DependencyProperty.Register("ScrollableWidth", typeof(double), typeof(ScrollablePanel));

        /// <summary>
        /// Gets the scrollable width.
        /// </summary>
        /// <value>The scrollable width.</value>
        public double ScrollableWidth {
            // Derived the same way as ScrollableHeight; for example, extent 1000 and viewport 300
            // give 700.
            get { return Math.Max(0, ExtentWidth - ViewportWidth); }
            internal set { SetValue(ScrollableWidthProperty, value); }
        }

        /// <summary>
        /// Every scroll and sync path reads this; while it is null, scroll requests and
        /// InvalidateScrollInfo return without effect.
        /// </summary>
        internal IPanelScrollInfo ScrollInfo {
            get { return scrollInfo; }
            set {
                // Assigning a new scroll info immediately gives it the scroll permissions from the
                // current visibility settings, so it matches before the next measure.
                scrollInfo = value;

                if (scrollInfo != null) {
                    scrollInfo.CanHorizontallyScroll = (HorizontalScrollBarVisibility != ScrollBarVisibility.Disabled);
                    scrollInfo.CanVerticallyScroll = (VerticalScrollBarVisibility != ScrollBarVisibility.Disabled);
                }
            }
        }

        /// <summary>
        /// When true, the panel stops being a tab stop and OnKeyDown ignores keys, leaving keyboard
        /// scrolling to the templated parent.
        /// </summary>
        internal bool TemplatedParentHandlesScrolling {
            get { return templatedParentHandlesScrolling; }
            set {
                templatedParentHandlesScrolling = value;
                this.IsTabStop = !templatedParentHandlesScrolling;
            }
        }

        public static readonly DependencyProperty VerticalOffsetProperty =
                DependencyProperty.Register("VerticalOffset", typeof(double), typeof(ScrollablePanel));

        /// <summary>
        /// Gets the vertical offset.
        /// </summary>
        /// <value>The vertical offset.</value>
        public double VerticalOffset {
            get { return yOffset; }
            internal set { yOffset = value; SetValue(VerticalOffsetProperty, value); }
        }

        public static readonly DependencyProperty VerticalScrollBarVisibilityProperty =
                DependencyProperty.RegisterAttached("VerticalScrollBarVisibility", typeof(ScrollBarVisibility), typeof(ScrollablePanel),
                    new PropertyMetadata(new PropertyChangedCallback(OnScrollBarVisibilityChanged)));

        /// <summary>
        /// Gets or sets the vertical scroll bar visibility.
        /// </summary>
        /// <value>The vertical scroll bar visibility.</value>
        public ScrollBarVisibility VerticalScrollBarVisibility {
            get { return (ScrollBarVisibility)GetValue(VerticalScrollBarVisibilityProperty); }
            set { SetValue(VerticalScrollBarVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ViewportHeightProperty =
                DependencyProperty.Register("ViewportHeight", typeof(double), typeof(ScrollablePanel));

        /// <summary>
        /// Gets the height of the viewport.
        /// </summary>
        /// <value>The height of the viewport.</value>
        public double ViewportHeight {
            get { return yViewport; }
            internal set { yViewport = value; SetValue(ViewportHeightProperty, value); }
        }

        public static readonly DependencyProperty ViewportWidthProperty =
                DependencyProperty.Register("ViewportWidth", typeof(double), typeof(ScrollablePanel));

        /// <summary>
        /// Gets the width of the viewport.
        /// </summary>
        /// <value>The width of the viewport.</value>
        public double ViewportWidth {
            get { return xViewport; }
            internal set { xViewport = value; SetValue(ViewportWidthProperty, value); }
        }

        /// <summary>
        /// Default Hover; its change callback is empty.
        /// </summary>
        public static readonly DependencyProperty ScrollTypeProperty =
                DependencyProperty.Register("ScrollType", typeof(ScrollType), typeof(ScrollablePanel), new PropertyMetadata(ScrollType.Hover, OnScrollTypePropertyChanged));

        /// <summary>
        /// The default of 10 satisfies the range check in OnDelayPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty DelayProperty =
                DependencyProperty.Register("Delay", typeof(int), typeof(ScrollablePanel), new PropertyMetadata(10, OnDelayPropertyChanged));

        /// <summary>
        /// The default of 10 satisfies the stricter check in OnIntervalPropertyChanged, which
        /// rejects zero.
        /// </summary>
        public static readonly DependencyProperty IntervalProperty =
                DependencyProperty.Register("Interval", typeof(int), typeof(ScrollablePanel), new PropertyMetadata(10, OnIntervalPropertyChanged));

        /// <summary>
        /// No change callback is attached, so any double is accepted.
        /// </summary>
        public static readonly DependencyProperty AccelerationMaxStepProperty =
                DependencyProperty.Register("AccelerationMaxStep", typeof(double), typeof(ScrollablePanel), new
                        PropertyMetadata(3d));

        #endregion

        #region Constructors

        public ScrollablePanel() {
            // Makes the theme style keyed on this type supply the default template that holds the
            // named parts.
            DefaultStyleKey = typeof(ScrollablePanel);
        }

        #endregion

        #region Public members

        /// <summary>
        /// These names must match the x:Name values in the template, or GetTemplateChild returns
        /// null for that part.
        /// </summary>
        public const string ElementLeftHorizontalScrollBarName = "HorizontalLeftScrollBar";
        public const string ElementRightHorizontalScrollBarName = "HorizontalRightScrollBar";
        public const string ElementScrollContentPresenterName = "ScrollContentPresenter";
        public const string ElementTopVerticalScrollBarName = "VerticalTopScrollBar";
        public const string ElementBottomVerticalScrollBarName = "VerticalBottomScrollBar";
        /// <summary>
        /// Assigned from the template in OnApplyTemplate; InvalidateScrollInfo pushes the
        /// horizontal offset to this bar and to the right-hand one.
        /// </summary>
        public ScrollElement ElementLeftHorizontalScrollBar { get; set; }
        public ScrollElement ElementRightHorizontalScrollBar { get; set; }
        internal PanelContentPresenter ElementScrollContentPresenter { get; set; }
        public ScrollElement ElementTopVerticalScrollBar { get; set; }
        public ScrollElement ElementBottomVerticalScrollBar { get; set; }

        #endregion

        #region Fields

        /// <summary>
        /// Set when MeasureOverride measures the child a second time and cleared at the start of
        /// each pass; exposed through InChildInvalidateMeasure.
        /// </summary>
        bool inChildInvalidateMeasure;
        /// <summary>
        /// True only while MeasureOverride runs, and reset in its finally block.
        /// </summary>
        bool inMeasure;
        IPanelScrollInfo scrollInfo;
        /// <summary>
        /// Last horizontal bar state decided by MeasureOverride; InvalidateScrollInfo compares it
        /// with the fresh extent and viewport to decide whether to measure again.
        /// </summary>
        Visibility scrollVisibilityX;
        Visibility scrollVisibilityY;
        bool templatedParentHandlesScrolling;
        /// <summary>
        /// Cached copies of the scroll info's metrics from the last InvalidateScrollInfo; the
        /// public getters, ScrollableWidth, ScrollableHeight and the clamping all read these rather
        /// than the scroll info itself.
        /// </summary>
        double xExtent, xOffset, xViewport, yExtent, yOffset, yViewport;

        #endregion
    }
}
