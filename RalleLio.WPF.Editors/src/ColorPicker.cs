/*
 * Implements a drop-down color picker built on PopupBase. A toggle button shows the current
 * SelectedColor, and its popup lists a stack of Palette controls plus an optional header button
 * that applies DefaultColor. A click in a palette raises its SelectionChanged, which sets
 * SelectedColor; that property's change callback clears the other palettes, rebuilds the toggle
 * button's face, raises SelectionChanged and closes the drop-down. RefreshView rebuilds both the
 * popup content and the button face, and it runs after the template is applied, on every resize,
 * when the palette collection changes and when most appearance properties change. Mouse, keyboard
 * and toggle events update the isPressed, isMouseDown and mouse-over flags, and ChangeVisualState
 * maps those flags to visual states on both the control and its toggle button.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.Specialized;

namespace RalleLio.WPF.Controls
{
    #region ColorPicker

    /// <summary>
    /// Represents a control that allows the user to pick a color from popup control.
    /// </summary>
    [Description("Represents a control that allows the user to pick a color from a popup control.")]
    public class ColorPicker : PopupBase
    {
        #region Private Members

        /// <summary>
        /// Names of template parts looked up in OnApplyTemplate; a part the template lacks leaves
        /// the matching field null.
        /// </summary>
        private const string ButtonName = "Button";
        private const string ContentPresenterBorderName = "ContentPresenterBorder";
        private const string ContentPresenterName = "ContentPresenter";
        private const string LayoutName = "Layout";

        /// <summary>
        /// Set when the toggle button reports a press, so that the matching release knows this
        /// press began on the toggle and clears isPressed; only toggleButton_ButtonStateChanged
        /// reads and writes it.
        /// </summary>
        private bool isTogglePressed;
        /// <summary>
        /// Occurs when the ColorPicker's selection changes.
        /// </summary>
        public event EventHandler SelectionChanged;
        /// <summary>
        /// Backing store for UseCustomDisplayMode. It is a plain field rather than a dependency
        /// property, so changing it starts no refresh on its own.
        /// </summary>
        private bool useCustomDisplayMode;
        /// <summary>
        /// Stays null until the Palettes getter first runs and fills it with the two default
        /// palettes.
        /// </summary>
        private ObservableCollection<Palette> panels;
        private FrameworkElement emptyContent;
        private ContentPresenter contentPresenter;
        private FrameworkElement contentPresenterBorder;
        private ToggleButton toggleButton;
        /// <summary>
        /// Drives the Pressed look of the control itself, separate from the toggle button's own
        /// IsPressed. Mouse down and a checked toggle set it; a release, a leave while the button
        /// is held, an unchecked toggle or the pointer moving outside the bounds clear it.
        /// </summary>
        private bool isPressed;
        /// <summary>
        /// Template grid that holds the drop-down button; OnButtonPositionPropertyChanged sizes and
        /// docks it, and does nothing while it is still null.
        /// </summary>
        private Grid layout;
        /// <summary>
        /// Time of the last close request; OnMouseLeftButtonUp compares against it to ignore a
        /// release within 200 ms. Before any close it keeps the DateTime default, so the first
        /// release always passes the check.
        /// </summary>
        private DateTime closedDateTime;
        /// <summary>
        /// The header button RefreshView generated most recently. Comparing DefaultHeaderContent
        /// with it tells generated content apart from content the caller supplied.
        /// </summary>
        private Button defaultButton;

        #endregion //Private Members

        #region Dependency Properties

        /// <summary>
        /// Defaults to opaque black (A=255, R=G=B=0). WPF calls the change callback only when the
        /// new value differs from the old one, so setting the color that is already selected has no
        /// effect.
        /// </summary>
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
            new PropertyMetadata(Color.FromArgb(255, 0, 0, 0), OnSelectedColorPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnSelectedColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
            if (picker != null)
            {
                // Reading Palettes also rewires each palette's SelectionChanged handler, and on a
                // first read it creates the default palettes.
                foreach (Palette p in picker.Palettes)
                {
                    // A palette whose own selection already equals the new color keeps it, for
                    // example the palette just clicked; every other palette loses its highlight,
                    // so only palettes showing the new color keep a selection.
                    if (!p.SelectedColor.Equals(picker.SelectedColor))
                    {
                        p.ClearSelection();
                    }
                }
                // The button face is rebuilt so its color box and text show the new color.
                picker.ApplyToggleButtonContent();
                picker.OnSelectionChanged();
                // Any real change of SelectedColor, whether from a palette, the default header
                // button or code, closes the drop-down.
                picker.IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// When true, ApplyToggleButtonContent returns at once and ToggleButtonContent is left to
        /// the caller. Setting it does not refresh, so the change takes effect at the next
        /// RefreshView or SelectedColor change.
        /// </summary>
        public bool UseCustomDisplayMode
        {
            get { return useCustomDisplayMode; }
            set { useCustomDisplayMode = value; }
        }

        public static readonly DependencyProperty DisplayModeProperty =
            DependencyProperty.Register("DisplayMode", typeof(ColorPickerDisplayMode), typeof(ColorPicker),
            new PropertyMetadata(ColorPickerDisplayMode.Default, OnColorPickerDisplayModePropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnColorPickerDisplayModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
            if (picker != null)
            {
                // RefreshView ends with ApplyToggleButtonContent, which switches on DisplayMode to
                // build the button face.
                picker.RefreshView();
            }
        }

        /// <summary>
        /// Gets or sets the DisplayMode value.
        /// </summary>
        public virtual ColorPickerDisplayMode DisplayMode
        {
            get { return (ColorPickerDisplayMode)GetValue(DisplayModeProperty); }
            set { SetValue(DisplayModeProperty, value); }
        }

        /// <summary>
        /// When this template is non-null, RefreshView does not generate the default header button,
        /// even if DefaultHeaderContent is null.
        /// </summary>
        public static readonly DependencyProperty DefaultHeaderContentTemplateProperty =
            DependencyProperty.Register("DefaultHeaderContentTemplate", typeof(DataTemplate), typeof(ColorPicker),
            new PropertyMetadata(null, OnDefaultHeaderContentTemplatePropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDefaultHeaderContentTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
        }

        /// <summary>
        /// Gets or sets the DefaultHeaderContentTemplate value.
        /// </summary>
        public virtual DataTemplate DefaultHeaderContentTemplate
        {
            get { return (DataTemplate)GetValue(DefaultHeaderContentTemplateProperty); }
            set { SetValue(DefaultHeaderContentTemplateProperty, value); }
        }

        /// <summary>
        /// Null lets RefreshView build the default button and store it here; any other value set by
        /// the caller is kept as it is and never replaced.
        /// </summary>
        public static readonly DependencyProperty DefaultHeaderContentProperty =
            DependencyProperty.Register("DefaultHeaderContent", typeof(object), typeof(ColorPicker),
            new PropertyMetadata(null, OnDefaultHeaderContentPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDefaultHeaderContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
        }

        /// <summary>
        /// Gets or sets the DefaultHeaderContent value.
        /// </summary>
        public virtual object DefaultHeaderContent
        {
            get { return GetValue(DefaultHeaderContentProperty); }
            set { SetValue(DefaultHeaderContentProperty, value); }
        }

        /// <summary>
        /// Color shown in the default button's swatch and applied when that button is clicked. A
        /// change rebuilds the button only while the header still holds the generated one.
        /// </summary>
        public static readonly DependencyProperty DefaultColorProperty =
            DependencyProperty.Register("DefaultColor", typeof(Color), typeof(ColorPicker),
            new PropertyMetadata(Color.FromArgb(255, 0, 0, 0), OnDefaultColorPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDefaultColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
            if (picker != null)
            {
                picker.RefreshView();
            }
        }

        /// <summary>
        /// Read by ApplyToggleButtonContent in every display mode to decide whether to add a color
        /// swatch to the button face.
        /// </summary>
        public static readonly DependencyProperty ShowColorBoxProperty =
            DependencyProperty.Register("ShowColorBox", typeof(bool), typeof(ColorPicker),
            new PropertyMetadata(true, OnShowColorBoxPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnShowColorBoxPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
            if (picker != null)
            {
                picker.RefreshView();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the color box.
        /// </summary>
        [Description("Gets or sets a value indicating whether to show the color box.")]
        [Category("Behavior")]
        public bool ShowColorBox
        {
            get { return (bool)GetValue(ShowColorBoxProperty); }
            set { SetValue(ShowColorBoxProperty, value); }
        }

        /// <summary>
        /// Border of the default button's swatch. It is read only when RefreshView builds that
        /// button, and its own callback does not refresh, so a new brush shows at the next refresh.
        /// </summary>
        public static readonly DependencyProperty DefaultHeaderBorderBrushProperty =
            DependencyProperty.Register("DefaultHeaderBorderBrush", typeof(Brush), typeof(ColorPicker),
            new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 226, 228, 231)), OnDefaultHeaderBorderBrushPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDefaultHeaderBorderBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
        }

        public static readonly DependencyProperty DefaultHeaderVisibilityProperty =
            DependencyProperty.Register("DefaultHeaderVisibility", typeof(Visibility), typeof(ColorPicker),
            new PropertyMetadata(Visibility.Visible, OnDefaultHeaderVisibilityPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDefaultHeaderVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Palette p = d as Palette;

        }

        /// <summary>
        /// Gets or sets the DefaultHeaderVisibility value.
        /// </summary>
        public Visibility DefaultHeaderVisibility
        {
            get { return (Visibility)GetValue(DefaultHeaderVisibilityProperty); }
            set { SetValue(DefaultHeaderVisibilityProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DefaultHeaderBorderBrush value.
        /// </summary>
        public Brush DefaultHeaderBorderBrush
        {
            get { return (Brush)GetValue(DefaultHeaderBorderBrushProperty); }
            set { SetValue(DefaultHeaderBorderBrushProperty, value); }
        }

        /// <summary>
        /// Gets or sets the DefaultColor value.
        /// </summary>
        public Color DefaultColor
        {
            get { return (Color)GetValue(DefaultColorProperty); }
            set { SetValue(DefaultColorProperty, value); }
        }

        /// <summary>
        /// Label written beside the swatch in the default header button; a change rebuilds that
        /// button.
        /// </summary>
        public static readonly DependencyProperty DefaultTextProperty =
            DependencyProperty.Register("DefaultText", typeof(string), typeof(ColorPicker),
            new PropertyMetadata("Automatic", OnDefaultTextPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDefaultTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
            if (picker != null)
            {
                picker.RefreshView();
            }
        }

        /// <summary>
        /// Gets or sets the DefaultText value.
        /// </summary>
        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        /// <summary>
        /// Called when the ColorPicker Selection is changed.
        /// Use this method to raise the SelectionChanged event.
        /// </summary>
        protected virtual void OnSelectionChanged()
        {
            // With no subscribers the event field is null, so the check turns raising into a
            // no-op.
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the SelectedColor value.
        /// </summary>
        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        /// <summary>
        /// A change runs RefreshView, which rebuilds the popup's palette stack.
        /// </summary>
        public static readonly DependencyProperty PanelsVerticalSpacingProperty =
            DependencyProperty.Register("PanelsVerticalSpacing", typeof(double), typeof(ColorPicker),
            new PropertyMetadata(0.0, OnPanelsVerticalSpacingPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnPanelsVerticalSpacingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
            if (picker != null)
            {
                picker.RefreshView();
            }
        }

        /// <summary>
        /// Gets or sets the PanelsVerticalSpacing value.
        /// </summary>
        public double PanelsVerticalSpacing
        {
            get { return (double)GetValue(PanelsVerticalSpacingProperty); }
            set { SetValue(PanelsVerticalSpacingProperty, value); }
        }

        #endregion Dependency Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the ColorPicker class.
        /// </summary>
        public ColorPicker()
        {
            // Makes the theme style keyed to ColorPicker apply, which supplies the template whose
            // parts OnApplyTemplate looks up.
            this.DefaultStyleKey = typeof(ColorPicker);

            // Enabling or disabling updates the visual state without transitions, so the Disabled
            // look appears at once.
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(ColorPicker_IsEnabledChanged);
        }

        void ColorPicker_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            ChangeVisualState(false);
        }

        #endregion //Constructor

        /// <summary>
        /// Gets a collection of panels in the ColorPicker content.
        /// </summary>
        public ObservableCollection<Palette> Palettes
        {
            // The first read builds the collection with a "Theme Colors" palette of 60 colors and
            // a second palette left as its constructor made it; later reads return the same
            // collection.
            get
            {
                if (panels == null)
                {
                    panels = new ObservableCollection<Palette>();

                    Palette p1 = new Palette();
                    // Drops whatever the Palette constructor put into Colors, so p1 holds only the
                    // list that follows.
                    p1.Colors.Clear();
                    p1.HeaderText = "Theme Colors";
                    p1.Colors.Add(ColorUtility.FromHtml("#FFFFFFFF"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF000000"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFEEECE1"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF1F497D"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF4F81BD"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFC0504D"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF9BBB59"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF8064A2"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF4BACC6"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFF79646"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFF2F2F2"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF7F7F7F"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFDDD9C3"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFC6D9F0"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFDBE5F1"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFF2DCDB"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFEBF1DD"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFE5E0EC"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFDBEEF3"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFFDEADA"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFD8D8D8"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF595959"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFC4BD97"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF8DB3E2"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFB8CCE4"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFE5B9B7"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFD7E3BC"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFCCC1D9"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFB7DDE8"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFFBD5B5"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFBFBFBF"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF3F3F3F"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF938953"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF548DD4"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF95B3D7"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFD99694"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFC3D69B"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFB2A2C7"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF92CDDC"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFFAC08F"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFA5A5A5"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF262626"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF494429"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF17365D"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF366092"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF953734"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF76923C"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF5F497A"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF31859B"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FFE36C09"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF7F7F7F"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF0C0C0C"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF1D1B10"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF0F243E"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF244061"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF632423"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF4F6128"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF3F3151"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF205867"));
                    p1.Colors.Add(ColorUtility.FromHtml("#FF974806"));

                    // p2 gets no explicit colors, so it shows whatever its constructor supplies.
                    Palette p2 = new Palette();
                    panels.Add(p1);
                    panels.Add(p2);

                    // Subscribed only once, when the collection is created. Adding or removing a
                    // palette then runs RefreshView, which reads this getter again and wires the
                    // new palette.
                    panels.CollectionChanged += new NotifyCollectionChangedEventHandler(panels_CollectionChanged);
                }

                // Removing and then adding on every read keeps exactly one handler per palette. A
                // new delegate with the same target and method compares equal for removal, and
                // removing a handler that is not attached does nothing.
                foreach (Palette p in panels)
                {
                    p.SelectionChanged -= new EventHandler(panel_SelectionChanged);
                    p.SelectionChanged += new EventHandler(panel_SelectionChanged);
                }

                return panels;
            }
        }

        /// <summary>
        /// Copies the clicked palette's color into SelectedColor, which starts
        /// OnSelectedColorPropertyChanged. It is attached only to palettes in Palettes, so sender
        /// is always a Palette.
        /// </summary>
        private void panel_SelectionChanged(object sender, EventArgs e)
        {
            Palette panel = sender as Palette;
            SelectedColor = panel.SelectedColor;
        }

        /// <summary>
        /// Style given to the generated default header button; a change rebuilds that button
        /// through RefreshView.
        /// </summary>
        public static readonly DependencyProperty DefaultButtonStyleProperty =
            DependencyProperty.Register("DefaultButtonStyle", typeof(Style), typeof(ColorPicker),
            new PropertyMetadata(null, OnDefaultButtonStylePropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDefaultButtonStylePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
            if (picker != null)
            {
                picker.RefreshView();
            }
        }

        /// <summary>
        /// Gets or sets the DefaultButtonStyle value.
        /// </summary>
        public Style DefaultButtonStyle
        {
            get { return (Style)GetValue(DefaultButtonStyleProperty); }
            set { SetValue(DefaultButtonStyleProperty, value); }
        }

        /// <summary>
        /// Any add, remove, replace, move or reset of the palette list rebuilds the popup content.
        /// </summary>
        private void panels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshView();
        }

        private void RefreshView()
        {
            // Clearing Content does not empty the old StackPanel; the palettes remain its
            // children, which is why the loop below detaches each one.
            Content = null;

            // The built-in "Automatic" button is made only when the caller supplied neither header
            // content nor a template. While DefaultHeaderContent still holds that button, each
            // refresh rebuilds it, so changes to DefaultColor, DefaultText or DefaultButtonStyle
            // reach it.
            if ((DefaultHeaderContent == null || DefaultHeaderContent == defaultButton) && DefaultHeaderContentTemplate == null)
            {
                // The button's content is a horizontal stack holding a 14x14 swatch with a 1-pixel
                // border filled with DefaultColor, followed by the DefaultText label with a
                // 2-pixel left margin.
                Button btn = new Button();

                btn.Style = this.DefaultButtonStyle;
                btn.BackgroundOpacity = 0;
                btn.HorizontalContentAlignment = HorizontalAlignment.Left;
                StackPanel sp = new StackPanel();
                sp.Orientation = Orientation.Horizontal;
                btn.Content = sp;
                Border brd = new Border();

                btn.Foreground = new SolidColorBrush(Colors.Black);
                btn.ForegroundNormal = new SolidColorBrush(Colors.Black);

                brd.Width = 14;
                brd.Height = 14;
                brd.Background = new SolidColorBrush(DefaultColor);
                brd.BorderThickness = new Thickness(1);
                brd.BorderBrush = this.DefaultHeaderBorderBrush;

                // Each rebuild creates a new button with its own handler; the previous button
                // drops out once DefaultHeaderContent is replaced.
                btn.Click += new RoutedEventHandler(button_Click);

                sp.Children.Add(brd);

                TextBlock tb = new TextBlock();
                tb.Text = DefaultText;
                tb.VerticalAlignment = VerticalAlignment.Center;
                tb.Margin = new Thickness(2, 0, 0, 0);
                sp.Children.Add(tb);

                // Recorded before the assignment below so the next refresh recognises the header
                // as generated and rebuilds it instead of keeping it.
                defaultButton = btn;
                DefaultHeaderContent = btn;
            }

            // A fresh StackPanel is made on each refresh, holding the palettes top to bottom in
            // collection order.
            StackPanel pnl = new StackPanel();
            foreach (Palette p in Palettes)
            {
                // A WPF element can have only one parent, so adding a palette still held by the
                // previous StackPanel would throw. Only Panel parents are detached here.
                Panel parentPanel = p.Parent as Panel;
                if (parentPanel != null)
                {
                    parentPanel.Children.Remove(p);
                }
                pnl.Children.Add(p);
            }
            Content = pnl;

            this.SetValue(ContentProperty, this.Content);
            this.SetValue(ContentTemplateProperty, this.ContentTemplate);

            // Runs last, so the button face reflects DisplayMode, ShowColorBox and the current
            // ActualWidth.
            ApplyToggleButtonContent();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // If SelectedColor already equals DefaultColor, no change callback runs and the
            // drop-down stays open.
            SelectedColor = DefaultColor;
        }

        /// <summary>
        /// Called when the Popup opens.
        /// </summary>
        /// <param name="e">A System.EventArgs that contains the event data.</param>
        protected override void OnDropDownOpened(EventArgs e)
        {
            // Syncs the palette highlights with SelectedColor before the base raises the opened
            // notification. For example, if code set a color that only p1 contains, p1 applies its
            // selection and p2 resets.
            foreach (Palette p in Palettes)
            {
                if (p.Contains(this.SelectedColor))
                {
                    p.ApplySelectedColor();
                }
                else
                {
                    p.ResetSelection();
                }
            }

            base.OnDropDownOpened(e);
        }

        /// <summary>
        /// Builds a new button face on each call and replaces ToggleButtonContent with it.
        /// </summary>
        private void ApplyToggleButtonContent()
        {
            if (UseCustomDisplayMode) return;

            ColorPickerDisplayMode displayMode = this.DisplayMode;
            StackPanel cntPresenter = new StackPanel();
            Border colorBox = new Border();
            TextBlock tb = new TextBlock();

            // A DisplayMode value with no case below leaves ToggleButtonContent unchanged.
            switch (displayMode)
            {
                case ColorPickerDisplayMode.Default:

                    // Default mode stacks a 12x12 image, loaded from a relative resource path in
                    // this assembly, above an optional 4-pixel color strip.
                    Image image = new Image();
                    Uri uri = new Uri(@"/RalleLio.WPF.Editors;component/ColorPicker/FontDialogImage.png", UriKind.Relative);
                    ImageSource source = new System.Windows.Media.Imaging.BitmapImage(uri);
                    image.Source = source;
                    image.Width = 12;
                    image.Height = 12;
                    image.HorizontalAlignment = HorizontalAlignment.Center;

                    cntPresenter.Children.Add(image);

                    cntPresenter.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    cntPresenter.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                    if (ShowColorBox)
                    {
                        colorBox.Height = 4;
                        // The width comes from ActualWidth at call time. Before the first layout
                        // pass it is 0, which is one reason SizeChanged runs RefreshView again.
                        colorBox.Width = this.ActualWidth;
                        if (Palettes.Count > 0)
                        {
                            // The border brush is taken from the first palette; with an empty
                            // collection the swatch keeps the Border default.
                            colorBox.BorderBrush = Palettes[0].BorderBrush;
                        }
                        colorBox.Background = new SolidColorBrush(SelectedColor);
                        cntPresenter.Children.Add(colorBox);
                    }
                    this.ToggleButtonContent = cntPresenter;
                    break;
                // ARGB mode lays out a 12x12 swatch with a 1-pixel border and a 4-pixel right gap,
                // followed by the channel values.
                case ColorPickerDisplayMode.ARGB:
                    cntPresenter.Orientation = Orientation.Horizontal;

                    if (ShowColorBox)
                    {
                        colorBox.Height = 12;
                        colorBox.Width = 12;
                        colorBox.BorderThickness = new Thickness(1);
                        if (Palettes.Count > 0)
                        {
                            colorBox.BorderBrush = Palettes[0].BorderBrush;
                        }
                        colorBox.Background = new SolidColorBrush(SelectedColor);
                        cntPresenter.Children.Add(colorBox);
                        colorBox.Margin = new Thickness(0, 0, 4, 0);
                    }

                    tb.VerticalAlignment = VerticalAlignment.Center;
                    // For A=255, R=31, G=73, B=125 the text is "255, 31, 73, 125".
                    tb.Text = SelectedColor.A + ", " + SelectedColor.R + ", " + SelectedColor.G + ", " + SelectedColor.B;
                    cntPresenter.Children.Add(tb);
                    this.ToggleButtonContent = cntPresenter;

                    break;
                case ColorPickerDisplayMode.RGB:
                    cntPresenter.Orientation = Orientation.Horizontal;

                    if (ShowColorBox)
                    {
                        colorBox.Height = 12;
                        colorBox.Width = 12;
                        colorBox.BorderThickness = new Thickness(1);
                        if (Palettes.Count > 0)
                        {
                            colorBox.BorderBrush = Palettes[0].BorderBrush;
                        }
                        colorBox.Background = new SolidColorBrush(SelectedColor);
                        cntPresenter.Children.Add(colorBox);
                        colorBox.Margin = new Thickness(0, 0, 4, 0);
                    }

                    tb.VerticalAlignment = VerticalAlignment.Center;
                    // For the same color the text is "31, 73, 125"; alpha is left out, so colors
                    // that differ only in transparency show the same text.
                    tb.Text = SelectedColor.R + ", " + SelectedColor.G + ", " + SelectedColor.B;
                    cntPresenter.Children.Add(tb);
                    this.ToggleButtonContent = cntPresenter;
                    break;
                case ColorPickerDisplayMode.Html:
                    cntPresenter.Orientation = Orientation.Horizontal;

                    if (ShowColorBox)
                    {
                        colorBox.Height = 12;
                        colorBox.Width = 12;
                        colorBox.BorderThickness = new Thickness(1);
                        if (Palettes.Count > 0)
                        {
                            colorBox.BorderBrush = Palettes[0].BorderBrush;
                        }
                        colorBox.Background = new SolidColorBrush(SelectedColor);
                        cntPresenter.Children.Add(colorBox);
                        colorBox.Margin = new Thickness(0, 0, 4, 0);
                    }

                    tb.VerticalAlignment = VerticalAlignment.Center;
                    // The text comes from ColorUtility.ToHtml for the selected color.
                    tb.Text = ColorUtility.ToHtml(SelectedColor);
                    cntPresenter.Children.Add(tb);
                    this.ToggleButtonContent = cntPresenter;

                    break;
            }
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. 
        /// In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // popupBorder, PopupBorderName and popup belong to PopupBase.
            popupBorder = this.GetTemplateChild(PopupBorderName) as Border;
            this.GetTemplateChild("PopupBorderChild");
            layout = this.GetTemplateChild(LayoutName) as Grid;
            // Replays the position callback with the current value as both old and new, because
            // changes made while layout was null were skipped. This also raises
            // ButtonPositionChanged.
            OnButtonPositionPropertyChanged(this, new DependencyPropertyChangedEventArgs(ButtonPositionProperty, this.ButtonPosition, this.ButtonPosition));
            this.IsDropDownOpen = false;

            toggleButton = this.GetTemplateChild(ButtonName) as ToggleButton;
            contentPresenterBorder = this.GetTemplateChild(ContentPresenterBorderName) as FrameworkElement;
            contentPresenter = this.GetTemplateChild(ContentPresenterName) as ContentPresenter;

            if (popup != null)
            {
                // Anchors the popup below the control. The Closed handler brings IsDropDownOpen
                // back to false when the popup closes by any route other than this property.
                popup.PlacementTarget = this;
                popup.Placement = PlacementMode.Bottom;
                popup.Closed += new EventHandler(popup_Closed);
            }

            if (contentPresenter != null)
            {
                // Keeps the presenter's content as it stood when the template was applied.
                emptyContent = contentPresenter.Content as FrameworkElement;
            }

            if (toggleButton != null)
            {
                // Transparent brushes let the template behind the toggle button show through.
                // IsTabStop false keeps Tab from stopping on the inner button.
                toggleButton.BackgroundPressed = new SolidColorBrush(Colors.Transparent);
                toggleButton.BackgroundHighlight = new SolidColorBrush(Colors.Transparent);
                toggleButton.Background = new SolidColorBrush(Colors.Transparent);
                toggleButton.IsTabStop = false;
                toggleButton.Click += new RoutedEventHandler(ToggleButton_Click);
                toggleButton.Unchecked += new EventHandler(toggleButton_Unchecked);
                toggleButton.Checked += new EventHandler(toggleButton_Checked);
                toggleButton.ButtonStateChanged += new EventHandler(toggleButton_ButtonStateChanged);
                toggleButton.MouseEnter += new System.Windows.Input.MouseEventHandler(toggleButton_MouseEnter);
                toggleButton.MouseLeave += new System.Windows.Input.MouseEventHandler(toggleButton_MouseLeave);
                toggleButton.MouseLeftButtonDown += new MouseButtonEventHandler(toggleButton_MouseLeftButtonDown);
            }

            // First full build of the popup content and button face, now that the template parts
            // are known.
            RefreshView();

            // Resizing rebuilds everything, which keeps the Default-mode color strip as wide as
            // the control.
            this.SizeChanged += new SizeChangedEventHandler(ColorPicker_SizeChanged);
        }

        private void popup_Closed(object sender, EventArgs e)
        {
            // Routes the close through OnIsDropDownOpenChanged, which unchecks the toggle and
            // records closedDateTime.
            IsDropDownOpen = false;
        }

        private void toggleButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing on the toggle button refreshes the visual state with transitions.
            ChangeVisualState(true);
        }

        private void ColorPicker_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Every size change rebuilds both the palette stack and the button face.
            RefreshView();
        }

        #region ButtonsPanel

        /// <summary>
        /// Occurs when primary botton is clicked.
        /// </summary>
        public event EventHandler PrimaryButtonClick;

        /// <summary>
        /// Occurs when button is clicked.
        /// </summary>
        public event EventHandler ButtonClick;

        /// <summary>
        /// Called when the primary button is clicked.
        /// Use this method to raise the PrimaryButtonClick event.
        /// </summary>
        protected virtual void OnPrimaryButtonClick()
        {
            // Raised through primaryButton_Click, and only while the control is enabled.
            if (PrimaryButtonClick != null)
            {
                PrimaryButtonClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when the button is clicked.
        /// Use this method to raise the ButtonClick event.
        /// </summary>
        protected virtual void OnButtonClick()
        {
            // Raised after each toggle click, once the open state has been updated.
            if (ButtonClick != null)
            {
                ButtonClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the ButtonPosition change.
        /// </summary>
        public event EventHandler ButtonPositionChanged;

        /// <summary>
        /// Called when button position is changed.
        /// Use this method to raise the ButtonPositionChanged event.
        /// </summary>
        protected virtual void OnButtonPositionChanged()
        {
            // Raised each time the layout grid is repositioned, including the replay in
            // OnApplyTemplate.
            if (ButtonPositionChanged != null)
            {
                ButtonPositionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Defaults to 3 on every corner.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(ColorPicker),
            new PropertyMetadata(new CornerRadius(3), OnCornerRadiusPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnCornerRadiusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
        }

        /// <summary>
        /// Gets or sets the CornerRadius value.
        /// </summary>
        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public static readonly DependencyProperty ArrowBrushProperty =
            DependencyProperty.Register("ArrowBrush", typeof(Brush), typeof(ColorPicker),
            new PropertyMetadata(null, ArrowBrushPropertyChanged));

        private static void ArrowBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Defaults to Right, which makes the layout grid a 16-pixel column docked on the right.
        /// </summary>
        public static readonly DependencyProperty ButtonPositionProperty =
            DependencyProperty.Register("ButtonPosition", typeof(ButtonPosition), typeof(ColorPicker),
            new PropertyMetadata(ButtonPosition.Right, OnButtonPositionPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnButtonPositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker mask = d as ColorPicker;
            // Until the template supplies the Layout grid, a change of ButtonPosition has no
            // effect on the layout and raises no ButtonPositionChanged; OnApplyTemplate applies
            // the current position once the grid is found.
            if (mask != null && mask.layout != null)
            {
                // Top and Bottom make the grid a 16-pixel-high strip with automatic width (NaN),
                // while Left and Right make a 16-pixel-wide strip with automatic height.
                // DockPanel.Dock takes effect only when the grid's parent is a DockPanel.
                switch (mask.ButtonPosition)
                {
                    case ButtonPosition.Top:
                        mask.layout.Height = 16;
                        mask.layout.Width = double.NaN;
                        mask.layout.SetValue(DockPanel.DockProperty, Dock.Top);
                        break;
                    case ButtonPosition.Left:
                        mask.layout.Width = 16;
                        mask.layout.Height = double.NaN;
                        mask.layout.SetValue(DockPanel.DockProperty, Dock.Left);
                        break;
                    case ButtonPosition.Right:
                        mask.layout.Width = 16;
                        mask.layout.Height = double.NaN;
                        mask.layout.SetValue(DockPanel.DockProperty, Dock.Right);
                        break;
                    case ButtonPosition.Bottom:
                        mask.layout.Height = 16;
                        mask.layout.Width = double.NaN;
                        mask.layout.SetValue(DockPanel.DockProperty, Dock.Bottom);
                        break;
                }
                // Raised after the layout grid has been updated.
                mask.OnButtonPositionChanged();
            }
        }
        /// <summary>
        /// Gets or sets the ButtonPosition value.
        /// </summary>
        public ButtonPosition ButtonPosition
        {
            get { return (ButtonPosition)GetValue(ButtonPositionProperty); }
            set { SetValue(ButtonPositionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the ArrowBrush value.
        /// </summary>
        public Brush ArrowBrush
        {
            get { return (Brush)GetValue(ArrowBrushProperty); }
            set { SetValue(ArrowBrushProperty, value); }
        }
        #endregion // ButtonsPanel

        #region VisualStates

        /// <summary>
        /// True while the pointer is over the control or over its popup, as tracked by the two
        /// flags.
        /// </summary>
        internal bool IsMouseOver
        {
            get
            {
                return this.isMouseOverMain || this.isMouseOverPopup;
            }
        }

        #endregion //VisualStates

        #region Template Parts

        public static readonly DependencyProperty ToggleButtonContentTemplateProperty =
            DependencyProperty.Register("ToggleButtonContentTemplate", typeof(DataTemplate), typeof(ColorPicker),
            new PropertyMetadata(null, OnToggleButtonContentTemplatePropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnToggleButtonContentTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
        }

        /// <summary>
        /// Gets or sets the ToggleButtonContentTemplate value.
        /// </summary>
        public virtual DataTemplate ToggleButtonContentTemplate
        {
            get { return (DataTemplate)GetValue(ToggleButtonContentTemplateProperty); }
            set { SetValue(ToggleButtonContentTemplateProperty, value); }
        }

        /// <summary>
        /// ApplyToggleButtonContent overwrites this on each refresh and color change unless
        /// UseCustomDisplayMode is true.
        /// </summary>
        public static readonly DependencyProperty ToggleButtonContentProperty =
            DependencyProperty.Register("ToggleButtonContent", typeof(object), typeof(ColorPicker),
            new PropertyMetadata(null, OnToggleButtonContentPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnToggleButtonContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
        }

        /// <summary>
        /// Gets or sets the ToggleButtonContent value.
        /// </summary>
        public virtual object ToggleButtonContent
        {
            get { return GetValue(ToggleButtonContentProperty); }
            set { SetValue(ToggleButtonContentProperty, value); }
        }

        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(ColorPicker),
            new PropertyMetadata(null, OnContentTemplatePropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnContentTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
        }

        /// <summary>
        /// Gets or sets the ContentTemplate value.
        /// </summary>
        public virtual DataTemplate ContentTemplate
        {
            get { return (DataTemplate)GetValue(ContentTemplateProperty); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        /// <summary>
        /// RefreshView sets this to the StackPanel of palettes, so a value assigned by a caller is
        /// replaced at the next refresh.
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
           DependencyProperty.Register("Content", typeof(object), typeof(ColorPicker),
           new PropertyMetadata(null, OnContentPropertyChanged));

        /// <summary>
        /// Handles the ChangeProperty events.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = d as ColorPicker;
        }

        /// <summary>
        /// Gets or sets the Content value.
        /// </summary>
        public virtual object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }

        #region Popup

        /// <summary>
        /// Left empty, so when OnIsDropDownOpenChanged calls it before opening, the popup is
        /// positioned only by the Bottom placement set in OnApplyTemplate.
        /// </summary>
        protected override void CalculatePopupBounds()
        {

        }

        internal bool HasFocus()
        {
            // Walks up from the element that has keyboard focus and returns true on reaching this
            // control; with no focused element it returns false at once.
            DependencyObject o = Keyboard.FocusedElement as DependencyObject;
            while (o != null)
            {
                if (object.ReferenceEquals(o, this))
                {
                    return true;
                }
                else
                {
                    // The visual parent is tried first. Where the visual chain ends, the
                    // FrameworkElement's logical Parent continues the walk; an element with
                    // neither ends it and yields false.
                    DependencyObject logicalParent = VisualTreeHelper.GetParent(o);
                    if (logicalParent == null)
                    {
                        FrameworkElement fe = o as FrameworkElement;
                        if (fe != null)
                        {
                            logicalParent = fe.Parent;
                        }
                    }
                    o = logicalParent;
                }
            }
            return false;
        }

        #endregion

        private void toggleButton_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Leaving the toggle button refreshes the state so the MouseOver look is dropped.
            this.ChangeVisualState(true);
        }

        private void toggleButton_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.ChangeVisualState(true);
        }

        private void toggleButton_ButtonStateChanged(object sender, EventArgs e)
        {
            // A press captures the mouse on the toggle button so its release is still seen if the
            // pointer leaves. isMouseDown is shared with OnMouseEnter and OnMouseMove, which use
            // it to restore the pressed look.
            if (toggleButton.IsPressed)
            {
                isTogglePressed = true;
                toggleButton.CaptureMouse();
                isMouseDown = true;
            }
            else
            {
                toggleButton.ReleaseMouseCapture();
                isMouseDown = false;

                // isPressed is cleared here only when this press began on the toggle button.
                if (isTogglePressed)
                {
                    isPressed = false;
                    isTogglePressed = false;
                }
            }

            ChangeVisualState(true);
        }

        private void toggleButton_Checked(object sender, EventArgs e)
        {
            Licensing.LICheck(this);
            // While the toggle is checked, isPressed keeps the Pressed look.
            isPressed = true;
            ChangeVisualState(true);
        }

        private void toggleButton_Unchecked(object sender, EventArgs e)
        {
            // Unchecking the toggle, including from OnIsDropDownOpenChanged on close, drops the
            // pressed flag.
            isPressed = false;
            ChangeVisualState(true);
        }


        #region Events

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape closes the drop-down; the event is not marked handled, so the base handler
            // still runs.
            if (e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
            }
            base.OnKeyDown(e);
        }

        private void primaryButton_Click(object sender, RoutedEventArgs e)
        {
            // A disabled control raises no PrimaryButtonClick.
            if (this.IsEnabled)
            {
                this.OnPrimaryButtonClick();
            }
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // A disabled control neither opens, closes nor raises ButtonClick.
            if (this.IsEnabled)
            {
                this.ToggleOpenedState();
                this.OnButtonClick();
            }
        }

        private void ToggleOpenedState()
        {
            // Focus is taken first so that later keys such as Escape reach OnKeyDown. The open
            // state then follows the toggle's checked state, with null counted as closed.
            this.Focus();
            this.IsDropDownOpen = toggleButton.IsChecked ?? false;
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Passes whether keyboard focus is anywhere inside the control, as found by HasFocus.
            FocusChanged(this.HasFocus());
        }

        /// <summary>
        /// True from a left-button press on the control or toggle until the release, so entering or
        /// moving back inside while the button is still held restores the pressed look.
        /// </summary>
        private bool isMouseDown;

        /// <summary>
        /// Called when the IsDropDownOpen property changes.
        /// </summary>
        /// <param name="isDropDownOpen">New IsDropDownOpen value.</param>
        protected override void OnIsDropDownOpenChanged(bool isDropDownOpen)
        {
            if (isDropDownOpen)
            {
                // Runs before the opening notification; in this class the override is empty.
                this.CalculatePopupBounds();
                CancelEventArgs cancelEventArgs = new CancelEventArgs();
                // If a handler of the opening notification cancels, the popup stays closed, the
                // toggle stays unchecked, and OnDropDownOpened does not run, so the palettes are
                // not resynced.
                OnDropDownOpening(cancelEventArgs);
                if (!cancelEventArgs.Cancel)
                {
                    if (popup != null)
                    {
                        // The popup is shown first, then the toggle is checked, and the opened
                        // notification follows.
                        popup.IsOpen = true;
                    }

                    if (toggleButton != null)
                    {
                        toggleButton.IsChecked = true;
                    }

                    OnDropDownOpened(EventArgs.Empty);
                }
            }
            else
            {
                // Recorded before the closing notification, so even a cancelled close starts the
                // 200 ms window checked in OnMouseLeftButtonUp.
                closedDateTime = DateTime.Now;
                CancelEventArgs cancelEventArgs = new CancelEventArgs();
                OnDropDownClosing(cancelEventArgs);
                if (!cancelEventArgs.Cancel)
                {
                    if (toggleButton != null)
                    {
                        // Unchecking the toggle before hiding the popup lets
                        // toggleButton_Unchecked clear isPressed.
                        toggleButton.IsChecked = false;
                    }
                    if (popup != null)
                    {
                        popup.IsOpen = false;
                    }
                    OnDropDownClosed(EventArgs.Empty);
                }
            }
            // The visual state is refreshed in every case, including a cancelled open or close.
            ChangeVisualState(true);
        }

        /// <summary>
        /// Called when an unhandled MouseEnter attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The MouseEventArgs that contains the event data.</param>
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);

            // While the toggle button is pressed, its own state handler owns the look, so entering
            // changes nothing.
            if (toggleButton.IsPressed) return;

            this.isMouseOverMain = true;
            // Re-entering with the button still held restores the pressed look.
            if (isMouseDown) this.isPressed = true;

            ChangeVisualState(true);
        }

        /// <summary>
        /// Called before the MouseMove event occurs.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Mouse capture taken in OnMouseLeftButtonDown keeps move events arriving outside the
            // control, so this bounds test, rather than enter and leave, decides the pressed look.
            // With ActualWidth 100, X = -3 clears isPressed, and X = 50 with the button held sets
            // it; the edges count as inside.
            Point p = e.GetPosition(this);

            isMouseOverMain = false;

            if (p.X < 0 || p.X > this.ActualWidth || p.Y < 0 || p.Y > this.ActualHeight)
            {
                this.isPressed = false;
            }

            if (p.X >= 0 && p.X <= this.ActualWidth && p.Y >= 0 && p.Y <= this.ActualHeight)
            {
                isMouseOverMain = true;
                if (isMouseDown) this.isPressed = true;
            }

            ChangeVisualState(true);
        }

        /// <summary>
        /// Called when an unhandled MouseLeave attached event reaches an element in its route that is derived from this class. Implement this method to add class handling for this event.
        /// </summary>
        /// <param name="e">The MouseEventArgs that contains the event data.</param>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving while the button is held drops the pressed look but keeps isMouseDown, so
            // coming back restores it.
            isMouseOverMain = false;
            if (isMouseDown) this.isPressed = false;
            ChangeVisualState(true);
        }

        /// <summary>
        /// Called before the MouseLeftButtonUp event occurs.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseLeftButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Releases the capture taken in OnMouseLeftButtonDown.
            this.ReleaseMouseCapture();
            isMouseDown = false;

            if (!e.Handled)
            {
                // If the popup was closed 120 ms ago, for example by this same click,
                // TotalMilliseconds is 120, below 200, and the method returns without reopening.
                TimeSpan spn = DateTime.Now - closedDateTime;

                if (spn.TotalMilliseconds < 200)
                {
                    isPressed = false;
                    ChangeVisualState(true);
                    return;
                }

                Point p = e.GetPosition(this);

                // Marked handled only on this path, after the 200 ms check has passed.
                e.Handled = true;
                this.Focus();

                bool opened = false;

                // Hit-tests the 16-pixel button strip, the same size
                // OnButtonPositionPropertyChanged gives the layout grid. With ButtonPosition Right
                // and ActualWidth 120, a release at X from 104 to 120 anywhere within the height
                // opens the popup.
                switch (this.ButtonPosition)
                {
                    case Controls.ButtonPosition.Right:
                        if (p.X >= this.ActualWidth - 16 && p.X <= this.ActualWidth &&
                            p.Y >= 0 && p.Y <= this.ActualHeight)
                            opened = true;
                        break;
                    case Controls.ButtonPosition.Left:
                        if (p.X >= 0 && p.X <= 16 &&
                        p.Y >= 0 && p.Y <= this.ActualHeight)
                            opened = true;
                        break;
                    case Controls.ButtonPosition.Top:
                        if (p.X >= 0 && p.X <= this.ActualWidth &&
                        p.Y >= 0 && p.Y <= 16)
                            opened = true;
                        break;
                    case Controls.ButtonPosition.Bottom:
                        if (p.X >= 0 && p.X <= this.ActualWidth &&
                        p.Y >= this.ActualHeight - 16 && p.Y <= this.ActualHeight)
                            opened = true;
                        break;
                }

                // This path only opens the drop-down; closing goes through the toggle button,
                // Escape or the popup's Closed event.
                if (opened)
                    this.IsDropDownOpen = true;
            }

            // Reached after any release that is not inside the 200 ms window, whether or not the
            // popup opened.
            isPressed = false;
            ChangeVisualState(true);
        }

        /// <summary>
        /// Called before the MouseLeftButtonDown event occurs.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // The press marks the control pressed and captures the mouse, so the release is
            // delivered to OnMouseLeftButtonUp even outside the control.
            isPressed = true;
            isMouseDown = true;
            this.CaptureMouse();
            ChangeVisualState(true);
        }

        #endregion //Events

        private void ChangeVisualState(bool useTransitions)
        {
            // Without a template toggle button no state is applied.
            if (toggleButton == null)
                return;

            // Priority order: Disabled, then Pressed for a press or an open drop-down, then
            // MouseOver, then Pressed for a checked toggle, then Normal. Each state except
            // Disabled is applied to both the control and its toggle button.
            if (!this.IsEnabled)
            {
                VisualStateManager.GoToState(this, "Disabled", useTransitions);
                return;
            }

            // An open drop-down keeps the Pressed look even after the mouse button is released.
            if (toggleButton.IsPressed || isPressed || this.IsDropDownOpen)
            {
                VisualStateManager.GoToState(this, "Pressed", useTransitions);
                VisualStateManager.GoToState(toggleButton, "Pressed", useTransitions);
                return;
            }

            // Hovering over the control or its toggle button gives MouseOver when nothing is
            // pressed and the drop-down is closed.
            if (isMouseOverMain || toggleButton.IsMouseOver)
            {
                VisualStateManager.GoToState(this, "MouseOver", useTransitions);
                VisualStateManager.GoToState(toggleButton, "MouseOver", useTransitions);
                return;
            }

            // Reached only without a press, an open drop-down or hover; a toggle that is still
            // checked keeps the Pressed look.
            if (toggleButton.IsPressed || toggleButton.IsChecked.Value)
            {
                VisualStateManager.GoToState(this, "Pressed", useTransitions);
                VisualStateManager.GoToState(toggleButton, "Pressed", useTransitions);
                return;
            }

            // None of the cases above applies, so both the control and its toggle button return to
            // Normal.
            VisualStateManager.GoToState(this, "Normal", useTransitions);
            VisualStateManager.GoToState(toggleButton, "Normal", useTransitions);
        }
        #endregion
    }

    #endregion //ColorPicker
}
