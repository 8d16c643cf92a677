using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using RalleLio.Utilities;
using System.Xaml;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents scroll animation
    /// </summary>
    public enum ScrollAnimationModes
    {
        /// <summary>
        /// Animation is not performed and the scroll is applied immediately
        /// </summary>
        NO_ANIMATION,
        /// <summary>
        /// Scroll animation is performed using storyboard
        /// </summary>
        DEFAULT,
        /// <summary>
        /// Smooth scroll animation
        /// </summary>
        SMOOTH_SCROLL
    }
}
