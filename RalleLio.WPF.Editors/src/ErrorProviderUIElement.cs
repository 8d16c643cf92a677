using System;
using System.Windows;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// The error entry of one element of an <see cref="ErrorProvider"/>. Setting a non-empty
    /// <see cref="Error"/> shows the element's error icon (an <see cref="ErrorWindow"/>), blinking
    /// as the provider's BlinkStyle says; setting an empty one hides it.
    /// </summary>
    public class ErrorProviderUIElement
    {
        private string error = string.Empty;

        public ErrorProviderUIElement(ErrorProvider provider, FrameworkElement element)
        {
            if (provider == null) throw new ArgumentNullException("provider");
            if (element == null) throw new ArgumentNullException("element");
            Provider = provider;
            Element = element;
            BlinkPhase = 6;
        }

        /// <summary>Gets the provider this entry belongs to.</summary>
        public ErrorProvider Provider { get; private set; }

        /// <summary>Gets the element the error is shown for.</summary>
        public FrameworkElement Element { get; private set; }

        /// <summary>
        /// Gets or sets how many blink ticks a BlinkIfDifferentError icon blinks before it stays
        /// visible.
        /// </summary>
        public int BlinkPhase { get; set; }

        /// <summary>Gets or sets the error text; empty hides the icon.</summary>
        public string Error
        {
            get { return error; }
            set
            {
                string newError = value ?? string.Empty;
                string oldError = error;
                error = newError;
                if (newError.Length == 0)
                {
                    ErrorWindow existing;
                    if (Provider.windows.TryGetValue(Element, out existing))
                    {
                        existing.StopBlinking();
                        existing.Hide();
                    }
                    return;
                }
                ErrorWindow window = Provider.InitErrorWindow(Element);
                // BlinkIfDifferentError blinks only for a new text; the same text keeps the icon
                // as it is unless the icon is not showing yet.
                bool showing = window.Popup != null && window.Popup.IsOpen;
                if (!showing || oldError != newError || Provider.BlinkStyle == ErrorProviderBlinkStyle.AlwaysBlink)
                {
                    window.StartBlinking();
                }
            }
        }
    }
}
