using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Xaml;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// the image relation
    /// </summary>
    public enum TextImageRelation
    {
        /// <summary>
        /// image before text
        /// </summary>
        ImageBeforeText,
        /// <summary>
        /// image above text
        /// </summary>
        ImageAboveText,
        /// <summary>
        /// text above image
        /// </summary>
        TextAboveImage,
        /// <summary>
        /// text before image
        /// </summary>
        TextBeforeImage,
        /// <summary>
        /// image over text
        /// </summary>
        Overlay
    }
}
