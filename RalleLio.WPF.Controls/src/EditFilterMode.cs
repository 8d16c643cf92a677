using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using RalleLio.Utilities;
using System.Xaml;


namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Edit filter mode.
    /// </summary>
    public enum EditFilterMode
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// StartsWith
        /// </summary>
        StartsWith,

        /// <summary>
        /// StartsWithCaseSensitive
        /// </summary>
        StartsWithCaseSensitive,

        /// <summary>
        /// Contains
        /// </summary>
        Contains,

        /// <summary>
        /// ContainsCaseSensitive
        /// </summary>
        ContainsCaseSensitive,

        /// <summary>
        /// EndsWith
        /// </summary>
        EndsWith,

        /// <summary>
        /// EndsWithCaseSensitive
        /// </summary>
        EndsWithCaseSensitive,

        /// <summary>
        /// Equals
        /// </summary>
        Equals,

        /// <summary>
        /// EqualsCaseSensitive
        /// </summary>
        EqualsCaseSensitive,
    }
}
