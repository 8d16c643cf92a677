using System;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RalleLio.Utilities;
using System.Windows.Markup;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents a popup control, which allows wrapping controls in a popup container.
    /// </summary>
    public class PopupBase : Control, IEditorBase
    {
        #region Template parts
        /// <summary>
        /// Defines the name of the popup element.
        /// </summary>
        protected const string PopupBorderName = "PopupBorder";
        /// <summary>
        /// Defines the name of the popup canvas element.
        /// </summary>
        protected const string PopupName = "Popup";
        #endregion
        /// <summary>
        /// Gets or sets the outside popup.
        /// </summary>
        /// <value>The outside popup.</value>
        protected System.Windows.Controls.Canvas OutsidePopup;
        /// <summary>
        /// Defines the popup used for showing/hiding drop-down content.
        /// </summary>
        protected System.Windows.Controls.Primitives.Popup popup;
        /// <summary>
        /// Gets the drop-down content.
        /// </summary>
        protected FrameworkElement popupChild;
        /// <summary>
        /// Defines the canvas which holds the drop-down content.
        /// </summary>
        protected System.Windows.Controls.Canvas PopupChildCanvas;
        /// <summary>
        /// Indicates whether the mouse is ouver the parent element.
        /// </summary>
        protected Boolean isMouseOverMain = false;
        /// <summary>
        /// Indicates whethher mouse is over the drop-down content.
        /// </summary>
        protected bool isMouseOverPopup = false;
        /// <summary>
        /// Defines popup border
        /// </summary>
        protected Border popupBorder;
        /// <summary>
        /// Holds the minimmu size for the drop-down. The minimum width and height are 70.
        /// When attempting to set the drop-down width or height to lower values, the minimum is used.
        /// </summary>
        private Size dropDownMinSize = new Size(70, 70);
        /// <summary>
        /// Gets or sets the minimum size of the drop-down.
        /// </summary>
        /// <value>The minimum size of the drop-down.</value>
        [Browsable(false)]
        public System.Windows.Size DropDownMinSize
        {
            get { return dropDownMinSize; }
            set { dropDownMinSize = value; }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="PopupBase"/> class.
        /// </summary>
        public PopupBase()
            : base()
        {
        }

        #region Public Properties
        /// <summary>
        /// Gets or sets the width of the DropDown.
        /// </summary>
        /// <value>The width of the drop down.</value>
        public static readonly DependencyProperty DropDownWidthProperty =
            DependencyProperty.Register("DropDownWidth", typeof(double), typeof(PopupBase),
            new PropertyMetadata(double.PositiveInfinity, OnDropDownWidthChanged));

        /// <summary>
        /// Gets or sets the height of the drop-down.
        /// </summary>
        /// <value>The height of the drop down.</value>
        public static readonly DependencyProperty DropDownHeightProperty =
            DependencyProperty.Register("DropDownHeight", typeof(double), typeof(PopupBase),
            new PropertyMetadata(double.PositiveInfinity, OnDropDownHeightChanged));

        /// <summary>
        /// Gets or sets a value indicating whether the drop-down is visible.
        /// </summary>
        /// <value><c>true</c> if this instance is drop down open; otherwise, <c>false</c>.</value>
        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(PopupBase),
            new PropertyMetadata(OnIsDropDownOpenChanged));

        /// <summary>
        /// Gets or sets a value indicating whether the drop-down is open.
        /// </summary>
        /// <value><c>true</c> if the drop-down is open; otherwise, <c>false</c>.</value>
        public Boolean IsDropDownOpen
        {
            get { return (Boolean)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call ApplyTemplate. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The template parts are not looked up while a designer hosts the control, so popup
            // and popupChild stay null and every later step that needs them is skipped.
            base.OnApplyTemplate();
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            popup = GetTemplateChild(PopupName) as System.Windows.Controls.Primitives.Popup;
            if (popup != null)
            {
                popupChild = popup.Child as FrameworkElement;
                // StaysOpen is false so the popup closes itself when the mouse is pressed outside
                // it; each control's own Closed handler then sets IsDropDownOpen to false.
                popup.StaysOpen = false;
                popup.AllowsTransparency = true;
                popup.MouseDown += new MouseButtonEventHandler(popup_MouseDown);
            }
            // One handler is shared by the control and the drop-down content, so Escape and
            // EditorKeyPressed work the same wherever the key is pressed. Because the popup has
            // its own visual root, keys pressed inside it would not reach this control otherwise.
            KeyEventHandler keyEvent = (sender, e) => { if (!object.ReferenceEquals(sender, this)) OnKeyDown(e); };
            KeyDown += keyEvent;
            // The control's own size change also recalculates the drop-down bounds, because an
            // unset DropDownWidth follows this control's ActualWidth.
            SizeChanged += new SizeChangedEventHandler(PopupChild_SizeChanged);
            if (popupChild != null)
            {
                popupChild.KeyDown += keyEvent;
                popupChild.GotFocus += new RoutedEventHandler(PopupChild_GotFocus);
                popupChild.LostFocus += new RoutedEventHandler(PopupChild_LostFocus);
                popupChild.MouseEnter += new MouseEventHandler(PopupChild_MouseEnter);
                popupChild.MouseLeave += new MouseEventHandler(PopupChild_MouseLeave);
                popupChild.SizeChanged += new SizeChangedEventHandler(PopupChild_SizeChanged);
                // PopupChildCanvas is only created when there is drop-down content to hold, and is
                // reset to null when there is none.
                this.PopupChildCanvas = new System.Windows.Controls.Canvas();
            }
            else
            {
                this.PopupChildCanvas = null;
            }
            // Handle currentWindow events.
            System.Windows.Window currentWindow = System.Windows.Window.GetWindow(this);
            if (currentWindow != null)
            {
                currentWindow.Deactivated += new EventHandler(currentWindow_Deactivated);
            }
        }

        void currentWindow_Deactivated(object sender, EventArgs e)
        {
            // Switching to another window always closes the drop-down, because a popup left open
            // would float over the other application.
            IsDropDownOpen = false;
        }
        void popup_MouseDown(object sender, MouseButtonEventArgs e)
        {

        }
       
        void OutsidePopup_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The point is kept relative to this control in outsidePosition; a failure to
                // compute it is ignored so that the drop-down still closes.
                outsidePosition = e.GetPosition(this);
            }
            catch (Exception)
            {
            }
            IsDropDownOpen = false;
        }
        /// <summary>
        /// Determines the focus.
        /// </summary>
        protected virtual void FocusChanged(bool hasFocus)
        {
            // The drop-down is closed only when focus has left this control and the focused
            // element is neither this control nor inside the drop-down content; a gain of focus
            // never closes it.
            System.Windows.Window currentWindow = System.Windows.Window.GetWindow(this);
            bool already = false;
            if (currentWindow != null)
            {
                DependencyObject focus = FocusManager.GetFocusedElement(currentWindow) as DependencyObject;
                if (focus != null)
                {
                    // The walk starts at the focused element itself. Each step moves one level up
                    // the visual tree and stops at the top or at the first non-UIElement.
                    UIElement parent = focus as UIElement;
                    while (parent != null)
                    {
                        if (parent != null)
                        {
                            if (parent.Equals(this))
                            {
                                already = true;
                                break;
                            }
                            if (popup != null && popup.Child != null)
                            {
                                // The popup content sits in a separate visual tree, so reaching it
                                // counts as focus staying within the control.
                                if (parent.GetHashCode() == popup.Child.GetHashCode())
                                {
                                    already = true;
                                    break;
                                }
                            }
                        }
                        parent = VisualTreeHelper.GetParent(parent) as UIElement;
                    }
                }
            }
            if (!hasFocus)
            {
                if (!already)
                    IsDropDownOpen = false;
            }
        }

        void PopupChild_GotFocus(object sender, RoutedEventArgs e)
        {
            FocusChanged(HasFocus());
        }

        void PopupChild_LostFocus(object sender, RoutedEventArgs e)
        {
            FocusChanged(HasFocus());
        }

        void PopupChild_MouseEnter(object sender, MouseEventArgs e)
        {
            isMouseOverPopup = true;
        }

        void PopupChild_MouseLeave(object sender, MouseEventArgs e)
        {
            isMouseOverPopup = false;
        }

        /// <summary>
        /// Determines whether drop-down has focus.
        /// </summary>
        /// <returns></returns>
        internal bool HasFocus()
        {
            // The focus scope of this control is searched, and the walk climbs the visual tree.
            // Where a visual parent is missing, as at a popup root, it falls back to the logical
            // Parent so content inside the popup is still found to belong to this control.
            DependencyObject focus = FocusManager.GetFocusedElement(FocusManager.GetFocusScope(this)) as DependencyObject;
            while (focus != null)
            {
                if (object.ReferenceEquals(focus, this))
                    return true;

                DependencyObject parent = VisualTreeHelper.GetParent(focus);
                if (parent == null)
                {
                    FrameworkElement element = focus as FrameworkElement;
                    if (element != null)
                    {
                        parent = element.Parent;
                    };
                }
                focus = parent;
            }
            return false;
        }

        /// <summary>
        /// Calculates the bounds of the popup.
        /// </summary>
        protected virtual void CalculatePopupBounds()
        {
            ///Calculate the maxument size of the drop-down
            if (popupChild != null)
            {
                // The Max limits are applied before Width and Height so that a fixed size larger
                // than the limit is still capped.
                popupChild.MaxWidth = MaxDropDownWidth;
                popupChild.MaxHeight = MaxDropDownHeight;
            }
            ///Calculate the width of the drop-down.
            if (!double.IsInfinity(DropDownWidth) && popupChild != null)
            {
                popupChild.Width = DropDownWidth;
            }
            else
            {
                if (double.IsNaN(DropDownWidth) && popupChild != null)
                {
                    popupChild.Width = double.NaN;
                }
                else
                {
                    if (popupChild != null)
                    {
                        // With no fixed width the drop-down is at least as wide as this control.
                        // For example, with a content width of 80 and a control width of 120 it
                        // becomes 120. Once set, the width never shrinks below its previous
                        // ActualWidth.
                        popupChild.Width = Math.Max(popupChild.ActualWidth, this.ActualWidth);
                    }
                }
            }
            ///Calculate the height of the drop-down.
            if (!double.IsInfinity(DropDownHeight) && popupChild != null)
            {
                popupChild.Height = DropDownHeight;
            }
            else
            {
                if (popupChild != null)
                {
                    // Any non-fixed height, infinite or NaN, lets the content size itself.
                    popupChild.Height = double.NaN;
                }
            }
        }

        /// <summary>
        /// SizeChanged event handler of drop-down content.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.SizeChangedEventArgs"/> instance containing the event data.</param>
        void PopupChild_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            CalculatePopupBounds();
        }
        /// <summary>
        /// Opens drop down
        /// </summary>
        public void Open()
        {
            IsDropDownOpen = true;
        }
        /// <summary>
        /// Closes drop down
        /// </summary>
        public void Close()
        {
            // The popup is also closed directly, because a DropDownClosing handler can cancel the
            // property change and leave the popup showing.
            IsDropDownOpen = false;
            if (popup != null)
            {
                if (popup.IsOpen)
                    popup.IsOpen = false;
            }
        }
        #endregion
        #region Public Events

        /// <summary>
        /// A container for an editor key pressed
        /// </summary>
        EventHandler<KeyEventArgs> editorKeyPressedHandler;
        /// <summary>
        /// Occurs when combo-editor editor key is pressed.
        /// </summary>
        public event EventHandler<KeyEventArgs> EditorKeyPressed
        {
            add
            {
                // Each add and remove swaps in a new combined delegate with CompareExchange and
                // retries until no other thread has replaced the field meanwhile, so concurrent
                // subscriptions are not lost.
                EventHandler<KeyEventArgs> handler = editorKeyPressedHandler;
                EventHandler<KeyEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    EventHandler<KeyEventArgs> handler3 = (EventHandler<KeyEventArgs>)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<KeyEventArgs>>(ref editorKeyPressedHandler, handler3, handler2);
                }
                while ((object)handler != (object)handler2);
            }
            remove
            {
                EventHandler<KeyEventArgs> handler = editorKeyPressedHandler;
                EventHandler<KeyEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    EventHandler<KeyEventArgs> handler3 = (EventHandler<KeyEventArgs>)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<KeyEventArgs>>(ref editorKeyPressedHandler, handler3, handler2);
                }
                while ((object)handler != (object)handler2);
            }
        }
        /// <summary>
        /// Raises the editor key pressed.
        /// </summary>
        /// <param name="args">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        protected virtual void OnEditorKeyPressed(KeyEventArgs args)
        {
            // The handler is invoked through the field, so one that unsubscribes on another thread
            // between the check and the call can leave a null field.
            if (editorKeyPressedHandler != null)
                editorKeyPressedHandler(this, args);
        }
        /// <summary>
        /// A container for drop down opening
        /// </summary>
        EventHandler<CancelEventArgs> dropDownOpeningHandler;
        /// <summary>
        /// Occurs when the drop-down is about to show it's content
        /// </summary>
        public event EventHandler<CancelEventArgs> DropDownOpening
        {
            add
            {
                EventHandler<CancelEventArgs> handler = dropDownOpeningHandler;
                EventHandler<CancelEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    EventHandler<CancelEventArgs> handler3 = (EventHandler<CancelEventArgs>)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<CancelEventArgs>>(ref dropDownOpeningHandler, handler3, handler2);
                }
                while ((object)handler != (object)handler2);
            }
            remove
            {
                EventHandler<CancelEventArgs> handler = dropDownOpeningHandler;
                EventHandler<CancelEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    EventHandler<CancelEventArgs> handler3 = (EventHandler<CancelEventArgs>)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<CancelEventArgs>>(ref dropDownOpeningHandler, handler3, handler2);
                }
                while ((object)handler != (object)handler2);
            }
        }
        /// <summary>
        /// A container for drop doen closing.
        /// </summary>
        EventHandler<CancelEventArgs> dropDownClosingHandler;
        /// <summary>
        /// Occurs when the drop down is about to close.
        /// </summary>
        public event EventHandler<CancelEventArgs> DropDownClosing
        {
            add
            {
                EventHandler<CancelEventArgs> handler = dropDownClosingHandler;
                EventHandler<CancelEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    EventHandler<CancelEventArgs> handler3 = (EventHandler<CancelEventArgs>)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<CancelEventArgs>>(ref dropDownClosingHandler, handler3, handler2);
                }
                while ((object)handler != (object)handler2);
            }
            remove
            {
                EventHandler<CancelEventArgs> handler = dropDownClosingHandler;
                EventHandler<CancelEventArgs> handler2;
                do
                {
                    handler2 = handler;
                    EventHandler<CancelEventArgs> handler3 = (EventHandler<CancelEventArgs>)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<CancelEventArgs>>(ref dropDownClosingHandler, handler3, handler2);
                }
                while ((object)handler != (object)handler2);
            }
        }
        /// <summary>
        /// Raises the drop down opening event.
        /// </summary>
        protected virtual void OnDropDownOpening(CancelEventArgs args)
        {
            if (dropDownOpeningHandler != null)
                dropDownOpeningHandler(this, args);
        }
        /// <summary>
        /// Raises the drop down closing event.
        /// </summary>
        protected virtual void OnDropDownClosing(CancelEventArgs args)
        {
            if (dropDownClosingHandler != null)
                dropDownClosingHandler(this, args);
        }
        /// <summary>
        /// A container for drop down closed event.
        /// </summary>
        EventHandler dropDownClosedHandler;
        /// <summary>
        /// Occurs when the drop-down is closed.
        /// </summary>
        public event EventHandler DropDownClosed
        {
            add
            {
                EventHandler handler = dropDownClosedHandler;
                EventHandler handler2;
                do
                {
                    handler2 = handler;
                    EventHandler handler3 = handler2 + value;
                    handler = System.Threading.Interlocked.CompareExchange(ref dropDownClosedHandler, handler3, handler2);
                }
                while (handler != handler2);
            }
            remove
            {
                EventHandler handler = dropDownClosedHandler;
                EventHandler handler2;
                do
                {
                    handler2 = handler;
                    EventHandler handler3 = handler2 - value;
                    handler = System.Threading.Interlocked.CompareExchange(ref dropDownClosedHandler, handler3, handler2);
                }
                while (handler != handler2);
            }
        }

        /// <summary>
        /// Occurs when the drop-down is opened.
        /// </summary>
        public event EventHandler DropDownOpened
        {
            add
            {
                EventHandler handler = dropDownOpenedHandler;
                EventHandler handler2;
                do
                {
                    handler2 = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref dropDownOpenedHandler, handler3, handler2);
                }
                while ((object)handler != (object)handler2);
            }
            remove
            {
                EventHandler handler = dropDownOpenedHandler;
                EventHandler handler2;
                do
                {
                    handler2 = handler;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref dropDownOpenedHandler, handler3, handler2);
                }
                while ((object)handler != (object)handler2);
            }
        }
        /// <summary>
        /// Raises DropDownClosed event.
        /// </summary>
        protected virtual void OnDropDownClosed(EventArgs e)
        {
            if (dropDownClosedHandler != null)
                dropDownClosedHandler(this, e);
        }

        /// <summary>
        /// A container for drop down opened.
        /// </summary>
        EventHandler dropDownOpenedHandler;
        /// <summary>
        /// Raises the DropDownOpened event.
        /// </summary>
        protected virtual void OnDropDownOpened(EventArgs e)
        {
            if (dropDownOpenedHandler != null)
                dropDownOpenedHandler(this, e);
        }
        #endregion
        #region Public static properties
        /// <summary>
        /// Gets or sets the width of the drop-down in normal state.
        /// </summary>
        /// <value>The width of the drop down.</value>
        [Browsable(false)]
        public double DropDownWidth
        {
            get
            {
                return (double)GetValue(DropDownWidthProperty);
            }
            set
            {
                SetValue(DropDownWidthProperty, value);
            }
        }
        /// <summary>
        /// Gets or sets the height of the drop down when it is opened.
        /// </summary>
        /// <value>The height of the drop down.</value>
        [Browsable(false)]
        public double DropDownHeight
        {
            get
            {
                return (double)GetValue(DropDownHeightProperty);
            }
            set
            {
                SetValue(DropDownHeightProperty, value);
            }
        }
        #endregion
        #region Property changed

        /// <summary>
        /// Called when [drop down width changed].
        /// </summary>
        /// <param name="newValue">The new value.</param>
        private void OnDropDownWidthChanged(double newValue)
        {
            // Values below the minimum are replaced by it: with a minimum width of 70, setting 40
            // yields 70. This re-enters the change callback once with 70, which passes. Infinity
            // and NaN are never below the minimum, so they are kept.
            if (newValue < DropDownMinSize.Width)
                DropDownWidth = DropDownMinSize.Width;
        }
        /// <summary>
        /// Called when [drop down height changed].
        /// </summary>
        /// <param name="newValue">The new value.</param>
        private void OnDropDownHeightChanged(double newValue)
        {
            if (newValue < DropDownMinSize.Height)
                DropDownHeight = DropDownMinSize.Height;
        }
        /// <summary>
        /// Called when [drop down width changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnDropDownWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PopupBase dd = (PopupBase)d;
            dd.OnDropDownWidthChanged((double)e.NewValue);
        }
        /// <summary>
        /// Called when [drop down height changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnDropDownHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PopupBase dd = (PopupBase)d;
            dd.OnDropDownHeightChanged((double)e.NewValue);
        }
        #endregion
        #region Protected methods

        /// <summary>
        /// Overrides the OnKeyDown method which is called when a key is pressed.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Subscribers see the key before base handling and before Escape closes the drop-down.
            OnEditorKeyPressed(e);
            base.OnKeyDown(e);
            if (e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
            }
        }
        /// <summary>
        /// Called when [drop down status changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnIsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PopupBase dd = (PopupBase)d;
            dd.OnIsDropDownOpenChanged((bool)e.NewValue);
        }
        /// <summary>
        /// Called when [drop down status changed].
        /// </summary>
        /// <param name="isDropDownOpen">The new value.</param>
        protected virtual void OnIsDropDownOpenChanged(bool isDropDownOpen)
        {
            if (isDropDownOpen)
            {
                // Bounds are calculated before DropDownOpening, so a cancelled opening still
                // resizes the content.
                CalculatePopupBounds();
                CancelEventArgs args = new CancelEventArgs();
                OnDropDownOpening(args);
                // A cancelled opening leaves IsDropDownOpen true while the popup stays hidden; the
                // property is not reverted.
                if (!args.Cancel)
                {
                    if (popup != null)
                    {
                        // DropDownOpened is raised even when there is no popup template part.
                        popup.IsOpen = true;
                    }
                    this.OnDropDownOpened(EventArgs.Empty);
                }
            }
            else
            {
                CancelEventArgs args = new CancelEventArgs();
                OnDropDownClosing(args);
                // A cancelled closing leaves IsDropDownOpen false while the popup stays open, so a
                // later true value does raise the change again.
                if (!args.Cancel)
                {
                    if (popup != null)
                    {
                        popup.IsOpen = false;
                    }


                    this.OnDropDownClosed(EventArgs.Empty);
                }
            }
            
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.UIElement.LostFocus"/> event. 
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);
            // HasFocus is checked after the base handler has run.
            FocusChanged(HasFocus());
        }

        /// <summary>
        /// Called when [max drop down height changed].
        /// </summary>
        /// <param name="newValue">The new value.</param>
        private void OnMaxDropDownHeightChanged(double newValue)
        {
            // Any change to a maximum reapplies all bounds, including width and height.
            CalculatePopupBounds();
        }

        /// <summary>
        /// Called when [max drop down width changed].
        /// </summary>
        /// <param name="newValue">The new value.</param>
        private void OnMaxDropDownWidthChanged(double newValue)
        {
            CalculatePopupBounds();
        }
        /// <summary>
        /// Called when [max drop down height changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnMaxDropDownHeightChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PopupBase v = (PopupBase)d;
            v.OnMaxDropDownHeightChanged((double)e.NewValue);
        }
        /// <summary>
        /// Called when [max drop down width changed].
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnMaxDropDownWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PopupBase v = (PopupBase)d;
            v.OnMaxDropDownWidthChanged((double)e.NewValue);
        }
        /// <summary>
        /// A maximum height for the drop-down part
        /// </summary>
        public static readonly DependencyProperty MaxDropDownHeightProperty =
            DependencyProperty.Register("MaxDropDownHeight", typeof(double), typeof(PopupBase),
            new PropertyMetadata(double.PositiveInfinity, OnMaxDropDownHeightChanged));

        /// <summary>
        /// Gets or sets the max height for the drop down.
        /// </summary>
        /// <value>The height of the drop down.</value>
        public double MaxDropDownHeight
        {
            get { return (double)GetValue(MaxDropDownHeightProperty); }
            set { SetValue(MaxDropDownHeightProperty, value); }
        }

        /// <summary>
        /// A maximum width for the drop-down part.
        /// </summary>
        public static readonly DependencyProperty MaxDropDownWidthProperty =
            DependencyProperty.Register("MaxDropDownWidth", typeof(double), typeof(PopupBase),
            new PropertyMetadata(double.PositiveInfinity, OnMaxDropDownWidthChanged));

        /// <summary>
        /// Gets or sets the max width for the drop-down.
        /// </summary>
        /// <value>The width of the drop down.</value>
        public double MaxDropDownWidth
        {
            get { return (double)GetValue(MaxDropDownWidthProperty); }
            set { SetValue(MaxDropDownWidthProperty, value); }
        }

        /// <summary>
        /// Outside position
        /// </summary>
        internal Point outsidePosition;
        #endregion
    }
}
