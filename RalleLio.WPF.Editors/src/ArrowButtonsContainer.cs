using System;
using RalleLio.Utilities;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace RalleLio.WPF.Controls
{    /// <summary>
    /// Represents a container contaning a pair of up-down arrow buttons.
    /// </summary>
    public abstract class ArrowButtonsContainer : Control
    {

        #region Events
        #region ArrowButtonClicked

        /// <summary>
		/// Occurs when one of the arrow buttons is clicked.
		/// </summary>
        [Category("Action")]
        public event EventHandler<UpDownEventArgs> ArrowButtonClicked;

        #endregion
        #endregion

        #region DependencyProperties

        #region ValidSpinDirection

        /// <summary>
		/// The dependency property which represents the value of the ValidSpinDirectionProperty
		/// </summary>
		public static readonly DependencyProperty ValidSpinDirectionProperty = DependencyProperty.Register(
			"ValidSpinDirection", typeof(SpinDirections), typeof(ArrowButtonsContainer), new PropertyMetadata(SpinDirections.Increase | SpinDirections.Decrease, OnValidSpinDirectionPropertyChanged));

            /// <summary>
            /// The direct cast throws if the property is set on an object of another type. It is
            /// safe only because the property is registered for this type.
            /// </summary>
            private static void OnValidSpinDirectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
             ArrowButtonsContainer current = (ArrowButtonsContainer)d;
             SpinDirections oldDirection = (SpinDirections)e.OldValue;
             SpinDirections newDirection = (SpinDirections)e.NewValue;
            current.OnValidSpinDirectionChanged(oldDirection, newDirection);
        }
        
        /// <summary>
		/// Gets or sets the ValidSpinDirection value.
		/// </summary>
		public SpinDirections ValidSpinDirection
        {
            // This is a flags value, and the default allows both Increase and Decrease. Derived
            // controls decide what to do with each combination.
            get { return (SpinDirections)GetValue(ValidSpinDirectionProperty); }
            set { SetValue(ValidSpinDirectionProperty, value); }
        }
        
        #endregion

        #endregion

        #region Constructor

        /// <summary>
		/// Initializes a new instance of the <see cref="ArrowButtonsContainer"/> class.
		/// </summary>
		protected ArrowButtonsContainer()
		{			
		}
		
		#endregion
		
		#region Methods

		/// <summary>
		/// Raises the <see cref="ArrowButtonClicked"/> event by using the event data that is provided.
		/// </summary>
		/// <param name="e">Event data for the event.</param>
		protected virtual void OnSpin(UpDownEventArgs e)
		{
            // Copying the delegate to a local keeps the null check and the call on the same
            // instance, even if a handler is removed in between.
            EventHandler<UpDownEventArgs> handler = ArrowButtonClicked;
            if (handler != null)
            {
                handler(this, e);
            }
		}




        /// <summary>
        /// Empty by default. It is an override point for derived controls, which can enable or
        /// disable their arrow buttons when the allowed directions change.
        /// </summary>
        protected virtual void OnValidSpinDirectionChanged(SpinDirections oldValue, SpinDirections newValue)
        {
        }

		#endregion

    }

    
}
