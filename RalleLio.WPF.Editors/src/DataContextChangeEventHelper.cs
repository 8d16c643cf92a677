namespace RalleLio.WPF.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Raises DataContextChanged whenever the element's DataContext changes after Bind is called,
    /// including changes inherited from a parent.
    /// </summary>
    public class DataContextChangeEventHelper
    {
        private object dataContext;

        public DataContextChangeEventHelper(FrameworkElement frameworkElement)
        {
            this.FrameworkElement = frameworkElement;
            this.DataContext = this.FrameworkElement.DataContext;
        }

        public event EventHandler DataContextChanged;

        public FrameworkElement FrameworkElement { get; private set; }

        public object DataContext
        {
            get
            {
                return dataContext;
            }
            set
            {
                // No equality check, so assigning the same value still raises the event.
                this.dataContext = value;

                if (null != this.DataContextChanged)
                {
                    this.DataContextChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Listens to the element's DataContextChanged event and feeds new values into
        /// this.DataContext's setter, leaving the element's DataContext inheritance intact.
        /// </summary>
        public void Bind()
        {
            this.FrameworkElement.DataContextChanged += (sender, e) => this.DataContext = e.NewValue;
        }
    }
}
