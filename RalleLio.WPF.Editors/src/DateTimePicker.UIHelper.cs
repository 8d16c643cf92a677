using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Media;

namespace RalleLio.WPF.Controls
{
    public partial class DateTimePicker
    {
        /// <summary>
        /// Helper that searches for certain parent types
        /// </summary>
        public static class UIHelper
        {
            /// <summary>
            /// Find a given type of Parent anywhere above the child in the visual tree
            /// </summary>
            /// <typeparam name="T">Type of DependencyObject ancestor to search for</typeparam>
            /// <param name="child">Child element to search from</param>
            /// <returns>Parent of the given type if found, null otherwise</returns>
            public static T FindVisualParent<T>(DependencyObject child)
                where T : DependencyObject
            {
                // Walks up the visual tree one level at a time and returns the nearest ancestor of
                // type T. The child itself is never returned. Returns null at the root.
                DependencyObject parentObject = VisualTreeHelper.GetParent(child);

                if (parentObject == null)
                    return null;

                //check if the parent matches the type we're looking for
                T parent = parentObject as T;
                if (parent != null)
                {
                    return parent;
                }
                else
                {
                    // Recurses once per level, so the depth of the call stack equals the depth of
                    // the visual tree.
                    return FindVisualParent<T>(parentObject);
                }
            }
        }
    }
}
