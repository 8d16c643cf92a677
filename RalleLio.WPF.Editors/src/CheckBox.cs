/*
 * Extends the WPF check box with a placeable check glyph, a check-mark brush that follows the
 * control's state, and an optional radio-group mode among sibling check boxes. OnApplyTemplate
 * finds the Layout grid, the Check grid and the ContentPresenter by name, hooks Checked and
 * IsEnabledChanged, and applies CheckAlignment. Until then the parts are null and alignment
 * changes do nothing. Mouse, enable and check events all call SynchronizeCheckMarkBrushs, which
 * writes CheckMarkBrush while a flag keeps the remembered normal brush from being overwritten. Key
 * presses are raised as EditorKeyPressed before base handling.
 */
using System;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Markup;
using System.Windows.Baml2006;
using System.Xaml;
using System.Windows.Automation.Peers;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;


namespace RalleLio.WPF.Controls {
    /// <summary>
    /// Represents a control that a user can select (check) or clear (uncheck).
    /// </summary>
    [Description("Represents a control that a user can select (check) or clear (uncheck).")]
    public class CheckBox : System.Windows.Controls.CheckBox, IEditorBase {

        #region Variables

    /// <summary>
    /// Represents the the name of Grid.
    /// </summary>
        public const string GridName = "Layout";
    /// <summary>
    /// Represents the the name of the check Grid.
    /// </summary>
        public const string CheckName = "Check";
    /// <summary>
    /// Represents the the name of ContentPresenter.
    /// </summary>
        public const string ContentName = "Content";

        /// <summary>
        /// The brush last assigned to CheckMarkBrush from outside; SynchronizeCheckMarkBrushs falls
        /// back to it when no pressed, highlight or disabled state applies.
        /// </summary>
        private Brush normalCheckMarkBrush;
        /// <summary>
        /// True only while SynchronizeCheckMarkBrushs sets CheckMarkBrush, so
        /// CheckMarkBrushPropertyChanged can tell the control's own writes from outside ones.
        /// </summary>
        private bool synchronizingCheckMarkBrush;

    #endregion
        #region Dependency properties

    /// <summary>
    /// Represent the dependency property for CheckMarkBrushDisabledProperty.
    /// </summary>
        public static readonly DependencyProperty CheckMarkBrushDisabledProperty = DependencyProperty.Register(

            "CheckMarkBrushDisabled", typeof(Brush),
            typeof(CheckBox),
            new PropertyMetadata(null,
                new PropertyChangedCallback(CheckMarkBrushDisabledPropertyChanged)));

        private static void CheckMarkBrushDisabledPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            CheckBox senderControl = d as CheckBox;
        }

    /// <summary>
    ///  Gets or sets CheckMarkBrushDisabled.
    /// </summary>
        public Brush CheckMarkBrushDisabled {
            get { return (Brush)GetValue(CheckMarkBrushDisabledProperty); }
            set { SetValue(CheckMarkBrushDisabledProperty, value); }
        }



    /// <summary>
    /// Represent the dependency property for CheckMarkBrushProperty.
    /// </summary>
        public static readonly DependencyProperty CheckMarkBrushProperty = DependencyProperty.Register(

            "CheckMarkBrush", typeof(Brush),
            typeof(CheckBox),
            new PropertyMetadata(null,
                new PropertyChangedCallback(CheckMarkBrushPropertyChanged)));

