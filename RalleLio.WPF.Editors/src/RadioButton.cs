using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents a button that allows a user to select a single option from a group of options.
    /// </summary>
    [Description("Represents a button that allows a user to select a single option from a group of options.")]
    public class RadioButton : System.Windows.Controls.RadioButton,IEditorBase
    {
        private Brush normalRadioMarkBrush;
        private bool synchronizingRadioMarkBrush;

        #region Editor Base

        /// <summary>
        /// Occurs when the editor is key pressed
        /// </summary>
        public event EventHandler<KeyEventArgs> EditorKeyPressed;
        /// <summary>
        /// Raised to send event when the editor is key pressed
        /// </summary>
        /// <param name="args"><see cref="System.Windows.Input.KeyEventArgs"/></param>
        protected virtual void OnEditorKeyPressed(KeyEventArgs args)
        {
            // The null check keeps raising safe when no handler is attached; the event fires
            // before the base key handling runs.
            if (EditorKeyPressed != null)
            {
                EditorKeyPressed(this, args);
            }
        }

        #endregion

        #region Radio Mark Brush Disabled

        /// <summary>
        /// Identifies the RadioMarkBrushDisabled dependency property.
        /// </summary>
        public static readonly DependencyProperty RadioMarkBrushDisabledProperty =
            DependencyProperty.Register("RadioMarkBrushDisabled", typeof(Brush), typeof(RadioButton),
                new PropertyMetadata(new SolidColorBrush(Colors.Gray), RadioMarkBrushDisabledPropertyChanged));
        /// <summary>
        /// RadioMarkBrushDisabled changed handler
        /// </summary>
        /// <param name="d">The current object that value changed</param>
        /// <param name="e">Event args</param>
        private static void RadioMarkBrushDisabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The mark brushes are only read by SynchronizeRadioMarkBrushs, so changing the
            // disabled brush alone does not repaint the mark until the next state change.
            RadioButton c = d as RadioButton;
        }
        /// <summary>
        /// Gets or sets the RadioMarkBrushDisabled property.
        /// </summary>
        public Brush RadioMarkBrushDisabled
        {
            get { return (Brush)GetValue(RadioMarkBrushDisabledProperty); }
            set { SetValue(RadioMarkBrushDisabledProperty, value); }
        }

        #endregion
        #region Radio Mark Brush

        /// <summary>
        /// Identifies the RadioMarkBrush dependency property.
        /// </summary>
        public static readonly DependencyProperty RadioMarkBrushProperty =
            DependencyProperty.Register("RadioMarkBrush", typeof(Brush), typeof(RadioButton),
                new PropertyMetadata(null, RadioMarkBrushPropertyChanged));
        /// <summary>
        /// RadioMarkBrush changed handler
        /// </summary>
        /// <param name="d">The current object that value changed</param>
        /// <param name="e">Event args</param>
        private static void RadioMarkBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // This handler must not call SynchronizeRadioMarkBrushs, because that method assigns
            // RadioMarkBrush and would re-enter this callback. A value set from outside is kept as
            // the normal brush.
            RadioButton c = d as RadioButton;
            if (c != null && !c.synchronizingRadioMarkBrush)
                c.normalRadioMarkBrush = (Brush)e.NewValue;
        }
        /// <summary>
        /// Gets or sets the RadioMarkBrush property.
        /// </summary>
        public Brush RadioMarkBrush
        {
            get { return (Brush)GetValue(RadioMarkBrushProperty); }
            set { SetValue(RadioMarkBrushProperty, value); }
        }

        #endregion
        #region Radio Mark Brush Pressed

        /// <summary>
        /// Identifies the RadioMarkBrushPressed dependency property.
        /// </summary>
        public static readonly DependencyProperty RadioMarkBrushPressedProperty =
            DependencyProperty.Register("RadioMarkBrushPressed", typeof(Brush), typeof(RadioButton),
                new PropertyMetadata(null, RadioMarkBrushPressedPropertyChanged));
        /// <summary>
        /// RadioMarkBrushPressed changed handler
        /// </summary>
        /// <param name="d">The current object that value changed</param>
        /// <param name="e">Event args</param>
        private static void RadioMarkBrushPressedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A new pressed brush is applied at once when the control is already checked or
            // pressed.
            RadioButton c = d as RadioButton;
            if (c != null)
            {
                c.SynchronizeRadioMarkBrushs();
            }
        }
        /// <summary>
        /// Gets or sets the RadioMarkBrushPressed property.
        /// </summary>
        public Brush RadioMarkBrushPressed
        {
            get { return (Brush)GetValue(RadioMarkBrushPressedProperty); }
            set { SetValue(RadioMarkBrushPressedProperty, value); }
        }

        #endregion
        #region Radio Mark Brush Highlight

        /// <summary>
        /// Identifies the RadioMarkBrushHighlight dependency property.
        /// </summary>
        public static readonly DependencyProperty RadioMarkBrushHighlightProperty =
            DependencyProperty.Register("RadioMarkBrushHighlight", typeof(Brush), typeof(RadioButton),
                new PropertyMetadata(null, RadioMarkBrushHighlightPropertyChanged));
        /// <summary>
        /// RadioMarkBrushHighlight changed handler
        /// </summary>
        /// <param name="d">The current object that value changed</param>
        /// <param name="e">Event args</param>
        private static void RadioMarkBrushHighlightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A new hover brush is applied at once when the mouse is already over the control.
            RadioButton c = d as RadioButton;
            if (c != null)
            {
                c.SynchronizeRadioMarkBrushs();
            }
        }
        /// <summary>
        /// Gets or sets the RadioMarkBrushHighlight property.
        /// </summary>
        public Brush RadioMarkBrushHighlight
        {
            get { return (Brush)GetValue(RadioMarkBrushHighlightProperty); }
            set { SetValue(RadioMarkBrushHighlightProperty, value); }
        }

        #endregion

        #region Internal Properties
        /// <summary>
        /// The Radio element
        /// </summary>
        public Grid Radio { get; internal set; }
        /// <summary>
        /// The ContentPresenter element
        /// </summary>
        public ContentPresenter ContentPresenter { get; internal set; }
        /// <summary>
        /// The main layout element
        /// </summary>
        public Grid Layout { get; internal set; }
        #endregion
        #region Template Parts

        /// <summary>
        /// Template part Layout name
        /// </summary>
        public const string GridName = "Layout";
        /// <summary>
        /// Template part Radio Mark name
        /// </summary>
        public const string RadioName = "Radio";
        /// <summary>
        /// Template part Content name
        /// </summary>
        public const string ContentName = "Content";

        #endregion

        /// <summary>
        ///  The RadioButton class constructor
        /// </summary>
        public RadioButton()
        {
            // Points the default style lookup at this subclass so its own template, with the
            // Layout, Radio and Content parts, is used instead of the base radio button template.
            this.DefaultStyleKey = typeof(RadioButton);
        }

        /// <summary>
        /// Called when ApplyTemplate is called.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The parts are looked up with "as", so a template lacking any of them leaves the
            // property null and ApplyRadioAlignment then does nothing.
            this.Layout = this.GetTemplateChild(GridName) as Grid;
            this.Radio = this.GetTemplateChild(RadioName) as Grid;
            this.ContentPresenter = this.GetTemplateChild(ContentName) as ContentPresenter;
            // These handlers are attached on every template application, so a re-applied template
            // adds a second subscription of each.
            this.Checked += new RoutedEventHandler(RadioButton_Checked);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(RadioBox_IsEnabledChanged);
            // Alignment is applied here as well as in the property callback, because a value set
            // before the template loads finds no parts to arrange.
            ApplyRadioAlignment(this);
        }

        void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // Runs each time the button becomes checked, before the mark brush is updated.
            Licensing.LICheck(this);
            SynchronizeRadioMarkBrushs();
        }

        void RadioBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            SynchronizeRadioMarkBrushs();           
        }
        /// <summary>
        /// Get or sets the desired alignment of the radio mark relative to the content.
        /// </summary>
        public AnchorStyles RadioAlignment
        {
            get { return (AnchorStyles)GetValue(RadioAlignmentProperty); }
            set { SetValue(RadioAlignmentProperty, value); }
        }
        /// <summary>
        /// Identifies the RadioAlignment DependencyProperty
        /// </summary>
        public static readonly DependencyProperty RadioAlignmentProperty =
            DependencyProperty.Register(
            "RadioAlignment",
            typeof(AnchorStyles),
            typeof(RadioButton),
            new PropertyMetadata(AnchorStyles.Left, new PropertyChangedCallback(OnRadioAlignmentPropertyChanged)));

        /// <summary>
        /// Also called for values set before the template exists; ApplyRadioAlignment returns early
        /// in that case.
        /// </summary>
        private static void OnRadioAlignmentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RadioButton f = d as RadioButton;
            ApplyRadioAlignment(f);
        }
        /// <summary>
        /// Internal method for applying the radio alignement
        /// </summary>
        /// <param name="RadioButton">The RadioButton element. <see cref="RalleLio.WPF.Controls.RadioButton"/> </param>
        private static void ApplyRadioAlignment(RadioButton RadioButton)
        {
            // Every case below indexes two columns and two rows, so the Layout grid must define at
            // least two of each or the indexer throws.
            if (RadioButton != null)
            {
                if (RadioButton.Layout == null)
                {
                    return;
                }
                if (RadioButton.ContentPresenter == null || RadioButton.Radio == null)
                {
                    return;
                }
                switch (RadioButton.RadioAlignment)
                {
                    // None is laid out the same as Left: a 16 pixel mark column, with the label
                    // filling the remaining star column.
                    case AnchorStyles.None:
                    case AnchorStyles.Left:
                        {
                            RadioButton.Layout.ColumnDefinitions[0].Width = new GridLength(16, GridUnitType.Pixel);
                            RadioButton.Layout.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                            // A default GridLength is one star, so both rows share the height
                            // equally while the mark and label each span both rows.
                            RadioButton.Layout.RowDefinitions[0].Height = new GridLength();
                            RadioButton.Layout.RowDefinitions[1].Height = new GridLength();
                            RadioButton.Radio.SetValue(Grid.ColumnProperty, 0);
                            RadioButton.Radio.SetValue(Grid.RowSpanProperty, 2);
                            RadioButton.Radio.SetValue(Grid.RowProperty, 0);
                            RadioButton.ContentPresenter.SetValue(Grid.ColumnProperty, 1);
                            RadioButton.ContentPresenter.SetValue(Grid.RowSpanProperty, 2);
                            RadioButton.ContentPresenter.SetValue(Grid.RowProperty, 0);
                        }
                        break;
                    case AnchorStyles.Right:
                        {
                            // Mirror of Left: column 1 becomes the 16 pixel mark column and column
                            // 0 takes the remaining width for the label.
                            RadioButton.Layout.ColumnDefinitions[1].Width = new GridLength(16, GridUnitType.Pixel);
                            RadioButton.Layout.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                            RadioButton.Layout.RowDefinitions[0].Height = new GridLength();
                            RadioButton.Layout.RowDefinitions[1].Height = new GridLength();
                            RadioButton.Radio.SetValue(Grid.ColumnProperty, 1);
                            RadioButton.Radio.SetValue(Grid.RowProperty, 0);
                            RadioButton.Radio.SetValue(Grid.RowSpanProperty, 2);
                            RadioButton.ContentPresenter.SetValue(Grid.RowProperty, 0);
                            RadioButton.ContentPresenter.SetValue(Grid.ColumnProperty, 0);
                            RadioButton.ContentPresenter.SetValue(Grid.RowSpanProperty, 2);
                        }
                        break;
                    case AnchorStyles.Top:
                        {
                            // Both columns return to one star each, and the mark and label span
                            // both columns so each is centred across the full width.
                            RadioButton.Layout.ColumnDefinitions[1].Width = new GridLength();
                            RadioButton.Layout.ColumnDefinitions[0].Width = new GridLength();
                            // A GridLength built from a single number is in pixels, so the mark
                            // row is 16 pixels high and the label row takes the rest.
                            RadioButton.Layout.RowDefinitions[0].Height = new GridLength(16);
                            RadioButton.Layout.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                            RadioButton.Radio.SetValue(Grid.ColumnProperty, 0);
                            RadioButton.Radio.SetValue(Grid.RowSpanProperty, 1);
                            RadioButton.Radio.SetValue(Grid.RowProperty, 0);
                            RadioButton.Radio.SetValue(Grid.ColumnSpanProperty, 2);
                            RadioButton.ContentPresenter.SetValue(Grid.RowProperty, 1);
                            RadioButton.ContentPresenter.SetValue(Grid.ColumnProperty, 0);
                            RadioButton.ContentPresenter.SetValue(Grid.RowSpanProperty, 1);
                            RadioButton.ContentPresenter.SetValue(Grid.ColumnSpanProperty, 2);
                        }
                        break;
                    case AnchorStyles.Bottom:
                        {
                            RadioButton.Layout.ColumnDefinitions[1].Width = new GridLength();
                            RadioButton.Layout.ColumnDefinitions[0].Width = new GridLength();
                            // Row 1 is the 16 pixel mark row at the bottom; row 0 takes the
                            // remaining height for the label.
                            RadioButton.Layout.RowDefinitions[1].Height = new GridLength(16);
                            RadioButton.Layout.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                            // Column 2 is out of range for a two column grid, so the grid places
                            // the element in its last column.
                            RadioButton.Radio.SetValue(Grid.ColumnProperty, 2);
                            RadioButton.Radio.SetValue(Grid.RowSpanProperty, 1);
                            RadioButton.Radio.SetValue(Grid.RowProperty, 1);
                            RadioButton.Radio.SetValue(Grid.ColumnSpanProperty, 1);
                            RadioButton.ContentPresenter.SetValue(Grid.RowProperty, 0);
                            RadioButton.ContentPresenter.SetValue(Grid.ColumnProperty, 2);
                            RadioButton.ContentPresenter.SetValue(Grid.RowSpanProperty, 1);
                            RadioButton.ContentPresenter.SetValue(Grid.ColumnSpanProperty, 1);
                        }
                        break;
                    // Other anchor values, such as combined flags, leave the current layout as it
                    // is.
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Toggles the radio to move to the next state.
        /// </summary>
        public void Toggle()
        {
            // Calls the base toggle logic, which for a radio button checks it and does not uncheck
            // it.
            this.OnToggle();
        }

        /// <summary>
        /// Updates the mark brush color to the proper one
        /// </summary>
        protected virtual void SynchronizeRadioMarkBrushs()
        {
            // The checks run in order and later ones override earlier ones: disabled beats hover,
            // and hover beats pressed or checked. When none applies, RadioMarkBrush returns to its
            // normal value.
            Brush brush = normalRadioMarkBrush;
            if (IsPressed || (IsChecked.HasValue && IsChecked.Value))
            {
                brush = RadioMarkBrushPressed;
            }
            if (IsMouseOver)
            {
                // A null highlight brush, the default, makes the mark brush null while hovered.
                brush = RadioMarkBrushHighlight;
            }
            if (!IsEnabled)
            {
                brush = RadioMarkBrushDisabled;
            }
            synchronizingRadioMarkBrush = true;
            try
            {
                RadioMarkBrush = brush;
            }
            finally
            {
                synchronizingRadioMarkBrush = false;
            }
        }

        /// <summary>
        /// Called before the KeyDown event occurs. 
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Subscribers see the key before the base class acts on it and may mark it handled.
            OnEditorKeyPressed(e);
            base.OnKeyDown(e);
        }

        #region Mouse Events    

        /// <summary>
        /// Is invoked when the mouse enters the bounds of the control.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Every mouse override re-evaluates the brush after the base call, so IsMouseOver and
            // IsPressed already hold their new values.
            SynchronizeRadioMarkBrushs();
        }
        /// <summary>
        /// Is invoked when the mouse leaves the bounds of the control.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            SynchronizeRadioMarkBrushs();
        }
        /// <summary>
        /// Is invoked every time the mouse left button is down above the control bounds.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            SynchronizeRadioMarkBrushs();
        }
        /// <summary>
        /// Is invoked every time when the mouse moves above the control bounds.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            SynchronizeRadioMarkBrushs();
        }
        /// <summary>
        /// Is invoked every time the mouse right button is down above the control bounds.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonDown(e);
            SynchronizeRadioMarkBrushs();
        }
        /// <summary>
        /// Is invoked when the mouse left button is up above the control bounds.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            SynchronizeRadioMarkBrushs();
        }
        /// <summary>
        /// Is invoked when the mouse right button is up above the control bounds.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            SynchronizeRadioMarkBrushs();
        }
        #endregion
    }
}
