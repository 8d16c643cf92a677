using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using RalleLio.Utilities;
using System.Xaml;

namespace RalleLio.WPF.Controls
{
    /// <summary>
	/// Enumerates the vSlideShow animation types
	/// </summary>
	public enum AnimationType
	{
		/// <summary>
		/// No animation
		/// </summary>
		None,

		/// <summary>
		/// Bounds animation
		/// </summary>
		Bounds,

		/// <summary>
		/// Opacity animation
		/// </summary>
		Opacity,
    }

    /// <summary>
    /// Represents the animation type
    /// </summary>
    public enum EdgeBehaviorEnum
    {
        /// <summary>
        /// Ease in
        /// </summary>
        EaseIn,

        /// <summary>
        /// Ease out
        /// </summary>
        EaseOut,

        /// <summary>
        /// Ease in out
        /// </summary>
        EaseInOut,
    }
}
