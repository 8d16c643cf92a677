using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// The container of <see cref="ListBox"/>: a WPF list box item with a <see cref="Text"/> used
    /// for sorting, searching and filtering, and a foreground that follows the selection.
    /// </summary>
    public class ListBoxItem : System.Windows.Controls.ListBoxItem
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text", typeof(string), typeof(ListBoxItem), new PropertyMetadata(string.Empty, OnTextPropertyChanged));

        public static readonly DependencyProperty SelectedForegroundProperty = DependencyProperty.Register(
            "SelectedForeground", typeof(Brush), typeof(ListBoxItem), new PropertyMetadata(null, OnForegroundBrushChanged));

        public static readonly DependencyProperty NormalForegroundProperty = DependencyProperty.Register(
            "NormalForeground", typeof(Brush), typeof(ListBoxItem), new PropertyMetadata(null, OnForegroundBrushChanged));

        /// <summary>The list that prepared this container, if any.</summary>
        internal ListBox selector;

        /// <summary>Gets or sets the item text; when empty the content's text is used.</summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>Gets or sets the foreground used while the item is selected (none: inherited).</summary>
        public Brush SelectedForeground
        {
            get { return (Brush)GetValue(SelectedForegroundProperty); }
            set { SetValue(SelectedForegroundProperty, value); }
        }

        /// <summary>Gets or sets the foreground used while the item is not selected (none: inherited).</summary>
        public Brush NormalForeground
        {
            get { return (Brush)GetValue(NormalForegroundProperty); }
            set { SetValue(NormalForegroundProperty, value); }
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ListBoxItem item = (ListBoxItem)d;
            item.DoTextPropertyChanged(item);
        }

        private static void OnForegroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ListBoxItem)d).SynchronizeForegrounds();
        }

        /// <summary>Called when <see cref="Text"/> changes; the list's filter caches become stale.</summary>
        protected virtual void DoTextPropertyChanged(ListBoxItem item)
        {
        }

        /// <summary>
        /// Applies <see cref="SelectedForeground"/> or <see cref="NormalForeground"/> for the
        /// current selection state; with neither set, the foreground is left inherited.
        /// </summary>
        public void SynchronizeForegrounds()
        {
            Brush brush = IsSelected ? SelectedForeground : NormalForeground;
            if (brush != null)
                Foreground = brush;
            else if (SelectedForeground != null || NormalForeground != null)
                ClearValue(ForegroundProperty);
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            SynchronizeForegrounds();
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);
            SynchronizeForegrounds();
        }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(Text)) return Text;
            return Content != null ? Content.ToString() : string.Empty;
        }
    }

    /// <summary>The container a <see cref="ListBox"/> makes while it serves a <see cref="ComboBox"/>.</summary>
    public class ComboBoxItem : ListBoxItem
    {
    }

    /// <summary>
    /// The library's combo box. Nothing in this library reads its members; a <see cref="ListBox"/>
    /// that serves one (its associatedComboBox) makes <see cref="ComboBoxItem"/> containers.
    /// </summary>
    public class ComboBox : System.Windows.Controls.ComboBox
    {
    }
}
