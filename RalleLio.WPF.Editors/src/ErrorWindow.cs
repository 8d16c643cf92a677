/*
 * Shows one error indicator in a WPF Popup beside the element held by an ErrorProviderUIElement,
 * and makes it blink. StartBlinking builds the popup content from the provider's template or
 * content, attaches a tooltip with the element's error text, works out a position from the
 * provider's IconAlignment and opens the popup through Show. Two DispatcherTimers act on the
 * shared popup. The blink timer toggles the child's opacity at the provider's BlinkRate. The
 * second timer checks once per second whether the provider is still loaded and the element can
 * still be transformed, and hides the popup if not. StopBlinking restores full opacity, while Hide
 * closes the popup but keeps it for reuse.
 */
namespace RalleLio.WPF.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using RalleLio.WPF.Controls.Properties;
    using System.Windows.Media.Imaging;
    using System.IO;
    using System.Reflection;
    using System.Windows.Threading;

    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    [System.ComponentModel.ToolboxItem(false)]
    public class ErrorWindow : Canvas, IDisposable
    {

        #region Members

        /// <summary>
        /// Created on the first StartBlinking call and reused afterwards; while it is null, Show
        /// and Hide do nothing.
        /// </summary>
        private Popup popup;
        private ErrorProviderUIElement controlItem;
        /// <summary>
        /// Blink timer handled by timer_Tick; its interval is reset from the provider's BlinkRate
        /// on every StartBlinking call.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer();
        /// <summary>
        /// One-second check timer handled by popuptimer_Tick; it hides the popup once the provider
        /// unloads or the element's transform fails.
        /// </summary>
        private DispatcherTimer popuptimer = new DispatcherTimer();
        /// <summary>
        /// Count of blink ticks since the last StartBlinking; its parity decides whether the child
        /// is visible on a tick.
        /// </summary>
        private int ticks;

        #endregion Members 

        public ErrorWindow()
        {
            // The second constructor chains to this one, so both constructors attach the timer
            // handlers exactly once.
            timer.Tick += new EventHandler(timer_Tick);
            popuptimer.Interval = new TimeSpan(0, 0, 0, 1);
            popuptimer.Tick += new EventHandler(popuptimer_Tick);
        }

        public ErrorWindow(ErrorProviderUIElement controlItem):this()
        {
            this.controlItem = controlItem;
        }

        /// <summary>
        /// StartBlinking sets Placement to Relative, so these offsets are measured from the
        /// element's top-left corner.
        /// </summary>
        public void Show(Point pt)
        {
            if (popup == null)
                return;
            popup.VerticalOffset = pt.Y;
            popup.HorizontalOffset = pt.X;
            popup.IsOpen = true;
        }

        /// <summary>
        /// The association is cleared only when the given item is the one held here, but the popup
        /// is hidden in either case.
        /// </summary>
        public void Remove(ErrorProviderUIElement controlItem)
        {
            if (this.controlItem == controlItem)
            {
                this.controlItem = null;
            }
            this.Hide();
        }


        #region Properties

        [System.ComponentModel.Description("Gets the associated UI element.")]
        [System.ComponentModel.Category("Behavior")]
        public ErrorProviderUIElement ProviderUIElement
        {
            get { return controlItem; }
            internal set { controlItem = value; }
        }

        /// <summary>
        /// CacheOption OnLoad makes EndInit read the whole stream, so the image keeps its pixels
        /// after the finally block closes the stream; a missing resource or any exception yields
        /// null.
        /// </summary>
        BitmapImage GetBitmapImage()
        {
            Stream stream = null;
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                stream = assembly.GetManifestResourceStream("RalleLio.WPF.Controls.ErrorProvider.eventlogError.png");
                if (stream != null)
                {
                    BitmapImage b = new BitmapImage();
                    b.BeginInit();
                    b.CacheOption = BitmapCacheOption.OnLoad;
                    b.SetValue(BitmapImage.StreamSourceProperty, stream);
                    b.EndInit();
                    return b;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (stream != null) stream.Close();
            }
            return null;
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Opacity is set back to 1 so an indicator stopped on a hidden tick stays visible; the
        /// popup stays open and the check timer keeps running.
        /// </summary>
        public void StopBlinking()
        {
            if(popup != null && popup.Child!=null)
                popup.Child.Opacity = 1;
            timer.Stop();
        }
        void popuptimer_Tick(object sender, EventArgs e)
        {
            // When the provider has unloaded, both timers stop and the popup closes so the
            // indicator does not outlive its form.
            if (ProviderUIElement != null && ProviderUIElement.Provider != null && !ProviderUIElement.Provider.IsLoaded)
            {
                popuptimer.Stop();
                StopBlinking();
                Hide();
                return;
            }
            if (popup == null || !popup.IsOpen)
            {
                popuptimer.Stop();
            }
            try
            {
                // Any exception while computing the element's transform is treated like an unload:
                // both timers stop and the popup is hidden.
                Point ptUpperLeft = controlItem.Element.TransformToVisual((Visual)controlItem.Element).Transform(new Point());
            }
            catch (Exception)
            {
                popuptimer.Stop();
                StopBlinking();
                Hide();
            }
        }

        void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (this.ProviderUIElement == null)
                {
                    StopBlinking();
                    return;
                }
                if (this.ProviderUIElement.Provider.BlinkStyle == ErrorProviderBlinkStyle.NeverBlink)
                {
                    StopBlinking();
                    return;
                }

                ticks++;

                // With BlinkIfDifferentError, blinking ends once ticks exceeds BlinkPhase; for
                // example, with BlinkPhase 6, ticks 1 to 6 alternate and tick 7 leaves the icon
                // visible and stops the timer.
                if (this.ticks > this.ProviderUIElement.BlinkPhase && ProviderUIElement.Provider.BlinkStyle == ErrorProviderBlinkStyle.BlinkIfDifferentError)
                {
                    StopBlinking();
                    popup.Child.Opacity = 1;
                    return;
                }

                // Even ticks hide the child and odd ticks show it, so the first tick keeps the
                // icon at the full opacity that StartBlinking set.
                if(ticks % 2 == 0)
                {
                    popup.Child.Opacity = 0;
                }
                else
                {
                    popup.Child.Opacity = 1;
                }
            }
            catch (System.Exception)
            {
                StopBlinking();
                Hide();
            }
        }

        /// <summary>
        /// Shows the popup window indicating the error in the proper place.
        /// </summary>
        public void StartBlinking()
        {
            if (popup == null)
                popup = new System.Windows.Controls.Primitives.Popup();
            else popup.IsOpen = false;
            if (this.ProviderUIElement == null)
                return;
            // Stopping before starting restarts the one-second check interval from this call.
            popuptimer.Stop();
            popuptimer.Start();

            // BlinkRate is taken as milliseconds; resetting ticks makes the BlinkPhase count start
            // from this call.
            timer.Interval = new System.TimeSpan(0, 0, 0, 0, ProviderUIElement.Provider.BlinkRate);
            ticks = 0;
            timer.Start();

            Image image;
            BitmapImage bitmapImage;
            // With the default template, a single error item reuses ErrorContent directly;
            // otherwise a 16x16 Image loaded from the template and showing the embedded icon is
            // used. A custom template is loaded as is, and with no template ErrorContent is used.
            // A child left from an earlier call is kept when the default-template branch finds
            // one.
            if (controlItem.Provider.ErrorContentTemplate != null)
            {
                if (controlItem.Provider.ErrorContentTemplate.Equals(controlItem.Provider.DefaultErrorContentTemplate))
                {
                    if (controlItem.Provider.items.Count == 1)
                    {
                        popup.Child = controlItem.Provider.ErrorContent as UIElement;
                    }
                    if (popup.Child == null)
                    {
                        image = controlItem.Provider.ErrorContentTemplate.LoadContent() as Image;
                        image.BeginInit();
                        if (image != null)
                        {
                            bitmapImage = this.GetBitmapImage();
                            image.Source = bitmapImage;
                        }
                        image.Width = 16;
                        image.Height = 16;
                        popup.Child = image;
                        image.EndInit();
                        // Lets the transparent parts of the icon show what lies beneath the popup.
                        popup.AllowsTransparency = true;
                    }
                }
                else
                {
                    popup.Child = controlItem.Provider.ErrorContentTemplate.LoadContent() as UIElement;
                }
            }
            else
            {
                if (controlItem.Provider.ErrorContent != null)
                {
                    popup.Child = controlItem.Provider.ErrorContent as UIElement;
                }
            }

            ToolTip tooltip = new ToolTip();
            tooltip.Content = controlItem.Error;
            // Without content the popup is not opened, although both timers were already started
            // above.
            if (popup.Child == null)
                return;
            ToolTipService.SetToolTip(popup.Child, tooltip);
            double verticalOffset = 0;
            try
            {
                // Placement starts from the element's own origin; any exception in this block
                // leaves the popup closed.
                Point pt = controlItem.Element.TransformToVisual((Visual)controlItem.Element).Transform(new Point());
                popup.Child.Opacity = 1;
                popup.PlacementTarget = this.controlItem.Element as UIElement;
                popup.Placement = PlacementMode.Relative;

                // DesiredSize can be 0 before the child is measured, so each dimension falls back
                // to the explicit Width or Height and then to the actual size; for example, an
                // unmeasured 16x16 Image yields a size of 16 by 16.
                FrameworkElement child = popup.Child as FrameworkElement;
                Size desiredSize = child != null ? child.DesiredSize : Size.Empty;
                if (desiredSize.Height == 0 && child != null)
                {
                    if (!Double.IsNaN(child.Height))
                        desiredSize = new Size(desiredSize.Width, child.Height);
                    else
                        desiredSize = new Size(desiredSize.Width, child.ActualHeight);
                }

                if (desiredSize.Width == 0 && child != null)
                {
                    if (!Double.IsNaN(child.Width))
                        desiredSize = new Size(child.Width, desiredSize.Height);
                    else
                        desiredSize = new Size(child.ActualWidth, desiredSize.Height);
                }

                // For example, with MiddleRight, a 100x20 element and a 16x16 icon, pt becomes
                // (100, 10) and verticalOffset becomes 8, so the subtraction gives (100, 2) and
                // centres the icon at the right edge. The Left cases shift by the icon width so
                // the icon ends at the element's left edge. The default case matches MiddleRight.
                switch (ProviderUIElement.Provider.IconAlignment)
                {
                    case ErrorProviderIconAlignment.BottomLeft:
                        pt.X += -desiredSize.Width;
                        pt.Y += controlItem.Element.RenderSize.Height;
                        verticalOffset = desiredSize.Height;
                        break;
                    case ErrorProviderIconAlignment.BottomRight:
                        pt.X += controlItem.Element.RenderSize.Width;
                        pt.Y += controlItem.Element.RenderSize.Height;
                        verticalOffset = desiredSize.Height;
                        break;
                    case ErrorProviderIconAlignment.MiddleLeft:
                        pt.X += -desiredSize.Width;
                        pt.Y += controlItem.Element.RenderSize.Height / 2;
                        verticalOffset = desiredSize.Height / 2;
                        break;
                    case ErrorProviderIconAlignment.MiddleRight:
                        pt.X += controlItem.Element.RenderSize.Width;
                        pt.Y += controlItem.Element.RenderSize.Height / 2;
                        verticalOffset = desiredSize.Height / 2;
                        break;
                    case ErrorProviderIconAlignment.TopLeft:
                        pt.X += -desiredSize.Width;
                        verticalOffset = 0;
                        break;
                    case ErrorProviderIconAlignment.TopRight:
                        pt.X += controlItem.Element.RenderSize.Width;
                        verticalOffset = 0;
                        break;
                    default:
                        pt.X = pt.X + controlItem.Element.RenderSize.Width;
                        pt.Y = pt.Y + controlItem.Element.RenderSize.Height / 2;
                        verticalOffset = desiredSize.Height / 2;
                        break;
                }
                pt.Y -= verticalOffset;
                popup.Child.Opacity = 1;
                Show(pt);
            }
            catch (Exception)
            {

            }
            
            
          
        }


        /// <summary>
        /// Only closes the popup; its content and both timers are left as they are, so
        /// StartBlinking or Show can reopen it.
        /// </summary>
        public void Hide()
        {
            if (popup != null)
                popup.IsOpen = false;
        }

        [System.ComponentModel.Category("Behavior")]
        [System.ComponentModel.Description("Gets the associated popup.")]
        public Popup Popup
        {
            get { return popup; }
            internal set { popup = value; }
        }

        #endregion

        #region Methods
        /// <summary>
        /// The argument is not used; every call simply stops the blinking.
        /// </summary>
        public void Update(bool isUpdated)
        {
            StopBlinking();
        }

        public void Dispose()
        {
        }
        #endregion
    }
}
