/*
 * Keeps the template's scroll viewer under two references and forwards the scroll animation
 * settings to the animated one. It measures where an item container sits relative to that viewer,
 * and uses this to bring an item into view. OnApplyTemplate in ListBox.cs reads scrollView and
 * animatedScrollView from the same template part, so either, both or neither can be non-null.
 * Every method here checks which of them is present. IsOnCurrentPage also drives page navigation
 * in ListBox.cs. ScrollIntoView does nothing when CanScrollIntoView is false or the item is
 * already fully visible, and it swallows any exception it raises.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RalleLio.Utilities;
using RalleLio.WPF;

namespace RalleLio.WPF.Controls
{
    public partial class ListBox : System.Windows.Controls.ListBox
    {
        /// <summary>
        /// Holds the "ScrollViewer" template part typed as a standard ScrollViewer. It is null when
        /// the part is missing or of another type, and it is preferred over animatedScrollView when
        /// both are set.
        /// </summary>
        private System.Windows.Controls.ScrollViewer scrollView;
        /// <summary>
        /// Holds the same template part typed as vScrollViewer. When it is non-null, the animation
        /// settings are pushed to it and key presses are also routed to DoKeyDown.
        /// </summary>
        private vScrollViewer animatedScrollView;

        /// <summary>
        /// Gets or sets the duration of the scroll animation.
        /// </summary>
        [Description("Gets or sets the duration of the scroll animation.")]
        [Category("Scrolling")]
        public TimeSpan ScrollAnimationTime
        {
            set
            {
                // An equal value returns before SetValue is called.
                if ((TimeSpan)GetValue(ScrollAnimationTimeProperty) == value) return;
                SetValue(ScrollAnimationTimeProperty, value);
            }
            get
            {
                return (TimeSpan)GetValue(ScrollAnimationTimeProperty);
            }
        }


        /// <summary>
        /// Only forwards when the template has already supplied an animated viewer. The value is
        /// read back through the property rather than from e.NewValue.
        /// </summary>
        private static void OnIsScrollAnimationTimeChanged(DependencyObject d,
                                                           DependencyPropertyChangedEventArgs e)
        {
            ListBox listBox = d as ListBox;

            if (listBox != null && listBox.animatedScrollView != null)
            {
                listBox.animatedScrollView.ScrollAnimationTime = listBox.ScrollAnimationTime;
            }
        }

        /// <summary>
        /// DoKeyDown switches the mode to NO_ANIMATION and back for each key press, and both
        /// switches pass through here.
        /// </summary>
        private static void OnIsScrollAnimationModeChanged(DependencyObject d,
                                                           DependencyPropertyChangedEventArgs e)
        {
            ListBox listBox = d as ListBox;

            if (listBox != null && listBox.animatedScrollView != null)
            {
                listBox.animatedScrollView.ScrollAnimationMode = listBox.ScrollAnimationMode;
            }
        }



        /// <summary>
        /// Gets or sets the scroll animation mode.
        /// </summary>
        [Description("Gets or sets the scroll animation mode.")]
        [Category("Scrolling")]
        public ScrollAnimationModes ScrollAnimationMode
        {
            set
            {
                if ((ScrollAnimationModes)GetValue(ScrollAnimationModeProperty) == value) return;
                SetValue(ScrollAnimationModeProperty, value);
            }
            get
            {
                return (ScrollAnimationModes)GetValue(ScrollAnimationModeProperty);
            }
        }

        /// <summary>
        /// Gets the bounds of the item relative to the scroll viewer
        /// </summary>
        /// <param name="index">The container index</param>
        private Rect GetItemBounds(int index)
        {
            // Because of operator precedence this means scrollView ?? (animatedScrollView as
            // FrameworkElement), so the plain viewer wins when both are set.
            FrameworkElement container = this.scrollView ?? this.animatedScrollView as FrameworkElement;

            // ContainerFromIndex yields null for an item that has no generated container, and such
            // an item gets Rect.Empty.
            ListBoxItem itemContainer = this.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
            if (itemContainer == null)
            {
                return Rect.Empty;
            }

            try
            {
                // A viewer that has not been laid out yet (zero width or height) gives
                // default(Rect), which is an all-zero rectangle and not Rect.Empty.
                if (container != null &&
                    container.ActualWidth > 0 &&
                    container.ActualHeight > 0)
                {
                    // Maps the item's top-left and bottom-right corners into viewer coordinates.
                    // For example, a 20-pixel-high item starting 30 pixels above the viewer gets
                    // Top -30 and Bottom -10.
                    GeneralTransform transform = itemContainer.TransformToVisual(container);
                    return new Rect(transform.Transform(new Point(0, 0)), transform.Transform(new Point(itemContainer.ActualWidth, itemContainer.ActualHeight)));
                }
                return default(Rect);
            }
            catch (Exception)
            {
                // TransformToVisual throws when the two elements share no common visual ancestor;
                // that case also yields default(Rect).
                return default(Rect);
            }
        }

        /// <summary>
        /// Gets whether the item is on the current page
        /// </summary>
        internal bool IsOnCurrentPage(int index, out Rect itemsHostRect, out Rect listBoxItemRect)
        {
            // Uses the same viewer choice as GetItemBounds.
            FrameworkElement container = this.scrollView ?? this.animatedScrollView as FrameworkElement;
            // With no viewer there is nothing to scroll, so the item is reported as visible and
            // callers leave the offset alone.
            if (container == null)
            {
                itemsHostRect = Rect.Empty;
                listBoxItemRect = Rect.Empty;
                return true;
            }

            // The viewport in its own coordinates always starts at the origin, so only the item
            // rectangle needs transforming.
            itemsHostRect = new Rect(0, 0, container.ActualWidth, container.ActualHeight);

            //Check item container
            ListBoxItem itemContainer = this.ItemContainerGenerator.ContainerFromIndex(index) as ListBoxItem;
            // An item without a container is treated as off the page.
            if (itemContainer == null)
            {
                listBoxItemRect = Rect.Empty;
                return false;
            }

            try
            {
                if (container.ActualWidth > 0 &&
                    container.ActualHeight > 0)
                {
                    GeneralTransform generalTransform1 = itemContainer.TransformToVisual(container);
                    listBoxItemRect = new Rect(generalTransform1.Transform(new Point(0, 0)), generalTransform1.Transform(new Point(itemContainer.ActualWidth, itemContainer.ActualHeight)));
                    // Only vertical containment counts, and the whole item must fit. With a viewer
                    // 100 high, an item spanning 90 to 110 returns false; horizontal position is
                    // ignored.
                    return itemsHostRect.Top <= listBoxItemRect.Top && listBoxItemRect.Bottom <= itemsHostRect.Bottom;
                }
                // A zero-size viewer reports every item as off the page.
                listBoxItemRect = default(Rect);
                return false;
            }
            catch (Exception)
            {
                listBoxItemRect = default(Rect);
                return false;
            }
        }

        /// <summary>
        /// Scrolls the item into view
        /// </summary>
        /// <param name="index">The container index</param>
        public void ScrollIntoView(int index)
        {
            // Setting CanScrollIntoView to false turns this method into a no-op.
            if (!this.CanScrollIntoView) return;

            try
            {
                if (this.scrollView != null || this.animatedScrollView != null)
                {
                    Rect itemsHostBounds, itemBounds;
                    // An item that is already fully inside the viewport is left where it is.
                    if (!this.IsOnCurrentPage(index, out itemsHostBounds, out itemBounds))
                    {
                        // The starting offset comes from whichever viewer is present, with the
                        // plain one preferred.
                        double verticalOffset = 0;
                        if (this.scrollView != null)
                        {
                            verticalOffset = this.scrollView.VerticalOffset;
                        }
                        else
                        {
                            verticalOffset = ((System.Windows.Controls.ScrollViewer)this.animatedScrollView).VerticalOffset;
                        }

                        double delta = 0;

                        // With virtualization the vertical offset is compared with the item index
                        // directly, so offsets are treated as item counts. Pixel bounds are used
                        // only in the animated sub-branch.
                        if (VirtualizingStackPanel.GetIsVirtualizing(this))
                        {
                            if (this.scrollView != null)
                            {
                                double top = itemBounds.Top;
                                // An offset above the index means the item lies above the
                                // viewport, and scrolling to the index makes it the first row.
                                // Otherwise the else branch makes it the last row: index 30 with a
                                // viewport 10 items high gives offset 21, showing items 21 to 30.
                                if ((verticalOffset - index) > 0)
                                {
                                    if (this.animatedScrollView == null)
                                        this.scrollView.ScrollToVerticalOffset(index);
                                    else
                                    {
                                        // The animated value moves by the item's pixel Top. With
                                        // top -40 and value 100 the new value is 60; with top 250
                                        // and value 100 it is 350. Either way the item's top edge
                                        // reaches the viewport's top.
                                        if (itemBounds.Top < 0)
                                        {
                                            double topVal = Math.Abs(Math.Abs(top) - Math.Abs(this.animatedScrollView.GetVerticalValue()));
                                            this.animatedScrollView.SetVerticalValue(topVal);
                                        }
                                        else
                                        {
                                            double topVal = Math.Abs(Math.Abs(top) + Math.Abs(this.animatedScrollView.GetVerticalValue()));
                                            this.animatedScrollView.SetVerticalValue(topVal);
                                        }
                                    }
                                }
                                else
                                {
                                    // Uses the same index and pixel arithmetic as the branch
                                    // above, for items that lie below the viewport.
                                    if (this.animatedScrollView == null)
                                        this.scrollView.ScrollToVerticalOffset(index - scrollView.ViewportHeight + 1);
                                    else
                                    {
                                        if (itemBounds.Top < 0)
                                        {
                                            double topVal = Math.Abs(Math.Abs(top) - Math.Abs(this.animatedScrollView.GetVerticalValue()));
                                            this.animatedScrollView.SetVerticalValue(topVal);
                                        }
                                        else
                                        {
                                            double topVal = Math.Abs(Math.Abs(top) + Math.Abs(this.animatedScrollView.GetVerticalValue()));
                                            this.animatedScrollView.SetVerticalValue(topVal);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With only the animated viewer present, the index arithmetic is
                                // applied to it directly.
                                if ((verticalOffset - index) > 0)
                                {
                                    ((System.Windows.Controls.ScrollViewer)this.animatedScrollView).ScrollToVerticalOffset(index);
                                }
                                else
                                {
                                    ((System.Windows.Controls.ScrollViewer)this.animatedScrollView).ScrollToVerticalOffset(index - ((System.Windows.Controls.ScrollViewer)this.animatedScrollView).ViewportHeight + 1);
                                }
                            }
                            // The virtualized path ends here; the pixel arithmetic below is for
                            // non-virtualized panels only.
                            return;
                        }
                        // When an item sticks out below the viewport, scroll down by the overflow.
                        // With viewport 0..100, item 120..150 and offset 200, delta is 50 and the
                        // offset becomes 250.
                        if (itemsHostBounds.Bottom < itemBounds.Bottom)
                        {
                            delta = itemBounds.Bottom - itemsHostBounds.Bottom;
                            verticalOffset += delta;
                        }
                        // After the first shift the item's top sits at Top - delta, and this
                        // aligns it to the viewport top if it is still above. Item -30..-10 gives
                        // offset 200 - 30 = 170. An item taller than the viewport, such as 80..260
                        // in a viewport 100 high, gets +160 and then -80, so its top ends up
                        // aligned.
                        if (itemBounds.Top - delta < itemsHostBounds.Top)
                        {
                            verticalOffset -= (itemsHostBounds.Top - (itemBounds.Top - delta));
                        }
                        if (this.scrollView != null)
                        {
                            this.scrollView.ScrollToVerticalOffset(verticalOffset);
                        }
                        else
                        {
                            // The animated viewer is only told to scroll when the target offset
                            // differs from the current one.
                            if (((System.Windows.Controls.ScrollViewer)this.animatedScrollView).VerticalOffset != verticalOffset)
                            {
                                ((System.Windows.Controls.ScrollViewer)this.animatedScrollView).ScrollToVerticalOffset(verticalOffset);
                            }
                            return;
                        }
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
