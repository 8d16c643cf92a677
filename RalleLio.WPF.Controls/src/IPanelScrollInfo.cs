using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using RalleLio.Utilities;
using System.Xaml;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Determines the ScrollablePanel state
    /// </summary>
    public interface IPanelScrollInfo
    {
        /// <summary>
        /// Line down
        /// </summary>
        void LineDown();

        /// <summary>
        /// Line left
        /// </summary>
        void LineLeft();

        /// <summary>
        /// Line right
        /// </summary>
        void LineRight();

        /// <summary>
        /// Line up
        /// </summary>
        void LineUp();

        /// <summary>
        /// Make a visual visible
        /// </summary>
        /// <param name="visual">The visual</param>
        /// <param name="rectangle">The %control rectangle</param>
        /// <returns>The control rectangle to be made visible</returns>
        Rect MakeVisible(UIElement visual, Rect rectangle);

        /// <summary>
        /// Mouse wheel down
        /// </summary>
        void MouseWheelDown();

        /// <summary>
        /// Mouse wheel left
        /// </summary>
        void MouseWheelLeft();

        /// <summary>
        /// Mouse wheel right
        /// </summary>
        void MouseWheelRight();

        /// <summary>
        /// Mouse wheel up
        /// </summary>
        void MouseWheelUp();

        /// <summary>
        /// Page down
        /// </summary>
        void PageDown();

        /// <summary>
        /// Page left
        /// </summary>
        void PageLeft();

        /// <summary>
        /// Page right
        /// </summary>
        void PageRight();

        /// <summary>
        /// Page up
        /// </summary>
        void PageUp();

        /// <summary>
        /// Set the horizontal scroll position
        /// </summary>
        /// <param name="offset">The new horizontal scroll position</param>
        void SetHorizontalOffset(double offset);

        /// <summary>
        /// Set the vertical scroll position
        /// </summary>
        /// <param name="offset">The new vertical scroll position</param>
        void SetVerticalOffset(double offset);

        /// <summary>
        /// Gets or sets a value indicating if it is possible to scroll the content horizontally
        /// </summary>
        bool CanHorizontallyScroll { get; set; }
        /// <summary>
        /// Gets or sets a value indicating if it is possible to scroll the content vertically
        /// </summary>
        bool CanVerticallyScroll { get; set; }
        /// <summary>
        /// Gets the total visible height of the scrolling content
        /// </summary>
        double ExtentHeight { get; }
        /// <summary>
        /// Gets the total visible width of the scrolling content
        /// </summary>
        double ExtentWidth { get; }
        /// <summary>
        /// Gets the horizontal offset of the scrolling content
        /// </summary>
        double HorizontalOffset { get; }
        /// <summary>
        /// Get the ScrollablePanel own of this scroll info object
        /// </summary>
        ScrollablePanel ScrollOwner { get; set; }
        /// <summary>
        /// Gets the vertical offset of the scrolling content
        /// </summary>
        double VerticalOffset { get; }
        /// <summary>
        /// Gets the height of the viewport for this content
        /// </summary>
        double ViewportHeight { get; }
        /// <summary>
        /// Gets the width of the viewport for this content
        /// </summary>
        double ViewportWidth { get; }
    }
}
