/*
 * Keeps an error string for each FrameworkElement, and the ErrorWindow that shows it, inside a WPF
 * control of zero size. SetError and GetError go through InitErrorProviderUIElement, which creates
 * and caches one ErrorProviderUIElement per control in items. InitErrorWindow builds an
 * ErrorWindow from that cached entry and caches it in windows, so a control must be in items
 * before a window can be made for it. BlinkRate and BlinkStyle share the blink state: a rate of
 * zero forces NeverBlink, and moving into or out of AlwaysBlink starts or stops blinking on every
 * cached window. Clear empties both caches and runs on Dispose, and also when the hosting Window
 * is deactivated unless DeactivateWhenParentIsNotActive is false.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// ToolboxItem(false) hides the control from the designer toolbox; the constructor gives it
    /// zero width and height.
    /// </summary>
    [System.ComponentModel.ToolboxItem(false)]
    /// <summary>
    /// Represents a RalleLio Error provider control.
    /// </summary>
    public class ErrorProvider : Control, IDisposable
    {
        /// <summary>
        /// Starting value of blinkRate; the DefaultValue attribute on BlinkRate repeats the same
        /// 250.
        /// </summary>
        const int defaultBlinkRate = 250;
        const ErrorProviderBlinkStyle defaultBlinkStyle = ErrorProviderBlinkStyle.BlinkIfDifferentError;
        /// <summary>
        /// The control template must give its ContentPresenter part this name for OnApplyTemplate
        /// to find it.
        /// </summary>
        const string ErrorContentPresenterName = "contentPresenter";
        int blinkRate;
        ErrorProviderBlinkStyle blinkStyle;
        /// <summary>
        /// Backing field for IconAlignment, spelled iconAlignemnt; it starts at MiddleRight.
        /// </summary>
        ErrorProviderIconAlignment iconAlignemnt = ErrorProviderIconAlignment.MiddleRight;
        /// <summary>
        /// Initializes new instance of RalleLio.WPF.Controls.ErrorProvider class.
        /// </summary>
        public ErrorProvider()
        {
            // DefaultStyleKey makes WPF look up the theme style keyed by the ErrorProvider type,
            // and that style supplies the template read in OnApplyTemplate.
            this.DefaultStyleKey = typeof(ErrorProvider);
            this.items = new Dictionary<FrameworkElement, ErrorProviderUIElement>();
            this.windows = new Dictionary<FrameworkElement,ErrorWindow>();
            this.blinkRate = defaultBlinkRate;
            // Same value as the defaultBlinkStyle constant.
            this.blinkStyle = ErrorProviderBlinkStyle.BlinkIfDifferentError;
            // Zero width and height keep the provider from taking layout space where it is placed.
            this.Width = 0;
            this.Height = 0;
        }
        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call System.Windows.Controls.Control.ApplyTemplate().
        ///  In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The as cast leaves ContentPresenter null instead of throwing when the template has
            // no part with this name or the part is another type.
            ContentPresenter = this.GetTemplateChild(ErrorContentPresenterName) as ContentPresenter;

            // The default template is used only when no ErrorContentTemplate was set; an
            // explicitly set template is kept.
            if (ErrorContentTemplate == null)
            {
                ErrorContentTemplate = DefaultErrorContentTemplate;
            }

            // GetWindow returns null when the control is not hosted in a Window; then no handler
            // is attached and deactivation never clears errors.
            Window parentWindow = Window.GetWindow(this);
            if (parentWindow != null)
            {
                parentWindow.Deactivated += new EventHandler(currentWindow_Deactivated);
            }
        }
        /// <summary>
        /// The flag is read on each deactivation, so a change takes effect at the next one without
        /// resubscribing.
        /// </summary>
        bool deactivateWhenParentIsNotActive = true;
        [System.ComponentModel.Category("Behavior")]
        /// <summary>
        /// Gets or sets whether to deactivate the control when the parent window is deactivated. The default is True.
        /// </summary>
        public bool DeactivateWhenParentIsNotActive 
        {
            set 
            {
                deactivateWhenParentIsNotActive = value;
            }
            get
            {
                return deactivateWhenParentIsNotActive;
            }
        }
        private void currentWindow_Deactivated(object sender, EventArgs e)
        {
            // When the flag is false, errors stay in place while the user is in another window.
            if (deactivateWhenParentIsNotActive)
            {
                this.Clear();
            }
        }
        /// <summary>
        /// Assigned only in OnApplyTemplate, so it is null until a template has been applied.
        /// </summary>
        internal ContentPresenter ContentPresenter { get; set; }
        public static readonly DependencyProperty ErrorContentProperty = DependencyProperty.Register("ErrorContent", typeof(object), typeof(ErrorProvider),
            new PropertyMetadata(new PropertyChangedCallback(OnErrorContentPropertyChanged)));
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Description("Gets or sets the error content.")]
        /// <summary>
        /// Gets or sets the error content.
        /// </summary>
        public object ErrorContent
        {
            set
            {
                this.SetValue(ErrorContentProperty, value);
            }
            get
            {
                return (object)this.GetValue(ErrorContentProperty);
            }
        }
        private static void OnErrorContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered with ErrorProvider as its owner
            // type.
            ErrorProvider provider = (ErrorProvider)d;
            // Forwards to a virtual hook that is empty here, so derived classes can react to the
            // change.
            provider.OnErrorContentChanged(e.OldValue, e.NewValue);
        }
        /// <summary>
        /// This method is invoked when the ErrorContent property changes.
        /// </summary>
        /// <param name="oldContent">The old value of the ErrorContent property.</param>
        /// <param name="newContent">The new value of the ErrorContent property.</param>
        protected virtual void OnErrorContentChanged(object oldContent, object newContent)
        {
        }
        /// <summary>
        /// Same pattern as ErrorContent: the static callback forwards old and new templates to
        /// OnErrorContentTemplateChanged.
        /// </summary>
        public static readonly DependencyProperty ErrorContentTemplateProperty = DependencyProperty.Register("ErrorContentTemplate", typeof(System.Windows.DataTemplate), typeof(ErrorProvider),
            new PropertyMetadata(new PropertyChangedCallback(OnErrorContentTemplatePropertyChanged)));
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Description("Gets or sets the error content template.")]
        /// <summary>
        /// Gets or sets the  error content DataTemplate for the ErrorProvider.
        /// </summary>
        public DataTemplate ErrorContentTemplate
        {
            get
            {
                return (DataTemplate)this.GetValue(ErrorContentTemplateProperty);
            }
            set
            {
                this.SetValue(ErrorContentTemplateProperty, value);
            }
        }
        private static void OnErrorContentTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorProvider provider = (ErrorProvider)d;
            provider.OnErrorContentTemplateChanged((DataTemplate)e.OldValue, (DataTemplate)e.NewValue);
        }
        /// <summary>
        /// This method is invoked when the ErrorContentTemplate property changes.
        /// </summary>
        /// <param name="oldErrorContentTemplate">The old value of the ErrorContentTemplatee property.</param>
        /// <param name="newErrorContentTemplate">The new value of the ErrorContentTemplate property.</param>
        protected virtual void OnErrorContentTemplateChanged(DataTemplate oldErrorContentTemplate, DataTemplate newErrorContentTemplate)
        {
        }

        /// <summary>
        /// OnApplyTemplate reads this template only when ErrorContentTemplate is null.
        /// </summary>
        public static readonly DependencyProperty DefaultErrorContentTemplateProperty = DependencyProperty.Register("DefaultErrorContentTemplate", typeof(System.Windows.DataTemplate), typeof(ErrorProvider),
            new PropertyMetadata(new PropertyChangedCallback(OnDefaultErrorContentTemplatePropertyChanged)));

        /// <summary>
        /// Gets or sets the default error content template.
        /// </summary>
        public DataTemplate DefaultErrorContentTemplate
        {
            set
            {
                this.SetValue(DefaultErrorContentTemplateProperty, value);
            }
            get
            {
                return (DataTemplate)this.GetValue(DefaultErrorContentTemplateProperty);
            }
        }
        private static void OnDefaultErrorContentTemplatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ErrorProvider provider = (ErrorProvider)d;
            provider.OnDefaultErrorContentTemplateChanged((DataTemplate)e.OldValue, (DataTemplate)e.NewValue);
        }
        /// <summary>
        /// This method is invoked when the DefaultErrorContentTemplate property changes.
        /// </summary>
        /// <param name="oldErrorContentTemplate">The old value of the DefaultErrorContentTemplate property.</param>
        /// <param name="newErrorContentTemplate">The new value of the DefaultErrorContentTemplate property.</param>
        protected virtual void OnDefaultErrorContentTemplateChanged(DataTemplate oldErrorContentTemplate, DataTemplate newErrorContentTemplate)
        {
        }
        /// <summary>
        /// Clears all errors.
        /// </summary>
        public void Clear()
        {
            // Windows are stopped and their popups closed before the dictionaries are emptied; the
            // inner pass over windows runs once for each entry in items.
            for (int i = 0; i < this.items.Count; i++)
            {
                foreach (object ew in this.windows.Values)
                {
                    ErrorWindow wnd = ew as ErrorWindow;
                    wnd.StopBlinking();
                    // An ErrorWindow can have a null Popup, so only an existing popup is closed.
                    if (wnd.Popup != null)
                    {
                        wnd.Popup.IsOpen = false;
                    }
                }
            }
            // Once both are empty, the next GetError or SetError for a control creates a new
            // ErrorProviderUIElement.
            this.windows.Clear();
            this.items.Clear();
        }
        /// <summary>
        /// One ErrorProviderUIElement per control, keyed by the control and filled on demand by
        /// InitErrorProviderUIElement.
        /// </summary>
        internal Dictionary<FrameworkElement, ErrorProviderUIElement> items;

        /// <summary>
        /// One ErrorWindow per control, keyed the same way; filled by InitErrorWindow and walked by
        /// Clear, IconAlignment and BlinkStyle.
        /// </summary>
        internal Dictionary<FrameworkElement, ErrorWindow> windows;

        private ErrorProviderUIElement InitErrorProviderUIElement(FrameworkElement control)
        {
            // A null control throws ArgumentNullException, reported with the parameter name
            // "uielement".
            if (control == null)
            {
                throw new ArgumentNullException("uielement");
            }
            ErrorProviderUIElement item = null;
            // The Count check only skips the key lookup when the dictionary is empty.
            if (this.items.Count > 0)
            {
                if (this.items.ContainsKey(control))
                {
                    item = (ErrorProviderUIElement)this.items[control];
                }
            }
            // A new item is created and stored only on first use, so repeated calls for the same
            // control return the same instance.
            if (item == null)
            {
                item = new ErrorProviderUIElement(this, control);
                this.items[control] = item;
            }
            return item;
        }

        /// <summary>
        /// Returns the cached ErrorWindow for parent, or builds and caches one on first call.
        /// </summary>
        internal ErrorWindow InitErrorWindow(FrameworkElement parent)
        {
            ErrorWindow item = null;
            if (this.windows.Count > 0)
            {
                if (this.windows.ContainsKey(parent))
                {
                    item = (ErrorWindow)this.windows[parent];
                }
            }
            if (item == null)
            {
                // The Dictionary indexer throws KeyNotFoundException unless parent was already
                // passed to GetError or SetError, so an item must exist first.
                item = new ErrorWindow(this.items[parent]);
                this.windows[parent] = item;
            }
            return item;
        }
        /// <summary>
        /// Gets the error description string for the specified control.
        /// </summary>
        /// <param name="control">The control for which to indicate an error condition.</param>
        public string GetError(FrameworkElement control)
        {
            // Reading an error also registers the control in items if it was not there yet.
            ErrorProviderUIElement item = this.InitErrorProviderUIElement(control);
            if (item == null)
            {
                return string.Empty;
            }
            return item.Error;
        }
        /// <summary>
        /// Sets the error description string for the specified control.
        /// </summary>
        public void SetError(FrameworkElement control, string value)
        {
            ErrorProviderUIElement item = this.InitErrorProviderUIElement(control);
            if (item == null)
            {
                return;
            }
            // The string is stored through the item's Error property.
            item.Error = value;
        }
        [System.ComponentModel.DefaultValue(250)]
        public int BlinkRate
        {
            set
            {
                // Negative rates are rejected; zero is allowed and turns blinking off.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("BlinkRate");
                }
                this.blinkRate = value;
                // Example: setting BlinkRate to 0 while the style is AlwaysBlink makes the
                // BlinkStyle setter receive NeverBlink, which differs from AlwaysBlink, so it
                // takes the second branch and calls StopBlinking on every window.
                if (this.blinkRate == 0)
                {
                    this.BlinkStyle = ErrorProviderBlinkStyle.NeverBlink;
                }
            }
            get
            {
                return this.blinkRate;
            }
        }
        [System.ComponentModel.Description("Gets or sets the icon alignment.")]
        [System.ComponentModel.Category("Behavior")]
        public ErrorProviderIconAlignment IconAlignment
        {
            set
            {
                this.iconAlignemnt = value;
                // After the new alignment is stored, StartBlinking is called on the cached
                // windows; nothing runs when items is empty, because the outer loop is bounded by
                // items.Count.
                for (int i = 0; i < this.items.Count; i++)
			    {
                    foreach (object ew in this.windows.Values)
                    {
                        ErrorWindow wnd = ew as ErrorWindow;
                        wnd.StartBlinking();
                    }
			    }                    
            }
            get
            {
                return this.iconAlignemnt;
            }
        }
        
        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Description("Gets or sets the error icon blink style.")]
        public ErrorProviderBlinkStyle BlinkStyle
        {
            get
            {
                // While blinkRate is 0, reads report NeverBlink whatever the field holds.
                if (this.blinkRate == 0)
                {
                    return ErrorProviderBlinkStyle.NeverBlink;
                }
                return this.blinkStyle;
            }
            set
            {
                // The style's integer value must lie in 0..2 inclusive, otherwise
                // ArgumentException is thrown.
                if (!ErrorProvider.IsEnumValid(value, (int)value, 0, 2))
                {
                    throw new ArgumentException("value");
                }
                // With a zero rate, any requested style is stored as NeverBlink.
                if (this.blinkRate == 0)
                {
                    value = ErrorProviderBlinkStyle.NeverBlink;
                }
                // Setting the current value again does nothing and leaves every window untouched.
                if (this.blinkStyle != value)
                {
                    // Entering AlwaysBlink starts blinking on each cached window.
                    if (value == ErrorProviderBlinkStyle.AlwaysBlink)
                    {
                        this.blinkStyle = ErrorProviderBlinkStyle.AlwaysBlink;
                        foreach (ErrorWindow wnd in this.windows.Values)
                        {
                            wnd.StartBlinking();
                        }
                    }
                    else if (this.blinkStyle == ErrorProviderBlinkStyle.AlwaysBlink)
                    {
                        // Leaving AlwaysBlink for any other style stops blinking on each cached
                        // window.
                        this.blinkStyle = value;
                        foreach (ErrorWindow wnd in this.windows.Values)
                        {
                            wnd.StopBlinking();
                        }
                    }
                    else
                    {
                        // Switching between two styles other than AlwaysBlink only stores the
                        // value; no window is touched here.
                        this.blinkStyle = value;
                    }
                }
            }
        }
        /// <summary>
        /// Inclusive range check on the integer value; for example, 2 with range 0..2 returns true
        /// and 3 returns false.
        /// </summary>
        public static bool IsEnumValid(System.Enum enumValue, int value, int minValue, int maxValue)
		{
			return value >= minValue && value <= maxValue;
		}
        public void Dispose()
        {
            // Dispose has the same effect as Clear: windows are stopped, popups closed and both
            // dictionaries emptied.
            this.Clear();
        }
    }
}
