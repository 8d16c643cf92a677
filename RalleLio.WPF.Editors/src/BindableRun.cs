/*
 * Lets a Run's text be data-bound: BoundText is a dependency property, and its change callback
 * copies each new string into the Run's own Text.
 */
using System.Windows.Documents;
using System.Windows;

namespace RalleLio.WPF.Controls {
    public class BindableRun : Run {
        public static readonly DependencyProperty BoundTextProperty =
            DependencyProperty.Register("BoundText", typeof(string), typeof(BindableRun), new PropertyMetadata(OnBoundTextChanged));

        /// <summary>
        /// Runs on every BoundText change, including one made by a binding, so Text follows the
        /// bound source.
        /// </summary>
        static void OnBoundTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            (d as Run).Text = e.NewValue as string;
        }

        public string BoundText {
            get {
                return GetValue(BoundTextProperty) as string;
            }
            set {
                SetValue(BoundTextProperty, value);
            }
        }
    }
}
