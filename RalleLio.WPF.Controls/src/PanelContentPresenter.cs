using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// The content part of a <see cref="ScrollablePanel"/>. When the content implements
    /// <see cref="IPanelScrollInfo"/> it scrolls itself; otherwise this presenter does, measuring the
    /// content unconstrained on the scrollable axes and arranging it shifted by the offsets.
    /// </summary>
    public class PanelContentPresenter : ContentPresenter, IPanelScrollInfo
    {
        /// <summary>
        /// Has no change callback and does not affect layout here.
        /// </summary>
        public static readonly DependencyProperty IsHoveredProperty =
            DependencyProperty.Register("IsHovered", typeof(bool), typeof(PanelContentPresenter), new PropertyMetadata(false));

        private Size extent;
        private Size viewport;
        private Vector offset;

        public PanelContentPresenter()
        {
            // The content is shifted by the offsets, and clipping keeps it from drawing outside
            // the presenter.
            ClipToBounds = true;
        }

        /// <summary>Gets or sets whether a scroll arrow of the owner is hovered.</summary>
        public bool IsHovered
        {
            get { return (bool)GetValue(IsHoveredProperty); }
            set { SetValue(IsHoveredProperty, value); }
        }

        public ScrollablePanel ScrollOwner { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public bool CanVerticallyScroll { get; set; }
        public double ExtentHeight { get { return extent.Height; } }
        public double ExtentWidth { get { return extent.Width; } }
        public double HorizontalOffset { get { return offset.X; } }
        public double VerticalOffset { get { return offset.Y; } }
        public double ViewportHeight { get { return viewport.Height; } }
        public double ViewportWidth { get { return viewport.Width; } }

        /// <summary>
        /// Connects the owner to the scroll info: the content's own when it has one, else this.
        /// </summary>
        public void HookupScrollingComponents(ScrollablePanel owner)
        {
            ScrollOwner = owner;
            // Order matters: the content's own scroll info first, then the first visual child, and
            // this presenter last.
            IPanelScrollInfo info = Content as IPanelScrollInfo;
            if (info == null && VisualTreeHelper.GetChildrenCount(this) > 0)
                info = VisualTreeHelper.GetChild(this, 0) as IPanelScrollInfo;
            if (info == null) info = this;
            info.ScrollOwner = owner;
            // A null owner clears only ScrollOwner on the info. No owner's ScrollInfo is changed.
            if (owner != null) owner.ScrollInfo = info;
        }

        private UIElement Child
        {
            get { return VisualTreeHelper.GetChildrenCount(this) > 0 ? VisualTreeHelper.GetChild(this, 0) as UIElement : null; }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            UIElement child = Child;
            if (child == null) return new Size();
            // Unbounded on the scrollable axes, so the child reports its full size, which becomes
            // the extent.
            Size childConstraint = new Size(
                CanHorizontallyScroll ? double.PositiveInfinity : constraint.Width,
                CanVerticallyScroll ? double.PositiveInfinity : constraint.Height);
            child.Measure(childConstraint);
            UpdateScrollData(constraint, child.DesiredSize);
            // Never asks for more than the constraint, so a child 500 wide in 200 gives 200.
            return new Size(Math.Min(constraint.Width, child.DesiredSize.Width), Math.Min(constraint.Height, child.DesiredSize.Height));
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            UIElement child = Child;
            if (child != null)
            {
                // Run again with the arrange size as the viewport, since it can differ from the
                // measure constraint.
                UpdateScrollData(arrangeSize, extent);
                // At least the viewport on each axis, so a smaller child still fills it: viewport
                // 200x100 with extent 500x50 arranges 500x100.
                Size childSize = new Size(Math.Max(arrangeSize.Width, extent.Width), Math.Max(arrangeSize.Height, extent.Height));
                // A negative position shifts the content by the offsets.
                child.Arrange(new Rect(new Point(-offset.X, -offset.Y), childSize));
            }
            return arrangeSize;
        }

        private void UpdateScrollData(Size newViewport, Size newExtent)
        {
            // An infinite viewport from an unbounded parent becomes the extent, so nothing scrolls
            // on that axis.
            if (double.IsInfinity(newViewport.Width)) newViewport.Width = newExtent.Width;
            if (double.IsInfinity(newViewport.Height)) newViewport.Height = newExtent.Height;
            bool changed = !DoubleUtil.AreClose(viewport.Width, newViewport.Width) || !DoubleUtil.AreClose(viewport.Height, newViewport.Height)
                || !DoubleUtil.AreClose(extent.Width, newExtent.Width) || !DoubleUtil.AreClose(extent.Height, newExtent.Height);
            viewport = newViewport;
            extent = newExtent;
            // Offsets stay in 0 to extent minus viewport. An extent of 500 in 200 allows 0 to 300,
            // and an extent smaller than the viewport allows only 0.
            Vector clamped = new Vector(Clamp(offset.X, extent.Width - viewport.Width), Clamp(offset.Y, extent.Height - viewport.Height));
            if (clamped != offset) { offset = clamped; changed = true; }
            // The owner is told only on a real change, which keeps layout and scroll updates from
            // repeating.
            if (changed && ScrollOwner != null) ScrollOwner.InvalidateScrollInfo();
        }

        private static double Clamp(double value, double max)
        {
            // Math.Max(0, max) makes a negative range clamp to 0.
            return Math.Max(0, Math.Min(value, Math.Max(0, max)));
        }

        public void SetHorizontalOffset(double newOffset)
        {
            // Ignored on an axis that cannot scroll.
            if (!CanHorizontallyScroll) return;
            newOffset = Clamp(newOffset, extent.Width - viewport.Width);
            // AreClose avoids a new arrange for rounding noise.
            if (DoubleUtil.AreClose(newOffset, offset.X)) return;
            offset.X = newOffset;
            InvalidateArrange();
            if (ScrollOwner != null) ScrollOwner.InvalidateScrollInfo();
        }

        public void SetVerticalOffset(double newOffset)
        {
            if (!CanVerticallyScroll) return;
            newOffset = Clamp(newOffset, extent.Height - viewport.Height);
            if (DoubleUtil.AreClose(newOffset, offset.Y)) return;
            offset.Y = newOffset;
            InvalidateArrange();
            if (ScrollOwner != null) ScrollOwner.InvalidateScrollInfo();
        }

        public void LineUp() { SetVerticalOffset(VerticalOffset - ScrollablePanel.scrollLineDelta); }
        public void LineDown() { SetVerticalOffset(VerticalOffset + ScrollablePanel.scrollLineDelta); }
        public void LineLeft() { SetHorizontalOffset(HorizontalOffset - ScrollablePanel.scrollLineDelta); }
        public void LineRight() { SetHorizontalOffset(HorizontalOffset + ScrollablePanel.scrollLineDelta); }
        /// <summary>
        /// A page is one viewport.
        /// </summary>
        public void PageUp() { SetVerticalOffset(VerticalOffset - ViewportHeight); }
        public void PageDown() { SetVerticalOffset(VerticalOffset + ViewportHeight); }
        public void PageLeft() { SetHorizontalOffset(HorizontalOffset - ViewportWidth); }
        public void PageRight() { SetHorizontalOffset(HorizontalOffset + ViewportWidth); }
        public void MouseWheelUp() { SetVerticalOffset(VerticalOffset - ScrollablePanel.mouseWheelDelta); }
        public void MouseWheelDown() { SetVerticalOffset(VerticalOffset + ScrollablePanel.mouseWheelDelta); }
        public void MouseWheelLeft() { SetHorizontalOffset(HorizontalOffset - ScrollablePanel.mouseWheelDelta); }
        public void MouseWheelRight() { SetHorizontalOffset(HorizontalOffset + ScrollablePanel.mouseWheelDelta); }

        /// <summary>Scrolls the least distance that brings the rectangle of the visual into view.</summary>
        public Rect MakeVisible(UIElement visual, Rect rectangle)
        {
            UIElement child = Child;
            // Rect.Empty when the visual is not inside this presenter or there is no child.
            if (visual == null || child == null || !IsAncestorOf(visual)) return Rect.Empty;
            // Child coordinates are content coordinates without the offset.
            Rect r = visual.TransformToAncestor(child).TransformBounds(rectangle);
            double x = offset.X, y = offset.Y;
            // Right and bottom are set first and left and top after, so the left or top edge wins
            // for a rectangle larger than the viewport: viewport 100 with rect 50 to 250 at offset
            // 0 gives 150, then 50.
            if (r.Right > x + viewport.Width) x = r.Right - viewport.Width;
            if (r.Left < x) x = r.Left;
            if (r.Bottom > y + viewport.Height) y = r.Bottom - viewport.Height;
            if (r.Top < y) y = r.Top;
            SetHorizontalOffset(x);
            SetVerticalOffset(y);
            // Returned in this presenter's coordinates after the offsets were clamped, so it may
            // still lie partly outside.
            r.Offset(-offset.X, -offset.Y);
            return r;
        }
    }
}
