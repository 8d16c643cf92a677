/*
 * Moves keyboard focus to an element when its attached ForceFocus property changes to true. The
 * callback runs only on a value change, so a second request needs the property set back to false
 * first. Setting it to false moves no focus.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ellenia.Pawnshop.Gui.View.Base
{
    public static class FocusBehaviour
    {
        #region Properties
        /// <summary>
        /// Attached boolean defaulting to false. The inline callback holds the entire behaviour, so
        /// there is no separate handler method.
        /// </summary>
        public static readonly DependencyProperty ForceFocusProperty =
            DependencyProperty.RegisterAttached("ForceFocus", typeof(bool), typeof(FocusBehaviour), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
                                                                                                                                   new PropertyChangedCallback((DependencyObject d, DependencyPropertyChangedEventArgs e) =>
                                                                                                                                    {
                                                                                                                                       // Only the change to true acts. A change to false is
                                                                                                                                       // ignored, but the property must pass through false
                                                                                                                                       // before another true can refocus the element.
                                                                                                                                       if ((bool)e.NewValue)
                                                                                                                                       {
                                                                                                                                           // Targets that are not UIElements are ignored. Focus
                                                                                                                                           // returns false and does nothing when the element
                                                                                                                                           // cannot take focus, for example when it is
                                                                                                                                           // disabled, hidden or not focusable.
                                                                                                                                           if (d is UIElement)
                                                                                                                                           {
                                                                                                                                               ((UIElement)d).Focus();
                                                                                                                                           }
                                                                                                                                       }
                                                                                                                                    })));
        public static bool GetForceFocus(DependencyObject d)
        {
            return (bool)d.GetValue(ForceFocusProperty);
        }
        #endregion
        public static void SetForceFocus(DependencyObject d, bool val)
        {
            d.SetValue(ForceFocusProperty, val);
        }
    }
}
