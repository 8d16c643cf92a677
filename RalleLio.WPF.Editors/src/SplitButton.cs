/*
 * A WPF split button: the control is templated into a primary toggle button that raises
 * PrimaryButtonClick and a secondary toggle button that opens and closes a popup and raises
 * SecondaryButtonClick. OnApplyTemplate looks up the named template parts and wires their click,
 * check, pointer and load handlers. It then sizes and docks the secondary strip and splits the
 * corner radius between the two buttons. Clicks drive IsDropDownOpen, and OnIsDropDownOpenChanged
 * opens or closes the popup through cancellable opening and closing hooks. A popup closing feeds
 * back into IsDropDownOpen, which keeps the secondary button's checked state, IsDropDownOpen and
 * the popup's IsOpen in step. ChangeVisualState picks the visual states of both buttons from the
 * checked state and the pointer position, and HideShadows collapses the buttons' shadow and
 * highlight parts.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Input;
using System.ComponentModel;

namespace RalleLio.WPF.Controls
{
	#region SplitButton
	/// <summary>
	/// Represents a control that has 2 buttons. The first button works as a regular button control, as the second button opens a popup control when it is clicked.
	/// </summary>
	[ContentProperty("Content")]
    [Description("Represents a control that has 2 buttons. The first button works as a regular button control, as the second button opens a popup control when it is clicked.")]
    public class SplitButton : PopupBase
    {
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="RalleLio.WPF.Controls.SplitButton"/> class.
        /// </summary>
        public SplitButton()
        {
            // Makes WPF look up the default style, and so the template holding the named parts,
            // under this type's key rather than under the base class's key.
            DefaultStyleKey = typeof(SplitButton);
            
        }
        #endregion

        #region PrimaryButtonClick event implementation
        /// <summary>
        /// Raised by OnPrimaryButtonClick when the template's primary button is clicked while the
        /// control is enabled; the sender is this control and the args are always empty.
        /// </summary>
        public event EventHandler PrimaryButtonClick;

        protected virtual void OnPrimaryButtonClick()
        {
            if (PrimaryButtonClick != null)
            {
                PrimaryButtonClick(this, EventArgs.Empty);
            }
        }
        #endregion

        #region SecondaryButtonClick event implementation
        /// <summary>
        /// Raised after a secondary button click has updated IsDropDownOpen. It fires only when the
        /// control is enabled and the click was not swallowed by the one-second guard in
        /// ToggleButton_Click.
        /// </summary>
        public event EventHandler SecondaryButtonClick;

        protected virtual void OnSecondaryButtonClick()
        {
            if (SecondaryButtonClick != null)
            {
                SecondaryButtonClick(this, EventArgs.Empty);
            }
        }
        #endregion

        #region SecondaryButtonPositionChanged event implementation
        /// <summary>
        /// Occurs when the Secondary position is changed.
        /// </summary>
        public event EventHandler SecondaryButtonPositionChanged;

        /// <summary>
        /// Raised from the position change handler, only when the Layout part exists and after it
        /// has been resized and re-docked.
        /// </summary>
        protected virtual void OnSecondaryButtonPositionChanged()
        {
            if (SecondaryButtonPositionChanged != null)
            {
                SecondaryButtonPositionChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        
        #region CornerRadius DependencyProperty
        /// <summary>
        /// The default corner radius is 3 on every corner; any change re-splits the radius between
        /// the two buttons through ApplyBorderThickness.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(SplitButton), new PropertyMetadata(new CornerRadius(3), OnCornerRadiusPropertyChanged));

        private static void OnCornerRadiusPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            SplitButton btn = d as SplitButton;
            if (btn != null)
            {
                btn.ApplyBorderThickness();
            }
        }
        public CornerRadius CornerRadius
        {
            get{return (CornerRadius)GetValue(CornerRadiusProperty);}
            set{SetValue(CornerRadiusProperty, value);}
        }
        #endregion

        #region ArrowBrush Dependency Property
        /// <summary>
        /// Registered with a change callback whose body is empty, so setting ArrowBrush runs no
        /// code in this class.
        /// </summary>
        public static readonly DependencyProperty ArrowBrushProperty =
            DependencyProperty.Register("ArrowBrush", typeof(Brush), typeof(SplitButton), new PropertyMetadata(null, ArrowBrushPropertyChanged));

        private static void ArrowBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }
        public Brush ArrowBrush
        {
            get{return (Brush)GetValue(ArrowBrushProperty);}
            set{SetValue(ArrowBrushProperty, value);}
        }
        #endregion

        #region SecondaryButtonPosition Dependency Property
        /// <summary>
        /// This dependency property represents the property that defines the position of the secondary button! It can be either top, right, bottom or left
        /// </summary>
        public static readonly DependencyProperty SecondaryButtonPositionProperty =
            DependencyProperty.Register("SecondaryButtonPosition", typeof(ButtonPosition), typeof(SplitButton), new PropertyMetadata(ButtonPosition.Right, OnSecondaryButtonPositionPropertyChanged));

        /// <summary>
        /// Applies the current position to the template's Layout part. Top and Bottom fix its
        /// height at 16 and leave its width as NaN (automatic); Left and Right fix its width at 16
        /// and leave its height automatic. The Dock attached property is set to the matching side
        /// and takes effect when the layout's parent is a DockPanel. For example, switching from
        /// Right to Top gives Height 16, Width NaN and Dock.Top. Before a template is applied,
        /// layout is null, so only ApplyBorderThickness runs and no event is raised.
        /// </summary>
        private static void OnSecondaryButtonPositionPropertyChanged(DependencyObject d, 
            DependencyPropertyChangedEventArgs e)
        {
            SplitButton btn = d as SplitButton;
            
            if(btn != null)
            {
                if(btn.layout != null)
                {
                    switch(btn.SecondaryButtonPosition)
                    {
                        case ButtonPosition.Top:
                            btn.layout.Height = 16;
                            btn.layout.Width = double.NaN;
                            btn.layout.SetValue(DockPanel.DockProperty, Dock.Top);
                            break;
                        case ButtonPosition.Left:
                            btn.layout.Width = 16;
                            btn.layout.Height = double.NaN;
                            btn.layout.SetValue(DockPanel.DockProperty, Dock.Left);
                            break;
                        case ButtonPosition.Right:
                            btn.layout.Width = 16;
                            btn.layout.Height = double.NaN;
                            btn.layout.SetValue(DockPanel.DockProperty, Dock.Right);
                            break;
                        case ButtonPosition.Bottom:
                            btn.layout.Height = 16;
                            btn.layout.Width = double.NaN;
                            btn.layout.SetValue(DockPanel.DockProperty, Dock.Bottom);
                            break;
                    }
                    // Raised only after the layout has actually been changed, so listeners see the
                    // new size and dock.
                    btn.OnSecondaryButtonPositionChanged();
                }
                // Runs even without a layout, so the corner split and divider border still follow
                // the new position; ApplyBorderThickness returns early while either button part is
                // missing.
                btn.ApplyBorderThickness();
            }
        }
        /// <summary>
        /// Defaults to Right. The value also decides which hit strip ChangeVisualState tests and
        /// how ApplyBorderThickness splits the corners.
        /// </summary>
        public ButtonPosition SecondaryButtonPosition
        {
            get{return (ButtonPosition)GetValue(SecondaryButtonPositionProperty);}
            set{SetValue(SecondaryButtonPositionProperty, value);}
        }
        #endregion

        /// <summary>
        /// True while the pointer is over the control itself or over its popup; isMouseOverMain is
        /// kept current by OnMouseEnter and OnMouseLeave at the end of the class.
        /// </summary>
        internal bool IsMouseOver
        {
            get{return isMouseOverMain || isMouseOverPopup;}
        }



        #region SecondaryContentTemplate Dependency Property
        /// <summary>
        /// SecondaryContent and its template, like PrimaryContent, PrimaryContentTemplate, Content
        /// and ContentTemplate, are only stored: their change callbacks cast the sender and do
        /// nothing else.
        /// </summary>
        public static readonly DependencyProperty SecondaryContentTemplateProperty =
            DependencyProperty.Register("SecondaryContentTemplate", typeof(DataTemplate), typeof(SplitButton), new PropertyMetadata(null, OnSecondaryContentTemplatePropertyChanged));

        private static void OnSecondaryContentTemplatePropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            SplitButton btn = d as SplitButton;
        }
        
        public DataTemplate SecondaryContentTemplate
        {
            get{return (DataTemplate)GetValue(SecondaryContentTemplateProperty);}
            set{SetValue(SecondaryContentTemplateProperty, value);}
        }
        #endregion

        #region SecondaryContent Dependency Property
        public static readonly DependencyProperty SecondaryContentProperty =
            DependencyProperty.Register("SecondaryContent", typeof(Object), typeof(SplitButton), new PropertyMetadata(null, OnSecondaryContentPropertyChanged));

        private static void OnSecondaryContentPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            SplitButton btn = d as SplitButton;
        }
        
        public Object SecondaryContent
        {
            get{return GetValue(SecondaryContentProperty);}
            set{SetValue(SecondaryContentProperty, value);}
        }
        #endregion

        #region PrimaryContentTemplate Dependency Property
        public static readonly DependencyProperty PrimaryContentTemplateProperty =
            DependencyProperty.Register("PrimaryContentTemplate", typeof(DataTemplate), typeof(SplitButton), new PropertyMetadata(null, OnPrimaryContentTemplatePropertyChanged));

        private static void OnPrimaryContentTemplatePropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            SplitButton btn = d as SplitButton;
        }
        
        public DataTemplate PrimaryContentTemplate
        {
            get{return (DataTemplate)GetValue(PrimaryContentTemplateProperty);}
            set{SetValue(PrimaryContentTemplateProperty, value);}
        }
        #endregion

        #region PrimaryButtonBorderBrush Dependency Property
        /// <summary>
        /// Registered with no change callback, so setting it runs no code in this class; the same
        /// holds for SecondaryButtonBorderBrush below.
        /// </summary>
        public static readonly DependencyProperty PrimaryButtonBorderBrushProperty =
            DependencyProperty.Register("PrimaryButtonBorderBrush", typeof(Brush), typeof(SplitButton), new PropertyMetadata(null, null));
        
        public Brush PrimaryButtonBorderBrush
        {
            get{return (Brush)GetValue(PrimaryButtonBorderBrushProperty);}
            set{SetValue(PrimaryButtonBorderBrushProperty, value);}
        }
        #endregion

        #region SecondaryButtonBorderBrush Dependency Property
        public static readonly DependencyProperty SecondaryButtonBorderBrushProperty =
            DependencyProperty.Register("SecondaryButtonBorderBrush", typeof(Brush), typeof(SplitButton), new PropertyMetadata(null, null));
        
        public Brush SecondaryButtonBorderBrush
        {
            get{return (Brush)GetValue(SecondaryButtonBorderBrushProperty);}
            set{SetValue(SecondaryButtonBorderBrushProperty, value);}
        }
        #endregion
        #region PrimaryContent Dependency Property
        public static readonly DependencyProperty PrimaryContentProperty =
            DependencyProperty.Register("PrimaryContent", typeof(Object), typeof(SplitButton), new PropertyMetadata(null, OnPrimaryContentPropertyChanged));

        private static void OnPrimaryContentPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            SplitButton btn = d as SplitButton;
        }
        
        public Object PrimaryContent
        {
            get{return GetValue(PrimaryContentProperty);}
            set{SetValue(PrimaryContentProperty, value);}
        }
        #endregion
        
        #region ContentTemplate Dependency Property
        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(SplitButton), new PropertyMetadata(null, OnContentTemplatePropertyChanged));

        private static void OnContentTemplatePropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            SplitButton btn = d as SplitButton;
        }
        
        public DataTemplate ContentTemplate
        {
            get{return (DataTemplate)GetValue(ContentTemplateProperty);}
            set{SetValue(ContentTemplateProperty, value);}
        }
        #endregion

        #region Content Dependency Property
        /// <summary>
        /// Content is the property named by the ContentProperty attribute on the class, so children
        /// written directly inside the element in XAML are assigned to it.
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(Object), typeof(SplitButton), new PropertyMetadata(null, OnContentPropertyChanged));

        private static void OnContentPropertyChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            SplitButton btn = d as SplitButton;
        }
        
        public Object Content
        {
            get{return GetValue(ContentProperty);}
            set{SetValue(ContentProperty, value);}
        }
        #endregion

        
        /// <summary>
        /// Captured from the ContentPresenter part during OnApplyTemplate: it holds whatever the
        /// presenter contains at that moment if that is a FrameworkElement, otherwise null.
        /// </summary>
        private FrameworkElement emptyContent;
        private ContentPresenter contentPresenter;
		#region OnApplyTemplate Method
        /// <summary>
        /// Names of the template parts looked up in OnApplyTemplate. A part that is missing, or
        /// that has another type, becomes null, and the wiring that depends on it is skipped.
        /// </summary>
        private const string PrimaryButtonName = "PrimaryButton";
        private const string SecondaryButtonName = "SecondaryButton";
        private const string ContentPresenterBorderName = "ContentPresenterBorder";
        private const string ContentPresenterName = "ContentPresenter";
        private const string LayoutName = "Layout";
        private const string HighlightBorderName = "HighlightBorderOnly";
        private FrameworkElement contentPresenterBorder;
        /// <summary>
        /// Toggle button parts from the template. HideShadows collapses their shadow and highlight
        /// members, and ApplyBorderThickness sets their corners and divider.
        /// </summary>
        private ToggleButton primaryButton;
        private ToggleButton secondaryButton;
        /// <summary>
        /// Hosts the secondary button strip; it is sized and docked by
        /// OnSecondaryButtonPositionPropertyChanged.
        /// </summary>
        private Grid layout;
        /// <summary>
        /// ChangeVisualState sets its opacity to 1 when it shows the control as highlighted and to
        /// 0 otherwise.
        /// </summary>
        private Border highlightBorder;
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            
            popupBorder = GetTemplateChild(PopupBorderName) as Border;
            

            UIElement popupBorderChild = GetTemplateChild("PopupBorderChild") as UIElement;
            

            // The layout must be fetched before the position handler is invoked, because that
            // handler only sizes and docks the strip when layout is non-null.
            layout = GetTemplateChild(LayoutName) as Grid;
            // Passing the current position as both the old and the new value re-applies it to the
            // freshly fetched layout without a real property change, and this also raises
            // SecondaryButtonPositionChanged. The ApplyBorderThickness call inside the handler
            // sees the button fields as they were before this template, which is why
            // ApplyBorderThickness runs again at the end of this method.
            OnSecondaryButtonPositionPropertyChanged(this, new DependencyPropertyChangedEventArgs(SecondaryButtonPositionProperty, SecondaryButtonPosition, SecondaryButtonPosition));
            
            // Every newly applied template starts with the drop-down closed.
            IsDropDownOpen = false;
            secondaryButton = GetTemplateChild(SecondaryButtonName) as ToggleButton;
            primaryButton = GetTemplateChild(PrimaryButtonName) as ToggleButton;
            contentPresenterBorder = GetTemplateChild(ContentPresenterBorderName) as FrameworkElement;
            contentPresenter = GetTemplateChild(ContentPresenterName) as ContentPresenter;
            highlightBorder = GetTemplateChild(HighlightBorderName) as Border;
            if (popup != null)
            {
                // The popup is placed below the whole control, whichever side the secondary button
                // is docked on.
                popup.PlacementTarget = this;
                popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                // popup_Closed sets IsDropDownOpen to match when the popup closes and records the
                // time used by the click guard in ToggleButton_Click.
                popup.Closed += new EventHandler(popup_Closed);
            }
            if (contentPresenter != null)
            {
                emptyContent = contentPresenter.Content as FrameworkElement;
            }
            if (primaryButton != null)
            {
                // The primary button takes no tab stop of its own; its IsChecked is copied from
                // the secondary button in the Checked and Unchecked handlers.
                primaryButton.IsEnabledCheckedVisualState = false;
                primaryButton.IsTabStop = false;
                primaryButton.Click += new RoutedEventHandler(primaryButton_Click);
                primaryButton.MouseEnter += new MouseEventHandler(primaryButton_MouseEnter);
                primaryButton.MouseLeave += new MouseEventHandler(primaryButton_MouseLeave);
                // Each Loaded handler calls HideShadows, so the shadow parts are collapsed again
                // once each button has loaded.
                primaryButton.Loaded += new RoutedEventHandler(primaryButton_Loaded);
            }
            if (secondaryButton != null)
            {
                secondaryButton.IsTabStop = false;
                secondaryButton.Checked += new EventHandler(secondaryButton_Checked);
                secondaryButton.Unchecked += new EventHandler(secondaryButton_Unchecked);
                // Click drives the drop-down through ToggleButton_Click, while Checked and
                // Unchecked only copy the checked state and refresh the visuals.
                secondaryButton.Click += new RoutedEventHandler(ToggleButton_Click);
                secondaryButton.MouseEnter += new MouseEventHandler(secondaryButton_MouseEnter);
                secondaryButton.MouseLeave += new MouseEventHandler(secondaryButton_MouseLeave);
                secondaryButton.Loaded += new RoutedEventHandler(secondaryButton_Loaded);
            }
            
            // Runs now that both button fields hold this template's parts, so the buttons get
            // their corner split and divider border.
            ApplyBorderThickness();
        }
        #endregion

        #region PopupMethods
        /// <summary>
        /// Time of the last popup close. It stays DateTime.MinValue until the first close, so the
        /// first click is never caught by the one-second guard.
        /// </summary>
        DateTime closedTime;
        private void popup_Closed(object sender, EventArgs e)
        {
            closedTime = DateTime.Now;
            // Whatever closed the popup, IsDropDownOpen is set to match.
            IsDropDownOpen = false;
        }
        #endregion

        #region Nr333

        #region ButtonLoaded
        private void primaryButton_Loaded(object sender, RoutedEventArgs e)
        {
            HideShadows();
        }
        private void secondaryButton_Loaded(object sender, RoutedEventArgs e)
        {
            HideShadows();
        }
        #endregion

        #region HideShadows
        /// <summary>
        /// Collapses the shadow, pressed-shadow, checked-shadow and checked-highlight parts on both
        /// buttons. It does nothing unless both buttons are present, and each part is null-checked
        /// on its own, so a button lacking any one of them skips only that part. It is called from
        /// each button's Loaded handler and at the start of ApplyBorderThickness.
        /// </summary>
        private void HideShadows()
        {
            if (primaryButton == null) { return; }
            if (secondaryButton == null) { return; }
            if (primaryButton.shadowBorder != null)
            {
                primaryButton.shadowBorder.Visibility = Visibility.Collapsed;
            }
            if (secondaryButton.shadowBorder != null)
            {
                secondaryButton.shadowBorder.Visibility = Visibility.Collapsed;
            }
            if (primaryButton.shadowHighlightBorder != null)
            {
                primaryButton.shadowHighlightBorder.Visibility = Visibility.Collapsed;
            }
            if (secondaryButton.shadowHighlightBorder != null)
            {
                secondaryButton.shadowHighlightBorder.Visibility = Visibility.Collapsed;
            }
            if (primaryButton.shadowHighlightBorder != null)
            {
                primaryButton.shadowHighlightBorder.Visibility = Visibility.Collapsed;
            }
            if (secondaryButton.checkedHighlight != null)
            {
                secondaryButton.checkedHighlight.Visibility = Visibility.Collapsed;
            }
            if (primaryButton.checkedHighlight != null)
            {
                primaryButton.checkedHighlight.Visibility = Visibility.Collapsed;
            }

            if (secondaryButton.shadowHighlightBorder != null)
            {
                secondaryButton.shadowHighlightBorder.Visibility = Visibility.Collapsed;
            }
            if (primaryButton.shadowHighlightBorder2 != null)
            {
                primaryButton.shadowHighlightBorder2.Visibility = Visibility.Collapsed;
            }
            if (secondaryButton.shadowHighlightBorder2 != null)
            {
                secondaryButton.shadowHighlightBorder2.Visibility = Visibility.Collapsed;
            }
            if (primaryButton.shadowHighlightBorder3 != null)
            {
                primaryButton.shadowHighlightBorder3.Visibility = Visibility.Collapsed;
            }
            if (secondaryButton.shadowHighlightBorder3 != null)
            {
                secondaryButton.shadowHighlightBorder3.Visibility = Visibility.Collapsed;
            }
            if (primaryButton.shadowHighlightBorder4 != null)
            {
                primaryButton.shadowHighlightBorder4.Visibility = Visibility.Collapsed;
            }
            if (secondaryButton.shadowHighlightBorder4 != null)
            {
                secondaryButton.shadowHighlightBorder4.Visibility = Visibility.Collapsed;
            }

            if (primaryButton.pressedShadow1 != null)
            {
                primaryButton.pressedShadow1.Visibility = Visibility.Collapsed;
            }
            if (secondaryButton.pressedShadow1 != null)
            {
                secondaryButton.pressedShadow1.Visibility = Visibility.Collapsed;
            }


            if (primaryButton.pressedShadow2 != null)
            {
                primaryButton.pressedShadow2.Visibility = Visibility.Collapsed;
            }
            if (secondaryButton.pressedShadow2 != null)
            {
                secondaryButton.pressedShadow2.Visibility = Visibility.Collapsed;
            }

            if (primaryButton.checkedShadow1 != null)
            {
                primaryButton.checkedShadow1.Visibility = Visibility.Collapsed;
            }
            if (secondaryButton.checkedShadow1 != null)
            {
                secondaryButton.checkedShadow1.Visibility = Visibility.Collapsed;
            }

            if (primaryButton.checkedShadow2 != null)
            {
                primaryButton.checkedShadow2.Visibility = Visibility.Collapsed;
            }
            if (secondaryButton.checkedShadow2 != null)
            {
                secondaryButton.checkedShadow2.Visibility = Visibility.Collapsed;
            }
        }
        #endregion

        #region ButtonCheckedUnchecked
        /// <summary>
        /// Copies the secondary button's checked state onto the primary button, so both halves
        /// carry the same checked state, then refreshes the visual states.
        /// </summary>
        private void secondaryButton_Checked(object sender, EventArgs e)
        {
            primaryButton.IsChecked = secondaryButton.IsChecked;
            ChangeVisualState(true);
        }
        #endregion

        #region MouseEvents
        /// <summary>
        /// All four pointer enter and leave handlers only recompute the visual state;
        /// ChangeVisualState reads each button's IsMouseOver itself.
        /// </summary>
        private void secondaryButton_MouseLeave(object sender, MouseEventArgs e)
        {
            ChangeVisualState(true);
        }

        private void secondaryButton_MouseEnter(object sender, MouseEventArgs e)
        {
            ChangeVisualState(true);
        }

        private void primaryButton_MouseLeave(object sender, MouseEventArgs e)
        {
            ChangeVisualState(true);
        }

        private void primaryButton_MouseEnter(object sender, MouseEventArgs e)
        {
            ChangeVisualState(true);
        }
        #endregion

        #region ChangeVisualState
        /// <summary>
        /// Changes the visual state of the left and right button based on their Checked state and IsMouseOver state
        /// </summary>
        private void ChangeVisualState(bool useTransitions)
        {
            // Both buttons are required, so nothing changes until the template has supplied them.
            if (secondaryButton == null) { return; }
            if (primaryButton == null) { return; }
            // The highlight starts hidden and each highlighted branch below turns it back on, so
            // only the final else leaves its opacity at 0.
            if (highlightBorder != null)
            {
                highlightBorder.Opacity = 0;
            }
            // The checks run in this order: a checked secondary button first, then the pointer
            // over either button, then a recorded outsidePosition inside the secondary strip,
            // otherwise the normal state.
            if (secondaryButton.IsChecked.Value)
            {
                // While the secondary button is checked, only the primary button is sent to
                // Indeterminate; the secondary button's visual state is not changed here.
                VisualStateManager.GoToState(primaryButton, "Indeterminate", useTransitions);
                if (highlightBorder != null)
                {
                    highlightBorder.Opacity = 1;
                }
                return;
            }
            else if (primaryButton.IsMouseOver || secondaryButton.IsMouseOver)
            {
                VisualStateManager.GoToState(primaryButton, "Indeterminate", useTransitions);
                VisualStateManager.GoToState(secondaryButton, "Indeterminate", useTransitions);
                if (highlightBorder != null)
                {
                    highlightBorder.Opacity = 1;
                }
                return;
            }
            else if (SecondaryButtonPosition == ButtonPosition.Right && 
                outsidePosition.X >= (this.ActualWidth - 16) && outsidePosition.X <= this.ActualWidth && 
                outsidePosition.Y >= 0 && outsidePosition.Y < this.ActualHeight)
            {
                // For Right, the strip is the rightmost 16 units, matching the layout width set
                // for that position. With ActualWidth 120 and ActualHeight 24, the point (110, 10)
                // falls inside 104..120 and 0..24, so the control is highlighted.
                VisualStateManager.GoToState(primaryButton, "Indeterminate", useTransitions);
                VisualStateManager.GoToState(secondaryButton, "Indeterminate", useTransitions);
                // outsidePosition is reset to (-1, -1), which fails every bound check, so a
                // recorded point highlights the control only once.
                outsidePosition = new Point(-1, -1);
                if (highlightBorder != null)
                {
                    highlightBorder.Opacity = 1;
                }
                return;
            }
            else if (SecondaryButtonPosition == ButtonPosition.Left && outsidePosition.X >= 0 &&
                       outsidePosition.X <= 16 && outsidePosition.Y >= 0 && outsidePosition.Y < this.ActualHeight)
            {
                // For Left, the strip is X from 0 to 16. The Top and Bottom positions have no such
                // check and fall through to the normal state.
                VisualStateManager.GoToState(primaryButton, "Indeterminate", useTransitions);
                VisualStateManager.GoToState(secondaryButton, "Indeterminate", useTransitions);
                if (highlightBorder != null)
                {
                    highlightBorder.Opacity = 1;
                }
                outsidePosition = new Point(-1, -1);
                return;
            }
            else
            {
                // Normal is applied to the control itself and Unchecked to the primary button.
                VisualStateManager.GoToState(this, "Normal", useTransitions);
                VisualStateManager.GoToState(primaryButton, "Unchecked", useTransitions);
                if (!secondaryButton.IsChecked.Value)
                {
                    VisualStateManager.GoToState(secondaryButton, "Unchecked", useTransitions);
                }
            }
        }
        #endregion

        #region KeyDown
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape closes the drop-down. The key is not marked handled, so base handling and
            // routing continue.
            if (e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
            }
            base.OnKeyDown(e);
        }
        #endregion
	
        #region ButtonClicked
        /// <summary>
        /// The Unchecked counterpart of secondaryButton_Checked: it copies the cleared state to the
        /// primary button and refreshes the visuals.
        /// </summary>
        private void secondaryButton_Unchecked(object sender, EventArgs e)
        {
            primaryButton.IsChecked = secondaryButton.IsChecked;
            ChangeVisualState(true);
        }
        private void primaryButton_Click(object sender, RoutedEventArgs e)
        {
            // Clicks while the control is disabled raise no event.
            if (IsEnabled)
            {
                OnPrimaryButtonClick();
            }
        }
        #endregion

        #region ApplyBorderThickness
        /// <summary>
        /// Applies the border thickness based on the properties of the current layout
        /// </summary>
        protected virtual void ApplyBorderThickness()
        {
            // HideShadows runs before the null check because it has its own guard for missing
            // buttons.
            HideShadows();
            if (primaryButton == null || secondaryButton == null) { return; }
            switch (SecondaryButtonPosition)
            {
                // For Right, the primary button draws a 1-unit right border as the divider and
                // takes the left corners, and the secondary button takes the right corners. With
                // the default radius 3, the primary button gets (3,0,0,3) and the secondary button
                // gets (0,3,3,0).
                case ButtonPosition.Right:
                    primaryButton.BorderThickness = new Thickness(0, 0, 1, 0);
                    primaryButton.CornerRadius = new CornerRadius(CornerRadius.TopLeft, 0, 0, CornerRadius.BottomLeft);
                    secondaryButton.CornerRadius = new CornerRadius(0, CornerRadius.TopRight, CornerRadius.BottomRight, 0);
                    break;
                // The mirror of Right: the divider moves to the primary button's left edge, and
                // the secondary button takes the left-side corners of CornerRadius.
                case ButtonPosition.Left:
                    primaryButton.BorderThickness = new Thickness(1, 0, 0, 0);
                    secondaryButton.CornerRadius = new CornerRadius(CornerRadius.TopLeft, 0, 0, CornerRadius.BottomLeft);
                    primaryButton.CornerRadius = new CornerRadius(0, CornerRadius.TopRight, CornerRadius.BottomRight, 0);
                    break;
                // Top and Bottom split the radius into upper and lower corners instead, with the
                // divider on the primary button's top or bottom edge.
                case ButtonPosition.Top:
                    primaryButton.BorderThickness = new Thickness(0, 1, 0, 0);
                    secondaryButton.CornerRadius = new CornerRadius(CornerRadius.TopLeft, CornerRadius.TopRight, 0, 0);
                    primaryButton.CornerRadius = new CornerRadius(0, 0, CornerRadius.BottomRight, CornerRadius.BottomLeft);
                    break;
                case ButtonPosition.Bottom:
                    primaryButton.BorderThickness = new Thickness(0, 0, 0, 1);
                    primaryButton.CornerRadius = new CornerRadius(CornerRadius.TopLeft, CornerRadius.TopRight, 0, 0);
                    secondaryButton.CornerRadius = new CornerRadius(0, 0, CornerRadius.BottomRight, CornerRadius.BottomLeft);
                    break;
            }
        }
        #endregion

        #region  ToggleButton_Click
        /// <summary>
        /// Opens the dropdown and raises the SecondaryButtonClick event
        /// </summary>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // A click within one second of the popup closing only unchecks the secondary button
            // and refreshes the visuals, so a click that arrives right after a close does not
            // reopen the popup. If the popup closed at 0.0s, a click at 0.4s is swallowed and a
            // click at 1.2s toggles normally.
            if ((DateTime.Now - closedTime).TotalSeconds < 1)
            {
                secondaryButton.IsChecked = false;
                ChangeVisualState(true);
                return;
            }
            // While the control is disabled, a click neither changes IsDropDownOpen nor raises
            // SecondaryButtonClick.
            if (IsEnabled)
            {
                // Runs before OnSecondaryButtonClick, so handlers see the updated IsDropDownOpen.
                ToggleOpenedState();
                OnSecondaryButtonClick();
            }
        }
        #endregion

        #region ToggleOpenedState
        private void ToggleOpenedState()
        {
			// IsDropDownOpen follows the secondary button's checked state, and a null state counts
			// as closed.
			IsDropDownOpen = secondaryButton.IsChecked ?? false;
        }
        #endregion
	#endregion

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // FocusChanged receives whether keyboard focus is within this control, as computed by
            // HasFocus.
            FocusChanged(HasFocus());
        }
        /// <summary>
        /// Walks up from the keyboard-focused element to see whether this control is one of its
        /// ancestors. Visual parents are used first, and when none exists the logical Parent is
        /// used, so the walk continues past an element whose visual chain ends there. It returns
        /// false if nothing has focus or if the chain ends before reaching this control.
        /// </summary>
        internal bool HasFocus()
        {
            DependencyObject focusedElement = Keyboard.FocusedElement as DependencyObject;
            while (focusedElement != null)
            {
                if (object.ReferenceEquals(focusedElement, this))
                {
                    return true;
                }
                DependencyObject tmpObj = VisualTreeHelper.GetParent(focusedElement);
                if (tmpObj == null)
                {
                    FrameworkElement feElem = focusedElement as FrameworkElement;
                    if (feElem != null)
                    {
                        tmpObj = feElem.Parent;
                    }
                }
                focusedElement = tmpObj;
            }
            return false;
        }

        #region IsDropDownOpen Dependency Property
        /// <summary>
        /// A static callback that unboxes the new bool and forwards it to the instance override;
        /// the direct cast requires d to be a SplitButton.
        /// </summary>
        private static void OnIsDropDownOpenChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            SplitButton button = (SplitButton)d;
            button.OnIsDropDownOpenChanged((bool)e.NewValue);
        }
        protected override void OnIsDropDownOpenChanged(bool isDropDownOpen)
        {
            // Called with this control on every open and close, before any other step.
            Licensing.LICheck(this);
            if (isDropDownOpen)
            {
                // Bounds are calculated before the opening hook runs, even when a handler then
                // cancels the opening.
                CalculatePopupBounds();
                CancelEventArgs cancelArgs = new CancelEventArgs();
                // A handler that sets Cancel stops the popup from opening, the button from being
                // checked and the opened notification from being raised.
                OnDropDownOpening(cancelArgs);
                if (!cancelArgs.Cancel)
                {
                    if (popup != null)
                    {
                        popup.IsOpen = true;
                    }
                    if (secondaryButton != null)
                    {
                        // Checking the secondary button here keeps it in step when IsDropDownOpen
                        // is set in code rather than by a click.
                        secondaryButton.IsChecked = true;
                    }
                    OnDropDownOpened(EventArgs.Empty);
                }
            }
            else
            {
                // Closing mirrors opening: a cancelled closing leaves the popup open and the
                // button checked.
                CancelEventArgs cancelArgs = new CancelEventArgs();
                OnDropDownClosing(cancelArgs);
                if (!cancelArgs.Cancel)
                {
                    if (secondaryButton != null)
                    {
                        // The button is unchecked before the popup is closed, and OnDropDownClosed
                        // is raised last.
                        secondaryButton.IsChecked = false;
                    }
                    if (popup != null)
                    {
                        popup.IsOpen = false;
                    }
                    OnDropDownClosed(EventArgs.Empty);
                }
            }
        }
        #endregion

        /// <summary>
        /// Called before the System.Windows.UIElement.LostFocus event
        /// occurs.
        /// </summary>
        /// <param name="e">
        /// The data for the System.Windows.RoutedEventArgs.
        /// </param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            // Adds nothing to the base handling.
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Called before the System.Windows.UIElement.MouseEnter event
        /// occurs.
        /// </summary>
        /// <param name="e">
        /// The data for the System.Windows.Input.MouseEventArgs.
        /// </param>
        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // Feeds IsMouseOver; the popup half is tracked separately by isMouseOverPopup.
            isMouseOverMain = true;
        }

        /// <summary>
        /// Called before the System.Windows.UIElement.MouseLeave event
        /// occurs.
        /// </summary>
        /// <param name="e">
        /// The data for the System.Windows.Input.MouseEventArgs.
        /// </param>
        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            isMouseOverMain = false;
        }
    }
    #endregion
}
