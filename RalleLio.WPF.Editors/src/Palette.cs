/*
 * Draws a clickable grid of color swatches and tracks which color is selected. RefreshView turns
 * the lazily built Colors collection into rows of Border/Canvas swatches inside the "LayoutGrid"
 * template part, and records every Border in colorBorders. ApplySelectedColor, ResetSelection and
 * the mouse handlers all depend on colorBorders matching what is on screen. Clicking a swatch sets
 * SelectedColor, whose change callback highlights the matching Border and raises SelectionChanged
 * unless StopSelectionEvents is set. Nothing is drawn until OnApplyTemplate has found the template
 * part, and layout properties set before that are only stored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using RalleLio.Utilities;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents a color palette.
    /// </summary>
    [TemplatePart(Name = GridName, Type = typeof(Grid))]
    public class Palette : Control
    {
        #region Events

        #region SelectionChanged

        /// <summary>
		/// Occurs when the selection changes.
		/// </summary>
		public event EventHandler SelectionChanged;
        
        #endregion

        #endregion

        #region DepedencyProperties

        #region SelectedBorderBrush

                /// <summary>
		/// The dependency property which represents the value of the SelectedBorderBrushProperty
		/// </summary>
		public static readonly DependencyProperty SelectedBorderBrushProperty = DependencyProperty.Register(
			"SelectedBorderBrush", typeof(Brush), typeof(Palette), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 0, 0, 0)), OnSelectedBorderBrushPropertyChanged));

            /// <summary>
            /// Only raises SelectionChanged so handlers can react to the new brush; swatches that
            /// are already highlighted keep their old brush until ApplySelectedColor or RefreshView
            /// runs again.
            /// </summary>
            private static void OnSelectedBorderBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Palette current = d as Palette;
            if (current != null)
            {
                current.OnSelectionChanged();
            }
        }
        
        /// <summary>
		/// Gets or sets the SelectedBorderBrush value.
		/// </summary>
		public Brush SelectedBorderBrush
        {
            get { return (Brush)GetValue(SelectedBorderBrushProperty); }
            set { SetValue(SelectedBorderBrushProperty, value); }
        }

        #endregion

        #region SelectedColor

        /// <summary>
		/// The dependency property which represents the value of the SelectedColorProperty
		/// </summary>
		public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
			"SelectedColor", typeof(Color), typeof(Palette), new PropertyMetadata(Color.FromArgb(0, 0, 0, 0), OnSelectedColorPropertyChanged));

            /// <summary>
            /// Runs for every real change of SelectedColor. WPF skips this callback when the new
            /// value equals the old one, so clicking the swatch that is already selected raises
            /// nothing.
            /// </summary>
            private static void OnSelectedColorPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Palette current = d as Palette;
            if (current != null)
            {
                // Repaints the highlight before notifying, so SelectionChanged handlers see the
                // new state on screen. ClearSelection sets StopSelectionEvents so that only the
                // event is skipped, not the repaint.
                current.ApplySelectedColor();
                if (!current.StopSelectionEvents)
                {
                    current.OnSelectionChanged();
                }
            }
        }

        /// <summary>
        /// Clears every highlight, then marks only the first Border whose swatch brush equals
        /// SelectedColor. Before the template is applied colorBorders is empty, so the loop does
        /// nothing.
        /// </summary>
        internal void ApplySelectedColor()
        {
            ResetSelection();
            foreach (Border border in colorBorders)
            {
                // Every Border in colorBorders is built by RefreshView with a Canvas child, so
                // this cast depends on that construction.
                SolidColorBrush brush = (border.Child as Canvas).Background as SolidColorBrush;
                if (brush != null)
                {
                    if (brush.Color.Equals(SelectedColor))
                    {
                        Canvas canvas = border.Child as Canvas;
                        // Removes the 1-pixel inset that canvas_MouseEnter may have left, so the
                        // selected swatch fills its Border again.
                        canvas.Margin = new Thickness();
                        border.BorderThickness = new Thickness(1);
                        border.BorderBrush = SelectedBorderBrush;
                        // Stops after the first match. RefreshView, by contrast, gives the
                        // selected brush to every matching swatch when a color appears twice.
                        break;
                    }
                }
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
        
        #endregion

        #region ColorHorizontalSpacing

                /// <summary>
		/// The dependency property which represents the value of the ColorHorizontalSpacingProperty
		/// </summary>
		public static readonly DependencyProperty ColorHorizontalSpacingProperty = DependencyProperty.Register(
			"ColorHorizontalSpacing", typeof(Double), typeof(Palette), new PropertyMetadata((Double)4.0, OnColorHorizontalSpacingPropertyChanged));

            /// <summary>
            /// Any spacing change rebuilds all swatches, because margins are only assigned while
            /// RefreshView creates them.
            /// </summary>
            private static void OnColorHorizontalSpacingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Palette current = d as Palette;
            if (current != null)
            {
                current.RefreshView();
                
            }
        }
        
        /// <summary>
		/// Gets or sets the ColorHorizontalSpacing value.
		/// </summary>
		public Double ColorHorizontalSpacing
        {
            get { return (Double)GetValue(ColorHorizontalSpacingProperty); }
            set { SetValue(ColorHorizontalSpacingProperty, value); }
        }
        
        #endregion

        #region ColorVerticalSpacing

        /// <summary>
		/// The dependency property which represents the value of the ColorVerticalSpacingProperty
		/// </summary>
		public static readonly DependencyProperty ColorVerticalSpacingProperty = DependencyProperty.Register(
			"ColorVerticalSpacing", typeof(Double), typeof(Palette), new PropertyMetadata((Double)0, OnColorVerticalSpacingPropertyChanged));

            private static void OnColorVerticalSpacingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Palette current = d as Palette;
            if (current != null)
            {
                current.RefreshView();

            }
        }
        
        /// <summary>
		/// Gets or sets the ColorVerticalSpacing value.
		/// </summary>
		public Double ColorVerticalSpacing
        {
            get { return (Double)GetValue(ColorVerticalSpacingProperty); }
            set { SetValue(ColorVerticalSpacingProperty, value); }
        }
        
        #endregion

        #region PaletteRowSpacing

                /// <summary>
		/// The dependency property which represents the value of the PaletteRowSpacingProperty
		/// </summary>
		public static readonly DependencyProperty PaletteRowSpacingProperty = DependencyProperty.Register(
			"PaletteRowSpacing", typeof(Double), typeof(Palette), new PropertyMetadata((Double)0, OnPaletteRowSpacingPropertyChanged));

            private static void OnPaletteRowSpacingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Palette current = d as Palette;
            if (current != null)
            {
                current.RefreshView();
                
            }
        }
        
        /// <summary>
		/// Gets or sets the PaletteRowSpacing value.
		/// </summary>
		public Double PaletteRowSpacing
        {
            get { return (Double)GetValue(PaletteRowSpacingProperty); }
            set { SetValue(PaletteRowSpacingProperty, value); }
        }
        
        #endregion

        #region PaletteFirstRowSpacing

                /// <summary>
		/// The dependency property which represents the value of the PaletteFirstRowSpacingProperty
		/// </summary>
		public static readonly DependencyProperty PaletteFirstRowSpacingProperty = DependencyProperty.Register(
			"PaletteFirstRowSpacing", typeof(Double), typeof(Palette), new PropertyMetadata((Double)5, OnPaletteFirstRowSpacingPropertyChanged));

            private static void OnPaletteFirstRowSpacingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Palette current = d as Palette;
            if (current != null)
            {
                current.RefreshView();
                
            }
        }
        
        /// <summary>
		/// Gets or sets the PaletteFirstRowSpacing value.
		/// </summary>
		public Double PaletteFirstRowSpacing
        {
            get { return (Double)GetValue(PaletteFirstRowSpacingProperty); }
            set { SetValue(PaletteFirstRowSpacingProperty, value); }
        }
        
        #endregion

        #region PaletteColumns

                /// <summary>
		/// The dependency property which represents the value of the PaletteColumnsProperty
		/// </summary>
		public static readonly DependencyProperty PaletteColumnsProperty = DependencyProperty.Register(
			"PaletteColumns", typeof(int), typeof(Palette), new PropertyMetadata(10, OnPaletteColumnsPropertyChanged));

            /// <summary>
            /// Coerces values below 1 up to 1. A column count of 0 would make every index start a
            /// new row check against zero and break the border-thickness rule.
            /// </summary>
            private static void OnPaletteColumnsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Palette current = d as Palette;
            if (current != null)
            {
                if (((int)e.NewValue) < 1)
                {
                    // Setting the property again re-enters this callback with 1, and that nested
                    // call does the refresh. For example, setting 0 leads to a set of 1 and then
                    // one RefreshView, so returning here avoids a second rebuild.
                    current.PaletteColumns = 1;
                    return;
                }
                current.RefreshView();
            }
        }
        
        /// <summary>
		/// Gets or sets the PaletteColumns value.
		/// </summary>
		public int PaletteColumns
        {
            get { return (int)GetValue(PaletteColumnsProperty); }
            set { SetValue(PaletteColumnsProperty, value); }
        }
        
        #endregion

        #region HeaderBackground

                /// <summary>
		/// The dependency property which represents the value of the HeaderBackgroundProperty
		/// </summary>
		public static readonly DependencyProperty HeaderBackgroundProperty = DependencyProperty.Register(
			"HeaderBackground", typeof(Brush), typeof(Palette), new PropertyMetadata(new SolidColorBrush(Color.FromArgb(255, 255, 255, 255)), OnHeaderBackgroundPropertyChanged));

            /// <summary>
            /// Empty callback: header values cause no rebuild of the swatches.
            /// </summary>
            private static void OnHeaderBackgroundPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        
        /// <summary>
		/// Gets or sets the HeaderBackground value.
		/// </summary>
		public Brush HeaderBackground
        {
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }
        
        #endregion

        #region HeaderVisibility

        /// <summary>
		/// The dependency property which represents the value of the HeaderVisibilityProperty
		/// </summary>
		public static readonly DependencyProperty HeaderVisibilityProperty = DependencyProperty.Register(
			"HeaderVisibility", typeof(Visibility), typeof(Palette), new PropertyMetadata(Visibility.Visible, OnHeaderVisibilityPropertyChanged));

            private static void OnHeaderVisibilityPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        
        /// <summary>
		/// Gets or sets the HeaderVisibility value.
		/// </summary>
		public Visibility HeaderVisibility
        {
            get { return (Visibility)GetValue(HeaderVisibilityProperty); }
            set { SetValue(HeaderVisibilityProperty, value); }
        }
        
        #endregion

        #region HeaderText

                /// <summary>
		/// The dependency property which represents the value of the HeaderTextProperty
		/// </summary>
		public static readonly DependencyProperty HeaderTextProperty = DependencyProperty.Register(
			"HeaderText", typeof(string), typeof(Palette), new PropertyMetadata("Standard Colors", OnHeaderTextPropertyChanged));

            private static void OnHeaderTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }
        
        /// <summary>
		/// Gets or sets the HeaderText value.
		/// </summary>
		public string HeaderText
        {
            get { return (string)GetValue(HeaderTextProperty); }
            set { SetValue(HeaderTextProperty, value); }
        }
        
        #endregion

        #endregion

        #region Fields

        private const string GridName = "LayoutGrid";
        /// <summary>
        /// Backing store for Colors. It stays null until the getter first runs, which happens on
        /// the first RefreshView or Contains call.
        /// </summary>
        private ObservableCollection<Color> colors;
        /// <summary>
        /// One Border per swatch, in display order. Its index is used to work out row position, so
        /// it must be cleared and refilled together with LayoutGrid.
        /// </summary>
        private List<Border> colorBorders = new List<Border>();
        /// <summary>
        /// Applied to each Border only when RefreshView builds it.
        /// </summary>
        private Size colorBoxSize = new Size(12, 12);

        #endregion

        #region Properties

        /// <summary>
        /// The template part cast to StackPanel. If the part is missing or of another type this is
        /// null, and RefreshView and ResetSelection return early.
        /// </summary>
        private StackPanel LayoutGrid { get; set; }
        /// <summary>
        /// When true, SelectedColor changes still repaint but do not raise SelectionChanged.
        /// </summary>
        internal bool StopSelectionEvents = false;
        /// <summary>
        /// Reading Colors creates the default collection if needed, so this call can start the lazy
        /// initialization.
        /// </summary>
        public bool Contains(Color color)
        {
            if (this.Colors == null)
                return false;
            return this.Colors.Contains(color);
        }

        /// <summary>
        /// A plain field, not a dependency property: changing it does not redraw. The new size only
        /// takes effect at the next RefreshView.
        /// </summary>
        public Size ColorBoxSize
        {
            get { return colorBoxSize; }
            set { colorBoxSize = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
		/// Initializes a new instance of the <see cref="Palette"/> class.
		/// </summary>
		public Palette()
		{
			// Makes WPF look up the default theme style keyed on Palette, which is expected to
			// supply a template with the "LayoutGrid" part.
			this.DefaultStyleKey = typeof(Palette);
		}
		
		#endregion

		#region Methods

		#region Overriden

		/// <summary>
		/// Invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.</summary>
		public override void OnApplyTemplate()
		{
            Licensing.LICheck(this);     
			base.OnApplyTemplate();
			// Must run before RefreshView, which returns early while LayoutGrid is null.
			LayoutGrid = this.GetTemplateChild(GridName) as StackPanel;
            RefreshView();
		}

        /// <summary>
        /// Rebuilds all swatches from scratch. The old Canvases, together with their mouse
        /// handlers, are dropped when LayoutGrid is cleared.
        /// </summary>
        protected virtual void RefreshView()
        {
            Licensing.LICheck(this);
            // Property callbacks that fire before the template exists end here, and
            // OnApplyTemplate draws with their stored values later.
            if (LayoutGrid == null)
            {
                return;
            }
            // Reading Colors may build the default collection and subscribe to its changes.
            ObservableCollection<Color> collection = Colors;
            int i = 0;
            int currentRow = 0;
            int currentColumn = 0;
            StackPanel mainRow = new StackPanel();
            mainRow.Orientation = System.Windows.Controls.Orientation.Horizontal;
            LayoutGrid.Children.Clear();
            LayoutGrid.Children.Add(mainRow);
            // Cleared together with LayoutGrid so that indices into colorBorders keep matching
            // swatch positions.
            colorBorders.Clear();

            foreach (Color color in collection)
            {
                // Starts a new row whenever i reaches a multiple of PaletteColumns. With 10
                // columns and 25 colors, rows begin at i = 10 and i = 20, giving rows of 10, 10
                // and 5.
                if (i >= (PaletteColumns * (currentRow + 1)))
                {
                    currentRow++;
                    currentColumn = 0;
                    mainRow = new StackPanel();
                    mainRow.Orientation = System.Windows.Controls.Orientation.Horizontal;
                    // Only the gap above the second row uses PaletteFirstRowSpacing. Later rows
                    // use PaletteRowSpacing, and the first row has no top margin.
                    if (currentRow == 1)
                    {
                        mainRow.Margin = new Thickness(0, PaletteFirstRowSpacing, 0, 0);
                    }
                    else
                    {
                        mainRow.Margin = new Thickness(0, PaletteRowSpacing, 0, 0);
                    }
                    
                    LayoutGrid.Children.Add(mainRow);
                }

                Canvas canvasColor = new Canvas();
                SolidColorBrush brush = new SolidColorBrush(color);

                canvasColor.Background = brush;

                Border border = new Border();
                border.Width = ColorBoxSize.Width;
                border.Height = ColorBoxSize.Height;
                border.BorderThickness = new Thickness(1);
                // Unselected swatches use the control's own BorderBrush. ResetSelection and
                // canvas_MouseLeave restore this same brush.
                border.BorderBrush = this.BorderBrush;
                // Every swatch equal to SelectedColor starts highlighted, including duplicates.
                if (color.Equals(SelectedColor))
                {
                    border.BorderBrush = SelectedBorderBrush;
                }
                border.Child = canvasColor;
                colorBorders.Add(border);

                // The first swatch in each row gets no margin. Each later one is shifted by the
                // horizontal spacing and also gets the vertical spacing as a top margin.
                if (currentColumn >= 1)
                {
                    border.Margin = new Thickness(ColorHorizontalSpacing, ColorVerticalSpacing, 0, 0);
                }
                canvasColor.Margin = new Thickness(0,0,0,0);
                mainRow.Children.Add(border);
                // The handlers go on the Canvas, not the Border, so the mouse handlers find the
                // Border through Canvas.Parent.
                canvasColor.MouseEnter += new System.Windows.Input.MouseEventHandler(canvas_MouseEnter);
                canvasColor.MouseLeave += new System.Windows.Input.MouseEventHandler(canvas_MouseLeave);
                canvasColor.MouseLeftButtonDown +=new MouseButtonEventHandler(canvas_MouseLeftButtonDown);
                i++;
                currentColumn++;
            }

            // Sets the final thickness after all swatches exist, because the rule depends on the
            // total count.
            foreach (Border border in colorBorders)
            {
                int index = colorBorders.IndexOf(border);
                // The first PaletteColumns swatches and the last PaletteColumns swatches get a
                // full border, and all others lose their bottom edge. With 25 colors and 10
                // columns, indices 0–9 and 15–24 are full, and 10–14 have no bottom.
                if (index < PaletteColumns || index >= colorBorders.Count - PaletteColumns)
                {
                    border.BorderThickness = new Thickness(1);
                }
                else
                {
                    border.BorderThickness = new Thickness(1, 1, 1, 0);
                }
            }
        }

        #endregion

        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the check and the
        /// call does not cause a null invocation.
        /// </summary>
        protected virtual void OnSelectionChanged()
        {
            EventHandler e = SelectionChanged;
            if (e != null)
            {
                e(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gives every swatch the normal brush and removes the hover inset. Thickness is left as it
        /// is.
        /// </summary>
        internal void ResetSelection()
        {
            if (this.LayoutGrid == null)
            {
                return;
            }
            foreach (Border border in colorBorders)
            {
                Canvas canvas = border.Child as Canvas;
                canvas.Margin = new Thickness();
                border.BorderBrush = this.BorderBrush;
            }
        }

        /// <summary>
        /// Sets SelectedColor to the default Color with events suppressed, so clearing raises no
        /// SelectionChanged. The flag is reset afterwards.
        /// </summary>
        public void ClearSelection()
        {
            this.StopSelectionEvents = true;
            this.SelectedColor = new Color();
            // Runs after the property change so that every highlight is gone even if the set did
            // not trigger the callback.
            this.ResetSelection();
            this.StopSelectionEvents = false;
        }

        /// <summary>
        /// Selection happens only through SelectedColor, so the property callback handles the
        /// repaint and the event.
        /// </summary>
        private void canvas_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Canvas c = sender as Canvas;
            SolidColorBrush bc = c.Background as SolidColorBrush;
            this.SelectedColor = bc.Color;
        }

        /// <summary>
        /// Undoes canvas_MouseEnter. A selected swatch gets back its full selected border; any
        /// other swatch gets the same position-based thickness as in RefreshView, plus the normal
        /// brush.
        /// </summary>
        private void canvas_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Canvas c = sender as Canvas;
            Border b = c.Parent as Border;
            Color cl = (c.Background as SolidColorBrush).Color;
            c.Margin = new Thickness(0);
            if (cl.Equals(this.SelectedColor))
            {
                b.BorderThickness = new Thickness(1);
                b.BorderBrush = SelectedBorderBrush;
                return;
            }
            // Uses the same index rule as the final loop in RefreshView, so a hovered swatch
            // returns to the same edges it had before.
            int index = colorBorders.IndexOf(b);
            if (index < PaletteColumns || index >= colorBorders.Count - PaletteColumns)
            {
                b.BorderThickness = new Thickness(1);
            }
            else
            {
                b.BorderThickness = new Thickness(1, 1, 1, 0);
            }
            b.BorderBrush = this.BorderBrush;

        }

        /// <summary>
        /// Highlights the swatch under the pointer: a 1-pixel inset on the Canvas, a full border,
        /// and a fixed hover brush that replaces the selected brush while hovering.
        /// </summary>
        private void canvas_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Canvas c = sender as Canvas;
            Border b = c.Parent as Border;
            c.Margin = new Thickness(1);
            b.BorderThickness = new Thickness(1);
            b.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 255, 168, 81));
            
        }
        /// <summary>
        /// Adds nothing to base.OnMouseMove.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }

        /// <summary>
        /// Created on first read and then kept, so adding to or removing from this collection
        /// redraws the palette through colors_CollectionChanged.
        /// </summary>
        public ObservableCollection<Color> Colors
        {
            get
            {
                if (colors == null)
                {
                    colors = GetColors();
                    // Subscribed only once, when the collection is first created.
                    colors.CollectionChanged += new NotifyCollectionChangedEventHandler(colors_CollectionChanged);
                }
                return colors;

            }
        }

        /// <summary>
        /// Before the template exists, changes are only stored, and OnApplyTemplate draws them
        /// later.
        /// </summary>
        private void colors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (this.LayoutGrid == null)
            {
                return;
            }
            this.LayoutGrid.Children.Clear();
            RefreshView();
        }

        /// <summary>
        /// Returns a new, unsubscribed collection on every call. Only the first one, taken by the
        /// Colors getter, is connected to the view. Its ten entries match the default
        /// PaletteColumns of 10, so the default palette fills one row.
        /// </summary>
        public ObservableCollection<Color> GetColors()
        {
            ObservableCollection<Color> colors = new ObservableCollection<Color>();
            colors.Add(ColorUtility.FromHtml("#FFC00000"));
            colors.Add(ColorUtility.FromHtml("#FFFF0000"));
            colors.Add(ColorUtility.FromHtml("#FFFFC000"));
            colors.Add(ColorUtility.FromHtml("#FFFFFF00"));
            colors.Add(ColorUtility.FromHtml("#FF92D050"));
            colors.Add(ColorUtility.FromHtml("#FF00B050"));
            colors.Add(ColorUtility.FromHtml("#FF00B0F0"));
            colors.Add(ColorUtility.FromHtml("#FF0070C0"));
            colors.Add(ColorUtility.FromHtml("#FF002060"));
            colors.Add(ColorUtility.FromHtml("#FF7030A0"));
            return colors;  
        }

		#endregion

    }
}
