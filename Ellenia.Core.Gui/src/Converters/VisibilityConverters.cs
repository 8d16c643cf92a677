/*
 * Provides ready-made WPF converters that turn a bound value, and optionally the
 * ConverterParameter, into a Visibility. Each static property builds a new instance wrapping one
 * shared static lambda, and Convert simply calls it with the value and parameter. None of the
 * presets supplies a back function, so ConvertBack returns null for all of them.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Ellenia.Core.Gui.Converters
{
    public class VisibilityConverters : IValueConverter
    {
        readonly Func<object, object, object> _convertFunc;
        readonly Func<object, object, object> _convertBackFunc;

        /// <summary>
        /// Custom converters can pass their own functions; leaving convertBackFunc null makes
        /// ConvertBack return null.
        /// </summary>
        public VisibilityConverters(Func<object, object, object> convertFunc, Func<object, object, object> convertBackFunc = null)
        {
            _convertFunc = convertFunc;
            _convertBackFunc = convertBackFunc;
        }

        #region Boolean constants

        /// <summary>
        /// Null counts as false, but a non-null value that is not a bool throws
        /// InvalidCastException on the unboxing cast.
        /// </summary>
        static readonly Func<object, object, object> _trueToCollapsed = (v, p) => (bool)(v ?? false) ? Visibility.Collapsed : Visibility.Visible;

        public static VisibilityConverters TrueToCollapsed => new VisibilityConverters(_trueToCollapsed);

        static readonly Func<object, object, object> _trueToHidden = (v, p) => (bool)(v ?? false) ? Visibility.Hidden : Visibility.Visible;

        public static VisibilityConverters TrueToHidden => new VisibilityConverters(_trueToHidden);

        static readonly Func<object, object, object> _trueToVisible = (v, p) => (bool)(v ?? false) ? Visibility.Visible : Visibility.Collapsed;

        public static VisibilityConverters TrueToVisible => new VisibilityConverters(_trueToVisible);
        #endregion

        #region Null constants
        static readonly Func<object, object, object> _nullToCollapsed = (v, p) => v == null ? Visibility.Collapsed : Visibility.Visible;

        public static VisibilityConverters NullToCollapsed => new VisibilityConverters(_nullToCollapsed);

        static readonly Func<object, object, object> _nullToHidden = (v, p) => v == null ? Visibility.Hidden : Visibility.Visible;

        public static VisibilityConverters NullToHidden => new VisibilityConverters(_nullToHidden);

        static readonly Func<object, object, object> _nullToVisible = (v, p) => v == null ? Visibility.Visible : Visibility.Collapsed;

        public static VisibilityConverters NullToVisible => new VisibilityConverters(_nullToVisible);
        #endregion

        #region Equal constants
        /// <summary>
        /// Compares string forms, so value 5 with parameter "5" matches, and a null value matches a
        /// null parameter.
        /// </summary>
        static readonly Func<object, object, object> _equalToCollapsed = (v, p) => (v?.ToString()) == (p?.ToString()) ? Visibility.Collapsed : Visibility.Visible;

        public static VisibilityConverters EqualToCollapsed => new VisibilityConverters(_equalToCollapsed);

        static readonly Func<object, object, object> _equalToHidden = (v, p) => (v?.ToString()) == (p?.ToString()) ? Visibility.Hidden : Visibility.Visible;

        public static VisibilityConverters EqualToHidden => new VisibilityConverters(_equalToHidden);

        static readonly Func<object, object, object> _equalToVisible = (v, p) => (v?.ToString()) == (p?.ToString()) ? Visibility.Visible : Visibility.Collapsed;

        public static VisibilityConverters EqualToVisible => new VisibilityConverters(_equalToVisible);
        #endregion

        #region Greater constants
        static readonly Func<object, object, object> _greaterToCollapsed = (v, p) => System.Convert.ToDouble(v) > System.Convert.ToDouble(p) ? Visibility.Collapsed : Visibility.Visible;

        public static VisibilityConverters GreaterToCollapsed => new VisibilityConverters(_greaterToCollapsed);

        static readonly Func<object, object, object> _greaterToHidden = (v, p) => System.Convert.ToDouble(v) > System.Convert.ToDouble(p) ? Visibility.Hidden : Visibility.Visible;

        public static VisibilityConverters GreaterToHidden => new VisibilityConverters(_greaterToHidden);

        /// <summary>
        /// When the value is not greater, this variant returns Hidden, not the Collapsed used by
        /// the other Visible variants.
        /// </summary>
        static readonly Func<object, object, object> _greaterToVisible = (v, p) => System.Convert.ToDouble(v) > System.Convert.ToDouble(p) ? Visibility.Visible : Visibility.Hidden;

        public static VisibilityConverters GreaterToVisible => new VisibilityConverters(_greaterToVisible);
        #endregion

        #region Command constants
        /// <summary>
        /// Visible only for an ICommand whose CanExecute(parameter) is true; the result changes
        /// only when the binding itself updates.
        /// </summary>
        static readonly Func<object, object, object> _collapsedOnNoExecute = (v, p) => (v is System.Windows.Input.ICommand && (v as System.Windows.Input.ICommand).CanExecute(p)) ? Visibility.Visible : Visibility.Collapsed;

        public static VisibilityConverters CommandCanExecute => new VisibilityConverters(_collapsedOnNoExecute);

        #endregion

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Must not be called with a null convert function, because the call is unguarded.
            return _convertFunc(value, parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return _convertBackFunc?.Invoke(value, parameter);
        }
    }
}
