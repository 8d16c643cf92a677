/*
 * Implements a drop-down button: a content area with a 16-pixel toggle strip docked to the side
 * chosen by ButtonPosition, which opens a popup placed below the control. Nearly all behaviour
 * depends on OnApplyTemplate running first, because it finds the layout grid, toggle and
 * presenters; before that, position changes and visual-state updates do nothing. The popup opens
 * either from a toggle click or from a left-button release inside the 16-pixel strip. Both paths
 * end in IsDropDownOpen, whose change hook keeps the popup, the toggle's checked state and the
 * Opening/Opened/Closing/Closed events in step. The flags isPressed, isMouseDown and
 * isMouseOverMain are shared by the mouse and toggle handlers, and ChangeVisualState reads them to
 * pick one state for both the control and the toggle. Two timestamps stop a close from being
 * followed at once by a reopen.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents a DropDown button control.
    /// </summary>
    [TemplatePart(Name = "Layout", Type = typeof(Grid))]
    [TemplatePart(Name = "Button", Type = typeof(ToggleButton))]
    [TemplatePart(Name = "PopupBorder", Type = typeof(Border))]
    [TemplatePart(Name = "ContentPresenter", Type = typeof(ContentPresenter))]
    [TemplatePart(Name = "ContentPresenterBorder", Type = typeof(Border))]
    [ContentProperty("Content")]
    public class DropDownButton : PopupBase
    {
        /// <summary>
        /// Occurs when the button was clicked.
        /// </summary>
        [System.ComponentModel.Category("Action")]
        public event EventHandler ButtonClick;

        /// <summary>
        /// Raises the <see cref="ButtonClick" /> event.
        /// </summary>
        protected virtual void OnButtonClick()
        {
            Licensing.LICheck(this);
            // ToggleButton_Click calls this after ToggleOpenedState, so handlers already see
            // IsDropDownOpen matching the toggle's checked state.
            if (ButtonClick != null)
            {
                ButtonClick(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the button position was changed
        /// </summary>
        public event EventHandler ButtonPositionChanged;

        /// <summary>
        /// Raises the <see cref="ButtonPositionChanged" /> event.
        /// </summary>
        protected virtual void OnButtonPositionChanged()
        {
            // OnButtonPositionPropertyChanged raises this each time it lays out the strip,
            // including the call from OnApplyTemplate, so subscribers can get it even when the
            // value itself did not change.
            if (ButtonPositionChanged != null)
            {
                ButtonPositionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Identifies the CornerRadius dependency property.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(DropDownButton), new PropertyMetadata(new CornerRadius(3), OnCornerRadiusPropertyChanged));

        private static void OnCornerRadiusPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropDownButton button = d as DropDownButton;
        }

        /// <summary>
        /// Gets the corner radius for the toggle button.
        /// </summary>
        /// <value>
        /// The corner radius.
        /// </value>
        public CornerRadius CornerRadius
        {
            get { return ((CornerRadius)GetValue(CornerRadiusProperty)); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        /// <summary>
        /// Identifies the ArrowBrush property.
        /// </summary>
        public static readonly DependencyProperty ArrowBrushProperty =
            DependencyProperty.Register("ArrowBrush", typeof(Brush), typeof(DropDownButton), new PropertyMetadata((Brush)null, ArrowBrushPropertyChanged));

        private static void ArrowBrushPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Identifies the ButtonPosition dependency property.
        /// </summary>
        public static readonly DependencyProperty ButtonPositionProperty =
            DependencyProperty.Register("ButtonPosition", typeof(ButtonPosition), typeof(DropDownButton), new PropertyMetadata(ButtonPosition.Right, OnButtonPositionPropertyChanged));

        private static void OnButtonPositionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

            DropDownButton button = d as DropDownButton;
            // Before OnApplyTemplate runs, layout is null and the change is ignored here.
            // OnApplyTemplate reapplies the current position once the template loads.
            if (button != null && button.layout != null)
            {
                // Each side gives the strip a fixed thickness of 16 pixels across its docking edge
                // and NaN (Auto) along it, so it spans the control; for example Right sets Width
                // 16, Height Auto and docks right. These are the same 16 pixels that
                // OnMouseLeftButtonUp hit-tests. The Dock attached value only takes effect if
                // layout sits in a DockPanel. A value outside the four cases leaves layout
                // unchanged but still raises ButtonPositionChanged.
                switch (button.ButtonPosition)
                {
                    case ButtonPosition.Top:
                        button.layout.Height = 16;
                        button.layout.Width = Double.NaN;
                        button.layout.SetValue(DockPanel.DockProperty, Dock.Top);
                        break;
                    case ButtonPosition.Left:
                        button.layout.Width = 16;
                        button.layout.Height = Double.NaN;
                        button.layout.SetValue(DockPanel.DockProperty, Dock.Left);
                        break;
                    case ButtonPosition.Right:
                        button.layout.Width = 16;
                        button.layout.Height = double.NaN;
                        button.layout.SetValue(DockPanel.DockProperty, Dock.Right);
                        break;
                    case ButtonPosition.Bottom:
                        button.layout.Height = 16;
                        button.layout.Width = double.NaN;
                        button.layout.SetValue(DockPanel.DockProperty, Dock.Bottom);
                        break;
                }
                button.OnButtonPositionChanged();
            }
        }

        /// <summary>
        /// Gets or sets the button position.
        /// </summary>
        /// <value>
        /// The ButtonPosition.
        /// </value>
        public ButtonPosition ButtonPosition
        {
            get { return ((ButtonPosition)GetValue(ButtonPositionProperty)); }
            set { SetValue(ButtonPositionProperty, value); }
        }

        /// <summary>
        /// Gets or sets the arrow fill.
        /// </summary>
        /// <value>
        /// The arrow fill.
        /// </value>
        public Brush ArrowBrush
        {
            get { return ((Brush)GetValue(ArrowBrushProperty)); }
            set { SetValue(ArrowBrushProperty, value); }
        }

        /// <summary>
        /// Declared without override, so it shadows UIElement.IsMouseOver only when reached through
        /// a DropDownButton reference. It combines the control's own hover tracking with the popup
        /// hover flag rather than WPF's hit testing.
        /// </summary>
        internal bool IsMouseOver
        {
            get
            {
                return this.isMouseOverMain || this.isMouseOverPopup;
            }
        }

        private ContentPresenter contentPresenter;
        private FrameworkElement contentPresenterBorder;
        /// <summary>
        /// These names must match the TemplatePart attributes and the element names in the control
        /// template, or GetTemplateChild returns null and that part is skipped.
        /// </summary>
        private const string ContentPresenterBorderName = "ContentPresenterBorder";
        private const string ContentPresenterName = "ContentPresenter";
        private const string ButtonName = "Button";
        private const string LayoutName = "Layout";
        /// <summary>
        /// Holds the element the template's presenter already showed when OnApplyTemplate ran; it
        /// stays null if that content was not a FrameworkElement.
        /// </summary>
        private FrameworkElement emptyContent;

        /// <summary>
        /// Identifies the ToggleButtonContentTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty ToggleButtonContentTemplateProperty =
            DependencyProperty.Register("ToggleButtonContentTemplate", typeof(DataTemplate), typeof(DropDownButton), new PropertyMetadata((DataTemplate)null, OnToggleButtonContentTemplatePropertyChanged));

        private static void OnToggleButtonContentTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropDownButton button = d as DropDownButton;
        }

        /// <summary>
        /// Gets or sets the toggle button content template.
        /// </summary>
        /// <value>
        /// The toggle button content template.
        /// </value>
        public virtual DataTemplate ToggleButtonContentTemplate
        {
            get { return ((DataTemplate)GetValue(ToggleButtonContentTemplateProperty)); }
            set { SetValue(ToggleButtonContentTemplateProperty, value); }
        }

        /// <summary>
        /// Identifies the ToggleButtonContent dependency property.
        /// </summary>
        public static readonly DependencyProperty ToggleButtonContentProperty =
            DependencyProperty.Register("ToggleButtonContent", typeof(object), typeof(DropDownButton), new PropertyMetadata((object)null, OnToggleButtonContentPropertyChanged));

        private static void OnToggleButtonContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropDownButton button = d as DropDownButton;
        }

        /// <summary>
        /// Gets or sets the toggle button content.
        /// </summary>
        /// <value>
        /// The toggle button content.
        /// </value>
        public virtual object ToggleButtonContent
        {
            get { return ((object)GetValue(ToggleButtonContentProperty)); }
            set { SetValue(ToggleButtonContentProperty, value); }
        }

        /// <summary>
        /// Identifies the ContentTemplate dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentTemplateProperty =
            DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(DropDownButton), new PropertyMetadata((DataTemplate)null, OnContentTemplatePropertyChanged));

        private static void OnContentTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropDownButton button = d as DropDownButton;
        }

        /// <summary>
        /// Gets or sets the button content template.
        /// </summary>
        /// <value>
        /// The button content template.
        /// </value>
        public virtual DataTemplate ContentTemplate
        {
            get { return ((DataTemplate)GetValue(ContentTemplateProperty)); }
            set { SetValue(ContentTemplateProperty, value); }
        }

        /// <summary>
        /// Identifies the Content dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(DropDownButton), new PropertyMetadata((object)null, OnContentPropertyChanged));

        private static void OnContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DropDownButton button = d as DropDownButton;
        }

        /// <summary>
        /// Gets or sets the button content.
        /// </summary>
        /// <value>
        /// The button content.
        /// </value>
        public virtual object Content
        {
            get { return ((object)GetValue(ContentProperty)); }
            set { SetValue(ContentProperty, value); }
        }

        /// <summary>
        /// Creates a new instance of the DropDownButton class.
        /// </summary>
        public DropDownButton()
        {
            // Selects the theme style keyed by this type, which supplies the named parts looked up
            // in OnApplyTemplate.
            this.DefaultStyleKey = typeof(DropDownButton);
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(DropDownButton_IsEnabledChanged);
        }

        void DropDownButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Passes false, so entering or leaving the Disabled state snaps at once without
            // transition animation.
            ChangeVisualState(false);
        }

        /// <summary>
        /// Walks up from the element that has keyboard focus and returns true if this control is on
        /// the way. When an element has no visual parent, the walk falls back to its logical
        /// Parent, so an element in a separate visual tree, such as popup content, can still be
        /// traced back here. It returns false when nothing has focus.
        /// </summary>
        internal bool HasFocus()
        {
            DependencyObject o = System.Windows.Input.Keyboard.FocusedElement as DependencyObject;
            while (o != null)
            {
                if (object.ReferenceEquals(o, this))
                    return true;
                DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(o);
                if (parent == null)
                {
                    FrameworkElement element = o as FrameworkElement;
                    if (element != null)
                        parent = element.Parent;
                }
                o = parent;
            }
            return false;
        }

        /// <summary>
        /// Set only by popup_Closed; ToggleButton_Click ignores clicks that arrive within one
        /// second of it.
        /// </summary>
        DateTime closedTime;

        private void popup_Closed(object sender, EventArgs e)
        {
            // Recorded so that a toggle click arriving shortly after the popup closed, such as the
            // click that dismissed it, does not reopen it at once.
            this.closedTime = DateTime.Now;
            // Brings IsDropDownOpen back in line when the popup closes by itself; its close path
            // then unchecks the toggle.
            IsDropDownOpen = false;
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            this.popupBorder = this.GetTemplateChild(PopupBorderName) as Border;
            this.GetTemplateChild("PopupBorderChild");
            // layout must be fetched before the next call, because the position callback does
            // nothing while layout is null.
            this.layout = GetTemplateChild(LayoutName) as Grid;
            // Old and new values are both the current position, and the callback reads
            // button.ButtonPosition directly, so this re-lays out the strip for the current value
            // and raises ButtonPositionChanged.
            OnButtonPositionPropertyChanged(this, new DependencyPropertyChangedEventArgs(ButtonPositionProperty, this.ButtonPosition, this.ButtonPosition));
            IsDropDownOpen = false;
            this.toggleButton = this.GetTemplateChild(ButtonName) as ToggleButton;
            this.contentPresenterBorder = this.GetTemplateChild(ContentPresenterBorderName) as FrameworkElement;
            this.contentPresenter = this.GetTemplateChild(ContentPresenterName) as ContentPresenter;
            if (popup != null)
            {
                // Anchors the popup to this control and opens it directly below; its Closed event
                // feeds popup_Closed.
                popup.PlacementTarget = this;
                popup.Placement = PlacementMode.Bottom;
                popup.Closed += new EventHandler(popup_Closed);
            }


            if (this.contentPresenter != null)
            {
                this.emptyContent = this.contentPresenter.Content as FrameworkElement;
            }
            if (toggleButton != null)
            {
                // The toggle's backgrounds are made transparent in every state, overriding
                // template values. It is also taken out of the tab order, so keyboard focus goes
                // to this control, which ToggleOpenedState focuses explicitly.
                toggleButton.BackgroundPressed = new SolidColorBrush(Colors.Transparent);
                toggleButton.BackgroundHighlight = new SolidColorBrush(Colors.Transparent);
                toggleButton.Background = new SolidColorBrush(Colors.Transparent);
                toggleButton.IsTabStop = false;
                toggleButton.Click += new RoutedEventHandler(ToggleButton_Click);
                toggleButton.Unchecked += new EventHandler(toggleButton_Unchecked);
                toggleButton.Checked += new EventHandler(toggleButton_Checked);
                toggleButton.ButtonStateChanged += new EventHandler(toggleButton_ButtonStateChanged);
                toggleButton.MouseEnter += new MouseEventHandler(toggleButton_MouseEnter);
                toggleButton.MouseLeave += new MouseEventHandler(toggleButton_MouseLeave);
            }
        }

        /// <summary>
        /// ChangeVisualState reads toggleButton.IsMouseOver, so hover changes on the toggle alone
        /// must refresh the state too.
        /// </summary>
        void toggleButton_MouseLeave(object sender, MouseEventArgs e)
        {
            this.ChangeVisualState(true);
        }

        void toggleButton_MouseEnter(object sender, MouseEventArgs e)
        {
            this.ChangeVisualState(true);
        }

        void toggleButton_ButtonStateChanged(object sender, EventArgs e)
        {
            
            // A press that starts on the toggle captures the mouse on the toggle and is remembered
            // in isTogglePressed. On release, isPressed is cleared only if the press began on the
            // toggle, so a press started on the main area is left for OnMouseLeftButtonUp to
            // clear.
            if (toggleButton.IsPressed)
            {
                isTogglePressed = true;
                toggleButton.CaptureMouse();
                this.isMouseDown = true;
            }
            else
            {
                toggleButton.ReleaseMouseCapture();
                this.isMouseDown = false;
                if (isTogglePressed)
                {
                    this.isPressed = false;
                    isTogglePressed = false;
                }
           }
            this.ChangeVisualState(true);
        }

        void toggleButton_Checked(object sender, EventArgs e)
        {
            // A checked toggle means the drop-down is open, so isPressed keeps the Pressed look
            // until it is unchecked.
            this.isPressed = true;
            this.ChangeVisualState(true);
        }

        void toggleButton_Unchecked(object sender, EventArgs e)
        {
            this.isPressed = false;
            this.ChangeVisualState(true);
        }

        /// <summary>
        /// Occurs before key input events, when a key is pressed while the control has focus.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Escape closes the drop-down, but base handling still runs for the same key.
            if (e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
            }
            base.OnKeyDown(e);
        }

        bool isPressed;
        bool isTogglePressed;
        bool isMouseDown;
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // Ignores a click that comes within one second of popup_Closed and undoes the check
            // the click just applied. Example: the popup closes at t and a click lands at t+0.4 s;
            // TotalSeconds is 0.4, which is below 1, so the toggle is unchecked and no ButtonClick
            // is raised.
            if ((DateTime.Now - closedTime).TotalSeconds < 1)
            {
                toggleButton.IsChecked = false;
                return;
            }
            if (this.IsEnabled)
            {
                ToggleOpenedState();
                OnButtonClick();
            }
        }

        private void ToggleOpenedState()
        {
            // Focus is taken first so FocusChanged and HasFocus see this control while the popup
            // opens.
            this.Focus();
            bool? isChecked = toggleButton.IsChecked;
            // IsDropDownOpen follows the toggle's checked state; a null (indeterminate) IsChecked
            // counts as closed.
            IsDropDownOpen = isChecked.HasValue ? isChecked.GetValueOrDefault(false) : false;
        }


        /// <summary>
        /// When overridden in a derived class, is invoked whenever the control receives focus. 
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // HasFocus also counts focus inside popup content, so FocusChanged gets true whenever
            // focus lies anywhere within this control.
            FocusChanged(HasFocus());
        }

        Grid layout;
        private ToggleButton toggleButton;

        /// <summary>
        /// Receives the new open state. Opening computes the popup bounds before DropDownOpening,
        /// then opens the popup before checking the toggle. Closing unchecks the toggle before
        /// closing the popup. If a Closing or Opening handler sets Cancel, the popup and toggle are
        /// left as they were and no Opened or Closed event is raised. Setting IsChecked here raises
        /// the toggle's Checked or Unchecked handlers, which update isPressed.
        /// </summary>
        protected override void OnIsDropDownOpenChanged(bool isDropDownOpen)
        {
            if (isDropDownOpen)
            {
                CalculatePopupBounds();
                System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                this.OnDropDownOpening(args);
                if (!args.Cancel)
                {
                    if (this.popup != null)
                    {
                        this.popup.IsOpen = true;
                    }
                    if (this.toggleButton != null)
                    {
                        this.toggleButton.IsChecked = true;
                    }
                    this.OnDropDownOpened(EventArgs.Empty);
                }
            }
            else
            {
                // Stamped at the start of every close request, even one a handler cancels;
                // OnMouseLeftButtonUp reads it for its 200 ms guard.
                this.closedDateTime = DateTime.Now;
                System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs();
                this.OnDropDownClosing(args);
                if (!args.Cancel)
                {
                    if (this.toggleButton != null)
                    {
                        this.toggleButton.IsChecked = false;
                    }
                    if (this.popup != null)
                    {
                        // When the popup raises Closed for this, popup_Closed also stamps
                        // closedTime, so the one-second click guard applies after closes started
                        // from code or Escape too.
                        this.popup.IsOpen = false;
                    }
                    this.OnDropDownClosed(EventArgs.Empty);
                }
            }
            // Runs whether or not the request was cancelled, so the look always matches the
            // current flags.
            this.ChangeVisualState(true);
        }

        DateTime closedDateTime;

        /// <summary>
        /// Provides handling for the <see cref="E:System.Windows.FrameworkElement.MouseEnter"/> event.
        /// </summary>
        /// <param name="e">The event data for the event.</param>
        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            // While the toggle is held down, entering the main area changes no flags, so the
            // toggle's own press handling stays in charge.
            if (toggleButton.IsPressed)
            {
                return;
            }
            this.isMouseOverMain = true;
            // A button still held from an earlier press on the main area restores the Pressed look
            // when the pointer comes back.
            if (this.isMouseDown)
            {
                this.isPressed = true;
            }
            this.ChangeVisualState(true);
        }


        /// <summary>
        /// Provides handling for the <see cref="E:System.Windows.UIElement.MouseMove"/> event.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // While the mouse is captured, moves keep arriving outside the control, so hover and
            // pressed are recomputed from the position. Bounds are inclusive: with ActualWidth
            // 100, X = 100 counts as inside and X = 100.5 as outside.
            Point p = e.GetPosition(this);
            this.isMouseOverMain = false;
            if (p.X < 0 || p.X > this.ActualWidth ||
                p.Y < 0 || p.Y > this.ActualHeight)
            {
                this.isPressed = false;
            }
            if (p.X >= 0 && p.X <= this.ActualWidth &&
                p.Y >= 0 && p.Y <= this.ActualHeight)
            {
                this.isMouseOverMain = true;
                if (this.isMouseDown)
                {
                    this.isPressed = true;
                }
            }
            this.ChangeVisualState(true);
        }

        /// <summary>
        /// Provides handling for the <see cref="E:System.Windows.FrameworkElement.MouseLeave"/> event.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.isMouseOverMain = false;
            // isPressed is cleared on leave only while the button is held, because a press that is
            // not held has already ended.
            if (this.isMouseDown)
            {
                this.isPressed = false;
            }
            this.ChangeVisualState(true);
        }

        /// <summary>
        /// Handles a mouse button released event by opening the component popup.
        /// </summary>
        /// <param name="e">The event data for the mouse button event.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            // Ends the capture taken in OnMouseLeftButtonDown.
            this.ReleaseMouseCapture();
            this.isMouseDown = false;
            // Only runs when nothing has marked the release handled, such as the toggle after
            // handling its own click.
            if (!e.Handled)
            {
                // A release within 200 ms of a close request does not reopen. Example: the close
                // is stamped at t and the mouse comes up at t+150 ms; 150 is below 200, so only
                // the pressed look is cleared and the method returns early.
                TimeSpan timeSpan = DateTime.Now - closedDateTime;
                if (timeSpan.TotalMilliseconds < 200)
                {
                    this.isPressed = false;
                    ChangeVisualState(true);
                    return;
                }
                // Only a release inside the 16-pixel strip on the ButtonPosition side opens the
                // popup, with inclusive bounds. Example: Right with ActualWidth 120 and
                // ActualHeight 24 accepts X from 104 to 120 and Y from 0 to 24. A release
                // elsewhere only focuses the control and marks the event handled.
                Point p = e.GetPosition(this);
                e.Handled = true;
                this.Focus();
                bool showPopup = false;
                switch (this.ButtonPosition)
                {
                    case ButtonPosition.Right:
                        if (p.X >= this.ActualWidth - 16 &&
                            p.X <= this.ActualWidth &&
                            p.Y >= 0 &&
                            p.Y <= this.ActualHeight)
                        {
                            showPopup = true;
                        }
                        break;
                    case ButtonPosition.Left:
                        if (p.X >= 0 &&
                            p.X <= 16 &&
                            p.Y >= 0 &&
                            p.Y <= this.ActualHeight)
                        {
                            showPopup = true;
                        }
                        break;
                    case ButtonPosition.Top:
                        if (p.X >= 0 &&
                            p.X <= this.ActualWidth &&
                            p.Y >= 0 &&
                            p.Y <= 16)
                        {
                            showPopup = true;
                        }
                        break;
                    case ButtonPosition.Bottom:
                        if (p.X >= 0 &&
                            p.X <= this.ActualWidth &&
                            p.Y >= this.ActualHeight - 16 &&
                            p.Y <= this.ActualHeight)
                        {
                            showPopup = true;
                        }
                        break;
                }
                if (showPopup)
                {
                    // This path only opens the drop-down; it never closes it.
                    IsDropDownOpen = true; 
                }
            }
            // Reached on every path except the 200 ms early return, which clears isPressed itself.
            this.isPressed = false; 
            this.ChangeVisualState(true);
        }

        /// <summary>
        /// Provides handling for the <see cref="E:System.Windows.UIElement.MouseLeftButtonDown"/> event.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // A press anywhere on the control captures the mouse so that move, leave and release
            // still arrive after the pointer leaves; isMouseDown lets re-entry restore the Pressed
            // look.
            this.isPressed = true;
            this.isMouseDown = true;
            this.CaptureMouse();            
            this.ChangeVisualState(true);
        }

        /// <summary>
        /// Applies the correct visual state for the control's IsMouseOver, IsDropDownOpen and IsEnabled properties.
        /// </summary>
        /// <param name="useTransitions">True to use transitions when updating the visual state, false to
        /// snap directly to the new visual state.</param>
        private void ChangeVisualState(bool useTransitions)
        {
            // Returns early until OnApplyTemplate has found the toggle. States are chosen in
            // priority order: Disabled, then Pressed (toggle pressed, own press or open
            // drop-down), then MouseOver, then a checked toggle, then Normal. Every state except
            // Disabled is applied to both this control and the toggle. GoToState changes nothing
            // for a state name the template does not define.
            if (toggleButton == null)
            {
                return;
            }
            if (!this.IsEnabled)
            {
                VisualStateManager.GoToState(this, "Disabled", useTransitions);
                return;
            }
            if (toggleButton.IsPressed || this.isPressed || IsDropDownOpen)
            {
                VisualStateManager.GoToState(this, "Pressed", useTransitions);
                VisualStateManager.GoToState(toggleButton, "Pressed", useTransitions);
                return;
            }

            if (isMouseOverMain || toggleButton.IsMouseOver )
            {
                VisualStateManager.GoToState(this, "MouseOver", useTransitions);
                VisualStateManager.GoToState(toggleButton, "MouseOver", useTransitions);
                return;
            }

            if (toggleButton.IsPressed || toggleButton.IsChecked.Value)
            {                
                VisualStateManager.GoToState(this, "Pressed", useTransitions);
                VisualStateManager.GoToState(toggleButton, "Pressed", useTransitions);
                return;
            }

            VisualStateManager.GoToState(this, "Normal", useTransitions);
            VisualStateManager.GoToState(toggleButton, "Normal", useTransitions);
        }


    }
}
