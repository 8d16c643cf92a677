using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using RalleLio.Utilities;
using System.Xaml;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Scroll types
    /// </summary>
    public enum ScrollType
    {
        /// <summary>
        /// Click scroll mode
        /// </summary>
        Click,
        /// <summary>
        /// Hover scroll mode
        /// </summary>
        Hover
    }
}
