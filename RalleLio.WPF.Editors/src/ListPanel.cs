/*
 * Arranges child elements in one of four arrangements (one stacked list, columns that wrap
 * downward at a height limit, rows that wrap across at a width limit, or a fixed number of
 * columns) and animates the children when the arrangement changes. MeasureOverride and
 * ArrangeOverride each switch on LayoutMode. Each arrange pass records the unanimated top-left
 * corner of every visible child into a list kept for that mode. Changing LayoutMode saves the
 * previous mode and starts a DispatcherTimer whose ticks raise progress and invalidate layout.
 * Each pass then places children between their corner in the old mode and their new corner. Size
 * changes, scroll bar visibility changes of a found ancestor scroll viewer and sizing property
 * changes all force a synchronous re-layout, which is skipped in the designer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.ComponentModel;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// represents a ListPanel control
    /// </summary>
    [Description("Represents a control that arranges child elements.")]
    public class ListPanel : Panel
    {
        #region fields
        #region private
        /// <summary>
        /// Mode in effect before the last LayoutMode change; ArrangeOverride reads this mode's
        /// recorded position list as the starting points of the transition.
        /// </summary>
        private LayoutModes oldLayoutMode;
        /// <summary>
        /// Animation fraction, raised by 0.04 per timer tick from 0; the tick that reaches 1 ends
        /// the transition and puts it back to 0, and a LayoutMode change also resets it after its
        /// synchronous layout.
        /// </summary>
        private double progress;
        /// <summary>
        /// True while a mode transition runs; OnLayoutModesPropertyChanged sets it only when
        /// animations are enabled, and the final timer tick clears it.
        /// </summary>
        private bool isAnimating;
        /// <summary>
        /// Nearest vScrollViewer ancestor found at load, whose LayoutUpdated event is watched for
        /// vertical scroll bar changes.
        /// </summary>
        private vScrollViewer parentScrollViewer;
        /// <summary>
        /// Scroll bar visibility seen on the previous LayoutUpdated; it starts as
        /// Visibility.Visible, the enum default, so a viewer that first reports the bar hidden or
        /// collapsed causes one re-layout.
        /// </summary>
        private Visibility lastVerticalScrollBarVisibility;
        #endregion

        #region public
        /// <summary>
        /// if the panel is animating
        /// </summary>
        public bool IsAnimating
        {
            get
            {
                return isAnimating;
            }
        }

        /// <summary>
        /// Enables the layout panel animation capability
        /// </summary>
        public bool EnableLayoutAnimations
        {
            get
            {
                return enableLayoutAnimations;
            }
            set
            {
                // Read only when LayoutMode changes, so turning it off while a transition is
                // running does not stop the timer that is already ticking.
                enableLayoutAnimations = value;
            }
        }
        #endregion

        #region protected
        #endregion

        #region internal
        #endregion
        #endregion

        #region constructor
        /// <summary>
        /// constructor method
        /// </summary>
        public ListPanel()
        {
            // The panel's own size changes force a synchronous re-layout; ListPanel_Loaded hooks
            // parent and scroll viewer events, which needs the panel to be in the tree.
            this.SizeChanged += new SizeChangedEventHandler(ListPanel_SizeChanged);
            this.Loaded += new RoutedEventHandler(ListPanel_Loaded);
            // A zero interval leaves the tick rate to the dispatcher, so a transition's length is
            // counted in ticks (about 25 steps of 0.04) rather than in time.
            layoutTimer.Interval = new TimeSpan(0, 0, 0, 0, 0);
            layoutTimer.Tick += new EventHandler(layoutTimer_Tick);
        }
        #endregion

        #region getters/setters
        /// <summary>
        /// Drives mode transitions; OnLayoutModesPropertyChanged starts it and layoutTimer_Tick
        /// stops it once progress reaches 1.
        /// </summary>
        private DispatcherTimer layoutTimer = new DispatcherTimer();
        /// <summary>
        /// Top-left corners of visible children from the latest Vertical arrange pass, in
        /// visible-child order. Each pass clears only the current mode's list, so the other lists
        /// keep the last positions of their modes and serve as start points for a later transition.
        /// </summary>
        private List<Point> verticalPositions = new List<Point>();
        /// <summary>
        /// Corners from the latest VerticalWrap arrange pass.
        /// </summary>
        private List<Point> verticalWrapPositions = new List<Point>();
        /// <summary>
        /// Corners from the latest HorizontalWrap arrange pass.
        /// </summary>
        private List<Point> horizontalWrapPositions = new List<Point>();
        /// <summary>
        /// Corners from the latest Columns arrange pass.
        /// </summary>
        private List<Point> columnPositions = new List<Point>();

        private bool enableLayoutAnimations = true;

        /// <summary>
        /// get calculated point by progress
        /// </summary>
        private Point GetCalculatedPoint(Interpolation interpolation, Point from, Point to, double progress)
        {
            // Linear blend of the two points by the alpha the interpolation returns for progress;
            // for example, blending from (1,1) to (101,41) with alpha 0.5 gives (51,21).
            Point point = new Point();
            double alpha = interpolation.GetAlpha(progress);
            point.X = from.X + alpha * (to.X - from.X);
            point.Y = from.Y + alpha * (to.Y - from.Y);
            return point;
        }

        /// <summary>
        /// layout timer tick, update the layout
        /// </summary>
		/// <param name="sender">the sender object</param>
		/// <param name="e">the event</param>
        void layoutTimer_Tick(object sender, EventArgs e)
        {
            // Returns before progress is advanced, so in the designer the timer changes nothing.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            // With steps of 0.04, a transition takes about 25 ticks.
            progress += 0.04;
            if (progress >= 1)
            {
                // Final step: isAnimating is cleared before the synchronous UpdateLayout so
                // ArrangeOverride puts every child exactly at its new-mode corner, and progress is
                // then reset for the next transition.
                layoutTimer.Stop();
                progress = 1;
                isAnimating = false;
                this.InvalidateArrange();
                this.InvalidateMeasure();
                this.UpdateLayout();
                progress = 0;
            }
            else
            {
                // Intermediate step: this only invalidates, leaving the dispatcher to run the pass
                // that reads the new progress.
                this.InvalidateArrange();
                this.InvalidateMeasure();
            }
        }

        /// <summary>
        /// on loaded, add parent control size changed event
        /// </summary>
		/// <param name="sender">the sender object</param>
		/// <param name="e">the event</param>
        void ListPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Events on the visual parent are hooked only when the panel has no logical parent.
            FrameworkElement parent = this.Parent as FrameworkElement;
            if (this.Parent == null)
            {
                parent = VisualTreeHelper.GetParent(this) as FrameworkElement;
                if (parent != null)
                {
                    parent.SizeChanged += new SizeChangedEventHandler(ListPanel_SizeChanged);
                    parent.LayoutUpdated += new EventHandler(parent_LayoutUpdated);
                }
            }
            // Stored so that parentScrollViewer_LayoutUpdated can compare this viewer's scroll bar
            // visibility between updates.
            parentScrollViewer = this.GetParentScrollViewer();
            if (parentScrollViewer != null)
            {
                parentScrollViewer.LayoutUpdated += new EventHandler(parentScrollViewer_LayoutUpdated);
            }
        }

        /// <summary>
        /// on parent layout updated method, update the layout
        /// </summary>
		/// <param name="sender">the sender object</param>
		/// <param name="e">the event</param>
        void parentScrollViewer_LayoutUpdated(object sender, EventArgs e)
        {
            if (parentScrollViewer != null)
            {
                // A vertical scroll bar appearing or disappearing changes the viewport width that
                // MeasureOverride reads, so layout runs again only when the visibility actually
                // changes.
                if (parentScrollViewer.ComputedVerticalScrollBarVisibility != lastVerticalScrollBarVisibility)
                {
                    if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
                    {
                        // In the designer this returns before lastVerticalScrollBarVisibility is
                        // updated, so the stored value stays as it was.
                        return;
                    }
                    this.InvalidateMeasure();
                    this.InvalidateArrange();
                    this.UpdateLayout();
                }
                lastVerticalScrollBarVisibility = parentScrollViewer.ComputedVerticalScrollBarVisibility;
            }
        }

        /// <summary>
        /// get parent scroll viewer
        /// </summary>
        private vScrollViewer GetParentScrollViewer()
        {
            // Starts at the visual parent and then climbs logical Parent links; the result is null
            // once an element has no logical parent or that parent is not a FrameworkElement.
            FrameworkElement parent = VisualTreeHelper.GetParent(this) as FrameworkElement;
            while (parent != null)
            {
                if (parent is vScrollViewer)
                {
                    return parent as vScrollViewer;
                }
                parent = parent.Parent as FrameworkElement;
            }
            return null;
        }

        /// <summary>
        /// Number of columns in Columns mode, default 2; MeasureOverride and ArrangeOverride divide
        /// the child count by it.
        /// </summary>
        public int ColumnsCount
        {
            get { return (int)GetValue(ColumnsCountProperty); }
            set { SetValue(ColumnsCountProperty, value); }
        }

        protected static void OnColumnsCountPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListPanel _this = d as ListPanel;
            if (_this != null)
            {
                int value = (int)e.NewValue;
                // Values below 1 throw ArgumentException, which keeps the integer division and
                // remainder in Columns mode from dividing by zero.
                if (value < 1)
                {
                    throw new ArgumentException("ColumnsCount property value is not valid");
                }
                if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(_this))
                {
                    return;
                }
                // Invalidating and then calling UpdateLayout makes the new value take effect
                // synchronously instead of on a later layout pass.
                _this.InvalidateMeasure();
                _this.InvalidateArrange();
                _this.UpdateLayout();
            }
        }
        public static readonly DependencyProperty ColumnsCountProperty =
            DependencyProperty.Register("ColumnsCount", typeof(int), typeof(ListPanel),
              new PropertyMetadata(2, OnColumnsCountPropertyChanged));
        /// <summary>
        /// Width at which HorizontalWrap starts a new row; the default NaN means the limit comes
        /// from a scroll viewer, the parent or the arrange size instead.
        /// </summary>
        public double WrapWidth
        {
            get { return (double)GetValue(WrapWidthProperty); }
            set { SetValue(WrapWidthProperty, value); }
        }

        /// <summary>
        /// Height at which VerticalWrap starts a new column; the default NaN falls back to a scroll
        /// viewer, the parent or the arrange size.
        /// </summary>
        public double WrapHeight
        {
            get { return (double)GetValue(WrapHeightProperty); }
            set { SetValue(WrapHeightProperty, value); }
        }
        protected static void OnWrapHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListPanel _this = d as ListPanel;
            if (_this != null)
            {
                double value = (double)e.NewValue;
                // NaN passes this check because every comparison with NaN is false, so the
                // property can be set back to its unset value; 0.5 or -1 throws.
                if (value < 1)
                {
                    throw new ArgumentException("WrapHeight property value is not valid");
                }
                if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(_this))
                {
                    return;
                }
                _this.InvalidateMeasure();
                _this.InvalidateArrange();
                _this.UpdateLayout();
            }
        }
        protected static void OnWrapWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListPanel _this = d as ListPanel;
            if (_this != null)
            {
                double value = (double)e.NewValue;
                // Same rule as WrapHeight: NaN is allowed and any number below 1 is rejected.
                if (value < 1)
                {
                    throw new ArgumentException("WrapWidth property value is not valid");
                }
                if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(_this))
                {
                    return;
                }
                _this.InvalidateMeasure();
                _this.InvalidateArrange();
                _this.UpdateLayout();
            }
        }

        /// <summary>
        /// Handles the panel's own SizeChanged and, when ListPanel_Loaded hooks it, the visual
        /// parent's, since MeasureOverride reads the parent's actual width and height.
        /// </summary>
        private void ListPanel_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            this.InvalidateMeasure();
            this.InvalidateArrange();
            this.UpdateLayout();
        }

        private static void OnLayoutModesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListPanel listPanel = d as ListPanel;
            if (listPanel != null)
            {
                // Saved first so that the arrange passes of the transition know which recorded
                // list to start from.
                listPanel.oldLayoutMode = (LayoutModes)e.OldValue;
                if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(listPanel))
                {
                    return;
                }
                if (listPanel.EnableLayoutAnimations)
                {
                    listPanel.layoutTimer.Start();
                }
                // IsAnimating is set only when animations are enabled, because only then does a
                // timer run to clear it.
                listPanel.isAnimating = listPanel.EnableLayoutAnimations;
                // This first synchronous pass runs with the current progress (0 unless a
                // transition was still running) and records the new mode's corners; progress is
                // then reset so the first tick starts the blend at 0.04.
                listPanel.InvalidateMeasure();
                listPanel.InvalidateArrange();
                listPanel.UpdateLayout();
                listPanel.progress = 0;
            }
        }
        /// <summary>
        /// panel layout modes
        /// </summary>
        public LayoutModes LayoutMode
        {
            get
            {
                return (LayoutModes)GetValue(LayoutModesProperty);
            }
            set
            {
                SetValue(LayoutModesProperty, value);
            }
        }

        private static void OnColumnsWidthPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListPanel listPanel = d as ListPanel;
            if (listPanel != null)
            {
                if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(listPanel))
                {
                    return;
                }
                listPanel.InvalidateMeasure();
                listPanel.InvalidateArrange();
                listPanel.UpdateLayout();
            }
        }

        /// <summary>
        /// Width given to every child in VerticalWrap, HorizontalWrap and Columns modes, default
        /// 100; HorizontalWrap also counts one column width per item when deciding where rows
        /// break.
        /// </summary>
        public double ColumnsWidth
        {
            get
            {
                return (double)GetValue(ColumnsWidthProperty);
            }
            set
            {
                SetValue(ColumnsWidthProperty, value);
            }
        }
        #endregion
        #region methods
        #region protected

        /// <summary>
        /// Returns the size each mode needs. Children are measured with the unchanged
        /// availableSize, while availableSizeLoc holds the wrap limit taken from a scroll viewer,
        /// the parent or the Wrap properties. The running wrap totals start at 1 to match the
        /// 1-unit offset ArrangeOverride gives the first child.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {

            Size size = new Size();
            double height = 0;
            double width = 0;
            Size availableSizeLoc = availableSize;
            double currentVerticalTotalHeight = 1;
            double currentHorizontalTotalWidth = 1;
            // The logical parent is used first and the visual parent otherwise; it supplies actual
            // sizes when the panel is measured under infinite space.
            FrameworkElement parent = this.Parent as FrameworkElement;
            if (this.Parent == null)
            {
                parent = VisualTreeHelper.GetParent(this) as FrameworkElement;
            }

            switch (this.LayoutMode)
            {
                case LayoutModes.Vertical:
                    // Starts at 2, so two visible children 20 and 30 tall give 52, while
                    // ArrangeOverride stacks them from y = 1.
                    height = 2;

                    foreach (FrameworkElement child in this.Children)
                    {
                        // Hidden and collapsed children are neither measured nor counted in this
                        // mode.
                        if (child.Visibility == Visibility.Visible)
                        {
                            child.Measure(availableSize);
                            height += child.DesiredSize.Height;
                            width = Math.Max(width, child.DesiredSize.Width);
                        }
                    }
                    if (parent != null && parent != null)
                    {
                        FrameworkElement parentAsFrameworkElement = parent;
                        // Under infinite height the width is raised to the viewport width of a
                        // ScrollViewer that is the parent or grandparent, or of a vScrollViewer
                        // that is the parent or grandparent, or else set to the parent's
                        // ActualWidth.
                        if (parentAsFrameworkElement.ActualWidth > 0 && Double.IsInfinity(availableSize.Height))
                        {
                            ScrollViewer parentScrollViewer = parent as ScrollViewer;
                            vScrollViewer parentVScrollViewer = parent as vScrollViewer;
                            if (parentScrollViewer == null)
                            {
                                parentScrollViewer = parent.Parent as ScrollViewer;
                            }
                            if (parentVScrollViewer == null)
                            {
                                parentVScrollViewer = parent.Parent as vScrollViewer;
                            }
                            if (parentScrollViewer != null)
                            {
                                // The scroll viewer is invalidated and laid out again from inside
                                // this panel's measure pass.
                                width = Math.Max(width, parentScrollViewer.ViewportWidth);
                                parentScrollViewer.InvalidateScrollInfo();
                                parentScrollViewer.InvalidateMeasure();
                                parentScrollViewer.UpdateLayout();
                            }
                            else if (parentVScrollViewer != null)
                            {
                                width = Math.Max(width, parentVScrollViewer.ViewportWidth);
                                parentVScrollViewer.InvalidateScrollInfo();
                                parentVScrollViewer.InvalidateMeasure();
                                parentVScrollViewer.UpdateLayout();
                            }
                            else
                            {
                                width = parentAsFrameworkElement.ActualWidth;
                            }
                        }
                        
                    }
                    // A finite available width overrides everything above, so in that case the
                    // panel reports exactly that width.
                    if (!Double.IsNaN(availableSize.Width) && !Double.IsInfinity(availableSize.Width))
                    {
                        width = availableSize.Width;
                    }
                    break;
                case LayoutModes.VerticalWrap:
                    // One column is counted from the start, and each break adds another.
                    width = 1 + this.ColumnsWidth;
                    if (parent != null && parent != null)
                    {
                        FrameworkElement parentAsFrameworkElement = parent;
                        // Under infinite height the wrap limit is the viewport height of a
                        // ScrollViewer parent or grandparent, or of a vScrollViewer parent, or
                        // else the parent's ActualHeight.
                        if (parentAsFrameworkElement.ActualHeight > 0 && Double.IsInfinity(availableSize.Height))
                        {
                            ScrollViewer parentScrollViewer = parent as ScrollViewer;
                            vScrollViewer parentVScrollViewer = parent as vScrollViewer;
                            if (parentScrollViewer == null)
                            {
                                parentScrollViewer = parent.Parent as ScrollViewer;
                            }
                            else if (parentVScrollViewer == null)
                            {
                                parentVScrollViewer = parent.Parent as vScrollViewer;
                            }
                            if (parentScrollViewer != null)
                            {
                                parentScrollViewer.InvalidateScrollInfo();
                                availableSizeLoc.Height = parentScrollViewer.ViewportHeight;
                            }
                            else if (parentVScrollViewer != null)
                            {
                                parentVScrollViewer.InvalidateScrollInfo();
                                availableSizeLoc.Height = parentVScrollViewer.ViewportHeight;
                            }
                            else
                            {
                                availableSizeLoc.Height = parentAsFrameworkElement.ActualHeight;
                            }
                        }
                    }
                    // A set WrapHeight overrides the derived limit; NaN, the unset value, keeps
                    // it.
                    if (!Double.IsNaN(this.WrapHeight) && this.WrapHeight >= 0)
                    {
                        availableSizeLoc.Height = this.WrapHeight;
                    }
                    double maxHeight = 0;
                    foreach (FrameworkElement child in this.Children)
                    {
                        // Every child is measured, hidden ones included, but only visible ones add
                        // height.
                        child.Measure(availableSize);
                        if (child.Visibility == Visibility.Visible)
                        {
                            currentVerticalTotalHeight += child.DesiredSize.Height;
                            // The break test adds the current child's height once more as an
                            // estimate for the next child, the same test ArrangeOverride uses.
                            // With WrapHeight 100, ColumnsWidth 100 and three children 40 tall,
                            // the totals go 41, then 81 (81 + 40 >= 100 breaks), then 41, giving
                            // width 201 and height 81.
                            if (currentVerticalTotalHeight + child.DesiredSize.Height >= availableSizeLoc.Height)
                            {
                                int index = this.Children.IndexOf(child);
                                {
                                    maxHeight = Math.Max(maxHeight, currentVerticalTotalHeight);
                                }
                                // A break at the last child in Children adds no extra column.
                                if (index < this.Children.Count - 1)
                                {
                                    width += this.ColumnsWidth;
                                }
                                currentVerticalTotalHeight = 1;
                            }
                        }
                    }
                    // The height covers the tallest broken column and the last unfinished column.
                    height = Math.Max(maxHeight, currentVerticalTotalHeight);
                    break;
                case LayoutModes.HorizontalWrap:
                    // Each visible item counts as one ColumnsWidth across, and each row is as tall
                    // as its tallest item.
                    height = 1;
                    if (parent != null && parent != null)
                    {
                        FrameworkElement parentAsFrameworkElement = parent;
                        // Under infinite width the wrap limit is the viewport width of a
                        // ScrollViewer parent or grandparent, or else the parent's ActualWidth; a
                        // vScrollViewer found here is at most invalidated, and its size is never
                        // read.
                        if (parentAsFrameworkElement.ActualWidth > 0 && Double.IsInfinity(availableSize.Width))
                        {
                            ScrollViewer parentScrollViewer = parent as ScrollViewer;
                            vScrollViewer parentVScrollViewer = parent as vScrollViewer;
                            if (parentScrollViewer == null)
                            {
                                parentScrollViewer = parent.Parent as ScrollViewer;
                                if (parentScrollViewer != null)
                                {
                                    parentScrollViewer.InvalidateScrollInfo();
                                }
                            }
                            else if (parentVScrollViewer == null)
                            {
                                parentVScrollViewer = parent.Parent as vScrollViewer;
                                if (parentVScrollViewer != null)
                                {
                                    parentVScrollViewer.InvalidateScrollInfo();
                                }
                            }
                            if (parentScrollViewer != null)
                            {
                                availableSizeLoc.Width = parentScrollViewer.ViewportWidth;
                            }
                            else
                            {
                                availableSizeLoc.Width = parentAsFrameworkElement.ActualWidth;
                            }
                        }
                    }
                    // A set WrapWidth overrides the derived limit.
                    if (!Double.IsNaN(this.WrapWidth) && this.WrapWidth >= 0)
                    {
                        availableSizeLoc.Width = this.WrapWidth;
                    }
                    double currentRowMaxItemHeight = 0;
                    width = 0;
                    foreach (FrameworkElement child in this.Children)
                    {
                        child.Measure(availableSize);
                        if (child.Visibility == Visibility.Visible)
                        {
                            currentHorizontalTotalWidth += this.ColumnsWidth;
                            currentRowMaxItemHeight = Math.Max(currentRowMaxItemHeight, child.DesiredSize.Height);
                            width = Math.Max(width, currentHorizontalTotalWidth);
                            // A row ends when one more column width would reach the limit, the
                            // same test ArrangeOverride uses. With WrapWidth 250, ColumnsWidth 100
                            // and heights 30, 20, 40, the row closes after the second item (201 +
                            // 100 >= 250) and adds 30. The third item is last and adds 40, giving
                            // 201 by 71.
                            if (currentHorizontalTotalWidth + this.ColumnsWidth >= availableSizeLoc.Width)
                            {
                                height += currentRowMaxItemHeight;
                                // On a break, width becomes the closed row's total rather than the
                                // running maximum.
                                width = currentHorizontalTotalWidth;
                                currentRowMaxItemHeight = 0;
                                currentHorizontalTotalWidth = 1;
                            }
                            else if (this.Children.IndexOf(child) == this.Children.Count - 1)
                            {
                                // A final row that never filled up adds the tallest item in that row.
                                height += currentRowMaxItemHeight;
                                currentRowMaxItemHeight = 0;
                            }
                        }
                    }
                    // A final row that was not yet counted, such as when the last child is hidden.
                    height += currentRowMaxItemHeight;
                    // Width is capped at a finite wrap limit and then raised to at least one
                    // column width.
                    if (!Double.IsNaN(availableSizeLoc.Width) && !Double.IsInfinity(availableSizeLoc.Width))
                    {
                        if (width > availableSizeLoc.Width)
                        {
                            width = availableSizeLoc.Width;
                        }
                    }
                    if (width < this.ColumnsWidth)
                    {
                        width = this.ColumnsWidth;
                    }
                    break;
                case LayoutModes.Columns:
                    // The columns split the children by integer division plus remainder: 7
                    // children in 3 columns give itemsPerColumn 2 and column 1, so the first
                    // column takes 3 children and the others take 2. Both counts include hidden
                    // children.
                    int itemsPerColumn = this.Children.Count / this.ColumnsCount;
                    int iterator = 0;
                    int column = this.Children.Count % this.ColumnsCount;
                    int currentColumn = 0;
                    // Width depends only on the column count, not on how many columns actually
                    // hold children.
                    width = 1 + this.ColumnsWidth * this.ColumnsCount;
                    double maxHeightLoc = 0;
                    for (int i = 0; i < this.Children.Count; i++)
                    {
                        FrameworkElement child = this.Children[i] as FrameworkElement;
                        if (child.Visibility == Visibility.Visible)
                        {
                            child.Measure(availableSize);
                            int columnCount = itemsPerColumn;
                            if (currentColumn == 0)
                            {
                                columnCount = itemsPerColumn + column;
                            }
                            // A column closes on the child that fills its count, and the tallest
                            // column sum becomes the height. With fewer children than columns,
                            // itemsPerColumn is 0, so the first column takes them all.
                            if (iterator < columnCount - 1)
                            {
                                maxHeightLoc += child.DesiredSize.Height;
                                iterator++;
                            }
                            else
                            {
                                maxHeightLoc += child.DesiredSize.Height;
                                iterator = 0;
                                currentColumn++;
                                height = Math.Max(maxHeightLoc, height);
                                maxHeightLoc = 0;
                            }
                        }
                    }
                    // This covers a column still open when the loop ends; 4 more units are then
                    // added to the height.
                    height = Math.Max(maxHeightLoc, height);
                    height += 4;
                    break;
            }
            size.Width = width;
            size.Height = height;
            return size;
        }

        /// <summary>
        /// on parent update layout method
        /// </summary>
		/// <param name="sender">the sender object</param>
		/// <param name="e">the event</param>
        void parent_LayoutUpdated(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Places each visible child for the current mode and records its unanimated corner in that
        /// mode's list. During a transition it moves the child to a point between its corner in the
        /// previous mode's list (matched by visible-child index) and the new corner. When the
        /// previous list is shorter, the child sits at its new corner. The whole finalSize is
        /// returned.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            double currentVerticalTotalHeight = 1;
            double currentHorizontalTotalWidth = 1;
            // NaN wrap limits fall back to the arrange size.
            double maxWrapHeight = this.WrapHeight;
            if (Double.IsNaN(maxWrapHeight))
            {
                maxWrapHeight = finalSize.Height;
            }
            double maxWrapWidth = this.WrapWidth;
            if (Double.IsNaN(maxWrapWidth))
            {
                maxWrapWidth = finalSize.Width;
            }
            int panelIndex = 0;
            switch (this.LayoutMode)
            {
                case LayoutModes.Vertical:
                    // Only this mode's list is rebuilt; the other lists are left as start points
                    // for a later transition.
                    this.verticalPositions.Clear();
                    foreach (var element in this.Children)
                    {
                        if (((UIElement)element).Visibility == Visibility.Visible)
                        {
                            // Each child spans the arrange width minus the 1-unit left offset and
                            // stacks below the previous one, starting at y = 1.
                            Rect newRect = new Rect(1, currentVerticalTotalHeight, finalSize.Width - 1, (element as FrameworkElement).DesiredSize.Height);
                            currentVerticalTotalHeight += newRect.Height;
                            verticalPositions.Add(new Point(newRect.Left, newRect.Top));
                            Point from = new Point(newRect.Left, newRect.Top);
                            Point to = new Point(newRect.Left, newRect.Top);
                            if (this.IsAnimating)
                            {
                                if (progress <= 1)
                                {
                                    switch (oldLayoutMode)
                                    {
                                        case LayoutModes.VerticalWrap:
                                            if (panelIndex < verticalWrapPositions.Count)
                                            {
                                                to = verticalWrapPositions[panelIndex];
                                            }
                                            break;
                                        case LayoutModes.Columns:
                                            if (panelIndex < columnPositions.Count)
                                            {
                                                to = columnPositions[panelIndex];
                                            }
                                            break;
                                        case LayoutModes.HorizontalWrap:
                                            if (panelIndex < horizontalWrapPositions.Count)
                                            {
                                                to = horizontalWrapPositions[panelIndex];
                                            }
                                            break;
                                    }
                                }
                                // Here to holds the old-mode corner and from holds the new one,
                                // and they are passed in that order, so the blend starts from the
                                // old corner and moves toward the new one.
                                Point point = GetCalculatedPoint(new ExponentialInterpolation(), to, from, progress);
                                newRect = new Rect(point.X, point.Y, newRect.Width, newRect.Height);
                            }
                            // panelIndex counts only visible children, so old and new lists line
                            // up by position among visible children, not by index in Children.
                            panelIndex++;
                            (element as FrameworkElement).Arrange(newRect);
                        }
                    }
                    break;
                case LayoutModes.VerticalWrap:
                    this.verticalWrapPositions.Clear();
                    foreach (var element in this.Children)
                    {
                        if (((UIElement)element).Visibility == Visibility.Visible)
                        {
                            // Columns start at x = 1 and y = 1, and the rectangle is built before
                            // this child advances the running totals.
                            Rect newRect = new Rect(currentHorizontalTotalWidth, currentVerticalTotalHeight, this.ColumnsWidth, (element as FrameworkElement).DesiredSize.Height);
                            currentVerticalTotalHeight += newRect.Height;
                            // Same break test as MeasureOverride, checked against WrapHeight or
                            // the arrange height.
                            if (currentVerticalTotalHeight + (element as FrameworkElement).DesiredSize.Height >= maxWrapHeight)
                            {
                                currentVerticalTotalHeight = 1;
                                currentHorizontalTotalWidth += this.ColumnsWidth;
                            }

                            Point from = new Point(newRect.Left, newRect.Top);
                            Point to = new Point(newRect.Left, newRect.Top);
                            // The unanimated corner is recorded as this child's VerticalWrap
                            // position.
                            verticalWrapPositions.Add(from);
                            if (this.IsAnimating)
                            {
                                if (progress <= 1)
                                {
                                    switch (oldLayoutMode)
                                    {
                                        case LayoutModes.Vertical:
                                            if (panelIndex < verticalPositions.Count)
                                            {
                                                to = verticalPositions[panelIndex];
                                            }
                                            break;
                                        case LayoutModes.Columns:
                                            if (panelIndex < columnPositions.Count)
                                            {
                                                to = columnPositions[panelIndex];
                                            }
                                            break;
                                        case LayoutModes.HorizontalWrap:
                                            if (panelIndex < horizontalWrapPositions.Count)
                                            {
                                                to = horizontalWrapPositions[panelIndex];
                                            }
                                            break;
                                    }
                                }
                                Point point = GetCalculatedPoint(new ExponentialInterpolation(), to, from, progress);
                                newRect = new Rect(point.X, point.Y, this.ColumnsWidth, (element as FrameworkElement).DesiredSize.Height);
                            }
                            (element as FrameworkElement).Arrange(newRect);
                            panelIndex++;
                        }
                    }
                    break;
                case LayoutModes.HorizontalWrap:
                    // Tallest item in the current row, added to the y offset when the row breaks.
                    double maxHeight = 0d;
                    horizontalWrapPositions.Clear();
                    foreach (var element in this.Children)
                    {
                        if (((UIElement)element).Visibility == Visibility.Visible)
                        {
                            Rect newRect = new Rect(currentHorizontalTotalWidth, currentVerticalTotalHeight, this.ColumnsWidth, (element as FrameworkElement).DesiredSize.Height);
                            currentHorizontalTotalWidth += newRect.Width;
                            maxHeight = Math.Max(maxHeight, newRect.Height);
                            // Same break test as MeasureOverride; after a break the next child
                            // starts at x = 1 on the next row.
                            if (currentHorizontalTotalWidth + this.ColumnsWidth >= maxWrapWidth)
                            {
                                currentVerticalTotalHeight += maxHeight;
                                currentHorizontalTotalWidth = 1;
                                maxHeight = 0;
                            }
                            horizontalWrapPositions.Add(new Point(newRect.Left, newRect.Top));
                            Point from = new Point(newRect.Left, newRect.Top);
                            Point to = new Point(newRect.Left, newRect.Top);
                            if (this.IsAnimating)
                            {
                                if (progress <= 1)
                                {
                                    switch (oldLayoutMode)
                                    {
                                        case LayoutModes.VerticalWrap:
                                            if (panelIndex < verticalWrapPositions.Count)
                                            {
                                                to = verticalWrapPositions[panelIndex];
                                            }
                                            break;
                                        case LayoutModes.Columns:
                                            if (panelIndex < columnPositions.Count)
                                            {
                                                to = columnPositions[panelIndex];
                                            }
                                            break;
                                        case LayoutModes.Vertical:
                                            if (panelIndex < verticalPositions.Count)
                                            {
                                                to = verticalPositions[panelIndex];
                                            }
                                            break;
                                    }
                                }
                                Point point = GetCalculatedPoint(new ExponentialInterpolation(), to, from, progress);
                                newRect = new Rect(point.X, point.Y, newRect.Width, newRect.Height);
                            }
                            panelIndex++;
                            (element as FrameworkElement).Arrange(newRect);
                        }
                    }
                    break;
                case LayoutModes.Columns:
                    columnPositions.Clear();
                    // Same split as MeasureOverride, with the remainder added to the first column.
                    int itemsPerColumn = this.Children.Count / this.ColumnsCount;
                    int column = this.Children.Count % this.ColumnsCount;
                    int iterator = 0;
                    int currentColumn = 0;
                    for (int i = 0; i < this.Children.Count; i++)
                    {
                        FrameworkElement child = this.Children[i] as FrameworkElement;
                        if (child.Visibility == Visibility.Visible)
                        {
                            Rect newRect = new Rect(currentHorizontalTotalWidth, currentVerticalTotalHeight, this.ColumnsWidth, child.DesiredSize.Height);
                            // Recorded before the animated offset is applied, so the list keeps
                            // the target corner.
                            columnPositions.Add(new Point(newRect.Left, newRect.Top));
                            Point from = new Point(newRect.Left, newRect.Top);
                            Point to = new Point(newRect.Left, newRect.Top);
                            if (this.IsAnimating)
                            {
                                if (progress <= 1)
                                {
                                    switch (oldLayoutMode)
                                    {
                                        case LayoutModes.VerticalWrap:
                                            if (panelIndex < verticalWrapPositions.Count)
                                            {
                                                to = verticalWrapPositions[panelIndex];
                                            }
                                            break;
                                        case LayoutModes.HorizontalWrap:
                                            if (panelIndex < horizontalWrapPositions.Count)
                                            {
                                                to = horizontalWrapPositions[panelIndex];
                                            }
                                            break;
                                        case LayoutModes.Vertical:
                                            if (panelIndex < verticalPositions.Count)
                                            {
                                                to = verticalPositions[panelIndex];
                                            }
                                            break;
                                    }
                                }
                                Point point = GetCalculatedPoint(new ExponentialInterpolation(), to, from, progress);
                                newRect = new Rect(point.X, point.Y, newRect.Width, newRect.Height);
                            }

                            panelIndex++;

                            // The child is arranged before the running position advances, so it
                            // sits at the position computed for it above.
                            child.Arrange(newRect);

                            int columnCount = itemsPerColumn;
                            if (currentColumn == 0)
                            {
                                columnCount = itemsPerColumn + column;
                            }
                            // The last column keeps taking children, so none is placed beyond
                            // ColumnsCount columns even when hidden children upset the counts.
                            if (iterator < columnCount - 1 || currentColumn == this.ColumnsCount - 1)
                            {
                                currentVerticalTotalHeight += child.DesiredSize.Height;
                                iterator++;
                            }
                            else
                            {
                                currentHorizontalTotalWidth += this.ColumnsWidth;
                                currentColumn++;
                                iterator = 0;
                                // Each new column starts again at y = 1, one ColumnsWidth to the
                                // right.
                                currentVerticalTotalHeight = 1;
                            }
                        }
                    }
                    break;
            }
            // The panel claims the whole arrange size in every mode.
            return finalSize;
        }

        #endregion
        #region internal
        #endregion
        #endregion

        #region properties

        // Using a DependencyProperty as the backing store for WrapWidth.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty WrapWidthProperty =
            DependencyProperty.Register("WrapWidth", typeof(double), typeof(ListPanel),
              new PropertyMetadata(double.NaN, OnWrapWidthPropertyChanged));

        // Using a DependencyProperty as the backing store for WrapHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty WrapHeightProperty =
            DependencyProperty.Register("WrapHeight", typeof(double), typeof(ListPanel),
              new PropertyMetadata(double.NaN, OnWrapHeightPropertyChanged));

        /// <summary>
        /// Registered under the name LayoutModes with default Vertical; every change goes through
        /// OnLayoutModesPropertyChanged, which starts the transition.
        /// </summary>
        public static readonly DependencyProperty LayoutModesProperty =
            DependencyProperty.Register("LayoutModes", typeof(LayoutModes), typeof(ListPanel),
              new PropertyMetadata(LayoutModes.Vertical, OnLayoutModesPropertyChanged));

        /// <summary>
        /// Default 100; a change only re-runs layout, with no range check.
        /// </summary>
        public static readonly DependencyProperty ColumnsWidthProperty =
            DependencyProperty.Register("ColumnsWidth", typeof(double), typeof(ListPanel),
              new PropertyMetadata(100.0d, OnColumnsWidthPropertyChanged));
        #endregion
    }
}