        /// <summary>
        /// Records an outside assignment as the new normal brush. Writes made by
        /// SynchronizeCheckMarkBrushs are skipped; otherwise a pressed or highlight brush would
        /// replace the normal one and the check mark could never return to it.
        /// </summary>
        private static void CheckMarkBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            CheckBox senderControl = d as CheckBox;
            if (senderControl != null && !senderControl.synchronizingCheckMarkBrush)
                senderControl.normalCheckMarkBrush = (Brush)e.NewValue;
        }

    /// <summary>
    ///  Gets or sets CheckMarkBrush.
    /// </summary>
        public Brush CheckMarkBrush {
            get { return (Brush)GetValue(CheckMarkBrushProperty); }
            set { SetValue(CheckMarkBrushProperty, value); }
        }

        /// <summary>
        /// Raises EditorKeyPressed before the base check box acts on the key, so subscribers see it
        /// first.
        /// </summary>
        protected override void  OnKeyDown(KeyEventArgs e)
        {
            OnEditorKeyPressed(e);
            base.OnKeyDown(e);            
        }
    /// <summary>
    /// A public event that is raised when a key is pressed.
    /// </summary>
        public event EventHandler<KeyEventArgs> EditorKeyPressed;

    /// <summary>
    /// A virtual method that raises EditorKeyPressed.
    /// </summary>
        protected virtual void OnEditorKeyPressed(KeyEventArgs args) {
            // The null test skips raising when nothing is subscribed.
            if (this.EditorKeyPressed != null)
                this.EditorKeyPressed(this, args);
        }



    /// <summary>
    /// Represent the dependency property for CheckMarkBrushPressedProperty.
    /// </summary>
        public static readonly DependencyProperty CheckMarkBrushPressedProperty = DependencyProperty.Register(

            "CheckMarkBrushPressed", typeof(Brush),
            typeof(CheckBox),
            new PropertyMetadata(null,
                new PropertyChangedCallback(CheckMarkBrushPressedPropertyChanged)));

        /// <summary>
        /// Reapplies the state brushes at once, so a change to the pressed brush shows on a box
        /// that is already checked or pressed.
        /// </summary>
        private static void CheckMarkBrushPressedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            CheckBox senderControl = d as CheckBox;
            if (senderControl != null) {
                senderControl.SynchronizeCheckMarkBrushs();
            }
        }

    /// <summary>
    ///  Gets or sets CheckMarkBrushPressed.
    /// </summary>
        public Brush CheckMarkBrushPressed {
            get { return (Brush)GetValue(CheckMarkBrushPressedProperty); }
            set { SetValue(CheckMarkBrushPressedProperty, value); }
        }



    /// <summary>
    /// Represent the dependency property for CheckMarkBrushHighlightProperty.
    /// </summary>
        public static readonly DependencyProperty CheckMarkBrushHighlightProperty = DependencyProperty.Register(

            "CheckMarkBrushHighlight", typeof(Brush),
            typeof(CheckBox),
            new PropertyMetadata(null,
                new PropertyChangedCallback(CheckMarkBrushHighlightPropertyChanged)));

        /// <summary>
        /// As with the pressed brush, a box already under the mouse picks up a new highlight brush
        /// without waiting for the next mouse event.
        /// </summary>
        private static void CheckMarkBrushHighlightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            CheckBox senderControl = d as CheckBox;
            if (senderControl != null) {
                senderControl.SynchronizeCheckMarkBrushs();
            }
        }

    /// <summary>
    ///  Gets or sets CheckMarkBrushHighlight.
    /// </summary>
        public Brush CheckMarkBrushHighlight {
            get { return (Brush)GetValue(CheckMarkBrushHighlightProperty); }
            set { SetValue(CheckMarkBrushHighlightProperty, value); }
        }
        #endregion
        #region Template parts

        /// <summary>
        /// Represents the check Grid instance in the Template of the control.
        /// </summary>
        public System.Windows.Controls.Grid Check { get; internal set; }

        /// <summary>
        /// Represents the ContentPresenter instance in the Template of the control.
        /// </summary>
        public System.Windows.Controls.ContentPresenter ContentPresenter { get; internal set; }

        /// <summary>
        /// Represents the Grid instance in the Template of the control.
        /// </summary>
        public System.Windows.Controls.Grid Layout { get; internal set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the RalleLio.WPF.Controls.CheckBox class
        /// </summary>
        public CheckBox()
            : base() {
            // Makes WPF look up a default style keyed by this type rather than by the base check
            // box.
            this.DefaultStyleKey = typeof(CheckBox);
        }

        /// <summary>
        /// Each check first clears the other radio-group siblings, then refreshes the brush so the
        /// pressed brush shows for the checked state.
        /// </summary>
        private void CheckBox_Checked(object sender, RoutedEventArgs e) {
            Licensing.LICheck(this);
            UpdateCheckStates();
            SynchronizeCheckMarkBrushs();
        }

        /// <summary>
        /// Builds the control's visual tree. Is called each time the Template property changes. 
        /// </summary>
        public override void OnApplyTemplate() {
            Licensing.LICheck(this);
            base.OnApplyTemplate();
            // The parts are found by the names in GridName, CheckName and ContentName. A missing
            // or wrongly typed part leaves its property null, and ApplyCheckAlignment then returns
            // without changes.
            Layout = this.GetTemplateChild(GridName) as System.Windows.Controls.Grid;
            Check = this.GetTemplateChild(CheckName) as System.Windows.Controls.Grid;
            ContentPresenter = this.GetTemplateChild(ContentName) as System.Windows.Controls.ContentPresenter;
            this.Checked += new RoutedEventHandler(CheckBox_Checked);
            // Toggling IsEnabled recomputes the brush, so the disabled brush is applied or
            // removed.
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(CheckBox_IsEnabledChanged);
            // Applied here because the alignment callback does nothing until the template parts
            // exist; this picks up a value set earlier, for example in XAML.
            ApplyCheckAlignment(this);
        }

        void CheckBox_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e) {
            SynchronizeCheckMarkBrushs();
        }


        /// <summary>
        /// Represent the dependency property for CheckAlignmentProperty.
        /// </summary>
        public static readonly DependencyProperty CheckAlignmentProperty = DependencyProperty.Register(
            "CheckAlignment", typeof(AnchorStyles), typeof(CheckBox), new PropertyMetadata(AnchorStyles.Left,
                new PropertyChangedCallback(OnCheckAlignmentPropertyChanged)));

        /// <summary>
        ///  Gets or sets CheckAlignment.
        /// </summary>
        public AnchorStyles CheckAlignment {
            get { return (AnchorStyles)GetValue(CheckAlignmentProperty); }
            set { SetValue(CheckAlignmentProperty, value); }
        }

        private static void OnCheckAlignmentPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e) {
            CheckBox senderControl = d as CheckBox;
            // ApplyCheckAlignment tolerates a null sender and missing parts, so this callback
            // needs no checks of its own.
            ApplyCheckAlignment(senderControl);
        }

        /// <summary>
        /// Moves the check glyph and the content around the Layout grid: the glyph's track gets a
        /// fixed 16 pixels and the content's track takes the rest (one star). It indexes two
        /// columns and two rows, so Layout must define at least that many. Example: with Right,
        /// column 0 becomes star and column 1 becomes 16 pixels, so the check goes to column 1 and
        /// the content to column 0.
        /// </summary>
        private static void ApplyCheckAlignment(CheckBox checkbox) {
            if (checkbox != null) {
                if (checkbox.Layout == null)
                    return;
                // Layout alone is not enough; both the check grid and the presenter must exist
                // before any attached grid value is set.
                if (checkbox.ContentPresenter == null || checkbox.Check == null)
                    return;
                switch (checkbox.CheckAlignment) {
                    // None falls through to Left, the default, which puts the check in a 16-pixel
                    // first column beside star-sized content, with both spanning the two rows.
                    case AnchorStyles.None:
                    case AnchorStyles.Left:
                        checkbox.Layout.ColumnDefinitions[0].Width = new GridLength(16, GridUnitType.Pixel);
                        checkbox.Layout.ColumnDefinitions[1].Width = new GridLength(1, GridUnitType.Star);
                        // A default GridLength is Auto, so the rows size to content and any fixed
                        // height left by Top or Bottom is undone.
                        checkbox.Layout.RowDefinitions[0].Height = new GridLength();
                        checkbox.Layout.RowDefinitions[1].Height = new GridLength();
                        checkbox.Check.SetValue(Grid.ColumnProperty, 0);
                        checkbox.Check.SetValue(Grid.RowSpanProperty, 2);
                        checkbox.Check.SetValue(Grid.RowProperty, 0);                        
                        checkbox.ContentPresenter.SetValue(Grid.ColumnProperty, 1);
                        checkbox.ContentPresenter.SetValue(Grid.RowSpanProperty, 2);
                        checkbox.ContentPresenter.SetValue(Grid.RowProperty, 0);
                        break;
                    // Mirror of Left: the fixed 16-pixel track moves to column 1, so the check
                    // sits after the content.
                    case AnchorStyles.Right:
                        checkbox.Layout.ColumnDefinitions[1].Width = new GridLength(16, GridUnitType.Pixel);
                        checkbox.Layout.ColumnDefinitions[0].Width = new GridLength(1, GridUnitType.Star);
                        checkbox.Layout.RowDefinitions[0].Height = new GridLength();
                        checkbox.Layout.RowDefinitions[1].Height = new GridLength();
                        checkbox.Check.SetValue(Grid.ColumnProperty, 1);
                        checkbox.Check.SetValue(Grid.RowProperty, 0);
                        checkbox.Check.SetValue(Grid.RowSpanProperty, 2);
                        checkbox.ContentPresenter.SetValue(Grid.RowProperty, 0);
                        checkbox.ContentPresenter.SetValue(Grid.ColumnProperty, 0);
                        checkbox.ContentPresenter.SetValue(Grid.RowSpanProperty, 2);
                        break;
                    // Stacks the parts vertically: both columns go back to Auto, row 0 gets 16
                    // pixels and row 1 the rest, and the check and the content each span both
                    // columns.
                    case AnchorStyles.Top:
                        checkbox.Layout.ColumnDefinitions[1].Width = new GridLength();
                        checkbox.Layout.ColumnDefinitions[0].Width = new GridLength();
                        checkbox.Layout.RowDefinitions[0].Height = new GridLength(16);
                        checkbox.Layout.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
                        checkbox.Check.SetValue(Grid.ColumnProperty, 0);
                        // The row span is reset to 1 here because Left and Right set it to 2;
                        // without this the check would still cover both rows.
                        checkbox.Check.SetValue(Grid.RowSpanProperty, 1);
                        checkbox.Check.SetValue(Grid.RowProperty, 0);
                        checkbox.Check.SetValue(Grid.ColumnSpanProperty, 2);
                        checkbox.ContentPresenter.SetValue(Grid.RowProperty, 1);
                        checkbox.ContentPresenter.SetValue(Grid.ColumnProperty, 0);
                        checkbox.ContentPresenter.SetValue(Grid.RowSpanProperty, 1);
                        checkbox.ContentPresenter.SetValue(Grid.ColumnSpanProperty, 2);
                        break;
                    // Places the check in a fixed 16-pixel bottom row under the content; row 0
                    // takes the remaining height as one star.
                    case AnchorStyles.Bottom:
                        checkbox.Layout.ColumnDefinitions[1].Width = new GridLength();
                        checkbox.Layout.ColumnDefinitions[0].Width = new GridLength();
                        checkbox.Layout.RowDefinitions[1].Height = new GridLength(16);
                        checkbox.Layout.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                        checkbox.Check.SetValue(Grid.ColumnProperty, 2);
                        checkbox.Check.SetValue(Grid.RowSpanProperty, 1);
                        checkbox.Check.SetValue(Grid.RowProperty, 1);
                        checkbox.Check.SetValue(Grid.ColumnSpanProperty, 1);
                        checkbox.ContentPresenter.SetValue(Grid.RowProperty, 0);
                        checkbox.ContentPresenter.SetValue(Grid.ColumnProperty, 2);
                        checkbox.ContentPresenter.SetValue(Grid.RowSpanProperty, 1);
                        checkbox.ContentPresenter.SetValue(Grid.ColumnSpanProperty, 1);
                        break;
                }
            }
        }



        /// <summary>
        /// Represent the dependency property for IsRadioGroupEnabledProperty.
        /// </summary>
        public static readonly DependencyProperty IsRadioGroupEnabledProperty = DependencyProperty.Register(
            "IsRadioGroupEnabled", typeof(bool), typeof(CheckBox), new PropertyMetadata(false,
                new PropertyChangedCallback(OnIsRadioGroupEnabledPropertyChanged)));

        /// <summary>
        ///  Gets or sets IsRadioGroupEnabled.
        /// </summary>
        public bool IsRadioGroupEnabled {
            get { return (bool)GetValue(IsRadioGroupEnabledProperty); }
            set { SetValue(IsRadioGroupEnabledProperty, value); }
        }

        private static void OnIsRadioGroupEnabledPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e) {
            CheckBox senderControl = d as CheckBox;
            if (senderControl != null) {
                // Turning the mode on immediately unchecks any checked siblings that are also in
                // the mode and keeps this box's own state; turning it off changes nothing.
                bool value = (bool)e.NewValue;
                if (value) {
                    senderControl.UpdateCheckStates();
                }
            }
        }

        /// <summary>
        /// Change the check state of other check box items in the parent collections
        /// </summary>
        public virtual void UpdateCheckStates() {
            // Without the mode, this box affects no siblings.
            if (!IsRadioGroupEnabled)
                return;
            // Only boxes whose logical parent is a Panel form a group, and the group is that
            // panel's direct Children; a box whose parent is not a Panel gets no siblings.
            Panel p = this.Parent as Panel;
            if (p != null) {
                foreach (UIElement uIElement in p.Children) {
                    CheckBox chk = uIElement as CheckBox;
                    if (chk != null && chk != this) {
                        // Only siblings that are checked and in the mode are cleared, so ordinary
                        // check boxes in the same panel keep their state. Example: for three mode
                        // boxes A, B and C with A checked, checking C clears A and leaves B
                        // unchecked.
                        if (chk.IsChecked == true && chk.IsRadioGroupEnabled == true) {
                            chk.IsChecked = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Public method to update the IsChecked property of the check box and to trigger its events
        /// </summary>
        public void Toggle() {
            // Runs the same path as a click, so radio-group mode also applies to toggles made from
            // code.
            OnToggle();
        }

        protected override void OnToggle() {
            // In the mode a toggle can only check, never uncheck, so clicking a checked box keeps
            // it checked, as a radio button does. Setting IsChecked to true on an unchecked box
            // raises Checked, whose handler clears the siblings.
            if (IsRadioGroupEnabled) {
                this.IsChecked = true;
            } else {
                base.OnToggle();
            }
        }

        /// <summary>
        /// The tests run in order and each later match overwrites the earlier one, so disabled
        /// beats highlight, which beats pressed or checked. When none matches, CheckMarkBrush returns
        /// to its normal value. Example: a checked box under the mouse shows CheckMarkBrushHighlight.
        /// </summary>
        protected virtual void SynchronizeCheckMarkBrushs() {
            Brush brush = this.normalCheckMarkBrush;
            // Pressed and checked share one brush, so a checked box stays on CheckMarkBrushPressed
            // after the mouse is released.
            if (this.IsPressed || this.IsChecked == true) {
                brush = this.CheckMarkBrushPressed;
            }
            // A matching state brush left unset still overrides, so CheckMarkBrush becomes null in
            // that state.
            if (this.IsMouseOver) {
                brush = this.CheckMarkBrushHighlight;
            }
            if (!this.IsEnabled) {
                brush = this.CheckMarkBrushDisabled;
            }
            // The flag stays set across the write so the change callback leaves
            // normalCheckMarkBrush untouched. The finally block clears it even if the write
            // throws; otherwise every later outside assignment would be ignored.
            this.synchronizingCheckMarkBrush = true;
            try {
                this.CheckMarkBrush = brush;
            } finally {
                this.synchronizingCheckMarkBrush = false;
            }
        }

        /// <summary>
        /// Each mouse override calls the base first, so state the base updates, such as IsPressed
        /// on left-button down and up, is current when the brush is recomputed.
        /// </summary>
        protected override void OnMouseEnter(MouseEventArgs e) {
            base.OnMouseEnter(e);
            SynchronizeCheckMarkBrushs();
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e) {
            base.OnMouseLeave(e);
            SynchronizeCheckMarkBrushs();
        }

        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            SynchronizeCheckMarkBrushs();
        }

        /// <summary>
        /// Rechecking on every move also catches IsPressed changes made while the mouse is captured
        /// and dragged off and back on.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e) {
            base.OnMouseMove(e);
            SynchronizeCheckMarkBrushs();
        }

        protected override void OnMouseRightButtonDown(System.Windows.Input.MouseButtonEventArgs e) {
            base.OnMouseRightButtonDown(e);
            SynchronizeCheckMarkBrushs();
        }

        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e) {
            base.OnMouseLeftButtonUp(e);
            SynchronizeCheckMarkBrushs();
        }

        protected override void OnMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e) {
            base.OnMouseRightButtonUp(e);
            SynchronizeCheckMarkBrushs();
        }
    }
}
