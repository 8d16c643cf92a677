using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using RalleLio.Utilities;
using System.Xaml;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// RalleLio theme type.
    /// </summary>
    public enum RalleLioThemes
    {
        /// <summary>
        /// Default theme.
        /// </summary>
        Default,

        /// <summary>
        /// Office 2010 Black theme.
        /// </summary>
        Office2010Black,
        
        /// <summary>
        /// Office 2010 Blue theme.
        /// </summary>
        Office2010Blue,

        /// <summary>
        /// Office 2010 Silver theme.
        /// </summary>
        Office2010Silver,
        
        /// <summary>
        /// Office 2007 Black theme.
        /// </summary>
        Office2007Black,

        /// <summary>
        /// Office 2007 Blue theme.
        /// </summary>
        Office2007Blue,
        
        /// <summary>
        /// Office 2007 Silver theme.
        /// </summary>
        Office2007Silver,

        /// <summary>
        /// Silver theme.
        /// </summary>
        Silver,
    }
}
