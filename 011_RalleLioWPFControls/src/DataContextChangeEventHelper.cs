namespace RalleLio.WPF.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Data;

    /// <summary>
    /// Raises DataContextChanged whenever the element's DataContext is pushed through the binding
    /// that Bind sets up.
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
        /// The binding takes the element's local DataContext slot and feeds values back into
        /// this.DataContext's setter.
        /// </summary>
        public void Bind()
        {
            Binding dataContextBinding = new Binding("DataContext") { Mode = BindingMode.TwoWay, Source = this };
            this.FrameworkElement.SetBinding(FrameworkElement.DataContextProperty, dataContextBinding);
        }
    }
}
