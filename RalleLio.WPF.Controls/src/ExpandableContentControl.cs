using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Markup;
using System.Windows.Threading;
using System.Windows.Automation.Peers;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// ScrollSite and ContentSite are found by these names in OnApplyTemplate. If either is missing
    /// or has another type, the sizing methods return early and Percentage has no visible effect.
    /// </summary>
    [TemplatePart(Name = ElementScrollViewerName, Type = typeof(ScrollViewer))]
    [TemplatePart(Name = ElementContentSiteName, Type = typeof(ContentControl))]
    public class ExpandableContentControl : ContentControl
	{
        #region fields

		private const string ElementScrollViewerName = "ScrollSite";
		private const string ElementContentSiteName = "ContentSite";

        #endregion

        #region Public methods

        public event EventHandler PercentagePropertyChanged;

        #endregion

        #region properties

        private ContentControl ContentSite { get; set; }
        private ScrollViewer ScrollSite { get; set; }
        #endregion

        #region RevealMode
        /// <summary>
		/// Specifies the direction animation will expand content control
		/// </summary>
		public ExpandDirection RevealMode {
			get { return ( ExpandDirection )GetValue(RevealModeProperty); }
			set { SetValue(RevealModeProperty, value); }
		}
		/// <summary>
		/// Backing Dependency Property, use RevealMode property instead
		/// </summary>
		public static readonly DependencyProperty RevealModeProperty = DependencyProperty.Register("RevealMode",
			typeof(ExpandDirection), typeof(ExpandableContentControl),
			new PropertyMetadata(ExpandDirection.Down, OnRevealModePropertyChanged));
		/// <summary>
		/// OnRevealModePropertyChanged static method
		/// is the dependency property change call back, all logic for toggling 
		/// in and out of the folding modes is handled here
		/// </summary>
	   
		private static void OnRevealModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ExpandableContentControl _this = (ExpandableContentControl)d;
			//some unpleasentries will happen if someone sets this weird values
			switch ((ExpandDirection)e.NewValue) {
				case ExpandDirection.Down:
				case ExpandDirection.Left:
				case ExpandDirection.Right:
				case ExpandDirection.Up:
					//correct
					break;
				default:
					//revert the settings to the control, so no odd things will happen
                    _this.RevealMode = (ExpandDirection)e.OldValue;
					// The property is reset to the old value before throwing, so the control keeps
					// a valid direction. The reset re-enters this callback with the old value,
					// which passes the switch.
					throw new ArgumentException("Exception", "e");
			}
			// the non-revealing dimension is set first, then the revealing dimension
			_this.SetNonRevealDimension();
            _this.SetRevealDimension();
		}
		/// <summary>
		/// true when the content is revealed vertically (up or down)
		/// </summary>
		private bool IsVerticalRevealMode {
			get {
                return RevealMode == ExpandDirection.Down || RevealMode == ExpandDirection.Up;
			}
		}

		private bool IsHorizontalRevealMode {
			get {
				return RevealMode == ExpandDirection.Left || RevealMode == ExpandDirection.Right;
			}
		}

		#endregion
		
		#region Percentage

		/// <summary>
		/// Determines how much of the content shall be displayed
		/// </summary>
		public double Percentage {
			get { return (double)GetValue(PercentageProperty); }
			set { SetValue(PercentageProperty, value); }
		}
		/// <summary>
		/// Backing Dependency property for Percentage property, use percentage
		/// property instead.
		/// </summary>
		public static readonly DependencyProperty PercentageProperty = DependencyProperty.Register("Percentage", typeof(double), typeof(ExpandableContentControl), new PropertyMetadata(0.0, OnPercentagePropertyChanged));
		
		private static void OnPercentagePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ExpandableContentControl _this = (ExpandableContentControl)d;
			// With TargetSize.Height NaN, a desired content height of 200 and Percentage 0.25,
			// ScrollSite.Height becomes 50.
			_this.SetRevealDimension();
			if (_this.ScrollSite != null)
			{
				// Scroll bars can only appear once the content is fully revealed (1.0 or more). At
				// any lower value they stay hidden, so a partly revealed control shows no bars.
				if ((double)e.NewValue >= 1.0)
				{
					_this.ScrollSite.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
					_this.ScrollSite.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
				}
				else
				{
					_this.ScrollSite.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
					_this.ScrollSite.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
				}
			}
			_this.InvalidateArrange();
			// Layout runs synchronously before the event is raised, so handlers see
			// ActualWidth/ActualHeight, and therefore RelevantContentSize, already at the new
			// size.
			_this.UpdateLayout();
			if (_this.PercentagePropertyChanged != null)
			{
				_this.PercentagePropertyChanged(_this, EventArgs.Empty);
			}			
		}

		#endregion

		#region TargetSize

		public Size TargetSize {
			get { return (Size)GetValue(TargetSizeProperty); }
			set { SetValue(TargetSizeProperty, value); }
		}
		/// <summary>
		/// Backing Dependency property for TargetSize property, use TargetSize
		/// property instead.
		/// </summary>
		public static readonly DependencyProperty TargetSizeProperty = DependencyProperty.Register("TargetSize", typeof(Size), typeof(ExpandableContentControl), new PropertyMetadata(new Size(double.NaN,double.NaN), OnTargetSizePropertyChanged));

		private static void OnTargetSizePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			ExpandableContentControl _this = (ExpandableContentControl)d;
			// Before the template is applied this callback ignores the new value. OnApplyTemplate
			// applies the stored TargetSize later through SetRevealDimension.
			if (_this.ScrollSite == null || _this.ContentSite == null) return;
			Size targetSize = (Size)e.NewValue;
			if (_this.IsVerticalRevealMode)
			{
				// The value is derived from the current viewport: a viewport of 50 against a
				// target of 200 gives 0.25. Setting Percentage resizes ScrollSite through its own
				// callback. A target of 0 gives Infinity, or NaN for 0/0.
				_this.Percentage = _this.ScrollSite.ViewportHeight / (
					double.IsNaN(targetSize.Height) ? 
					_this.ContentSite.DesiredSize.Height : targetSize.Height);
			}
			else if (_this.IsHorizontalRevealMode)
			{
				_this.Percentage = _this.ScrollSite.ViewportWidth / (
					double.IsNaN(targetSize.Width) ? 
					_this.ContentSite.DesiredSize.Width : targetSize.Width);
			}
		}

		#endregion

		#region OnApplyTemplate
		protected override Size ArrangeOverride(Size finalSize){

			return base.ArrangeOverride(finalSize);
		}
		#endregion

		#region UI taking care of reveal/fold
		
		// these two methods to set the shizes X or Y for unreveal
		// the collapsing size, and to horizontal dimension setting
		// revealed horizontal size.
		private void SetRevealDimension()
		{
			// NaN in the revealing dimension of TargetSize means the content's DesiredSize is used
			// instead. That size is only meaningful after a measure pass.
			if (ContentSite == null || ScrollSite == null) return;
			if (IsHorizontalRevealMode)
			{
				double width = TargetSize.Width;
				if (double.IsNaN(width)) width = ContentSite.DesiredSize.Width;
				ScrollSite.Width = Percentage * width;
				
			}
			if (IsVerticalRevealMode)
			{
				double height = TargetSize.Height;
				if (double.IsNaN(height)) height = ContentSite.DesiredSize.Height;
				ScrollSite.Height = Percentage * height;
			}
		}
		/// <summary>
		/// this method should set the non reveal dimension (the folding) to the prescribed
		/// extent we treat targetHeight as the primary value - to set to user
		/// </summary>
		private void SetNonRevealDimension()
		{
            if (ScrollSite == null) return;
            if (IsHorizontalRevealMode)
            {
                // The non-revealing dimension takes TargetSize as is. A NaN here leaves that
                // ScrollSite dimension on Auto.
                ScrollSite.Height = TargetSize.Height;
            }
            if (IsVerticalRevealMode)
            {
                ScrollSite.Width = TargetSize.Width;
            }
		}
		/// <summary>
		/// Read-only property for retrieving what is the width or height of the control when fully expanded
		/// </summary>
        public Size RelevantContentSize
        {
            get {
                // Only the revealing dimension is reported; the other one is 0. Both come from
                // ActualWidth/ActualHeight, so they reflect the last layout pass.
                return ScrollSite != null 
                ? new Size( IsHorizontalRevealMode ? ScrollSite.ActualWidth : 0.0,
				            IsVerticalRevealMode ? ScrollSite.ActualHeight : 0.0 )
				: new Size( 0.0 , 0.0 );
            }
		}

		#endregion
	
		#region Constructor
		/// <summary>
		/// Constructor, sets the default style key
		/// </summary>
		public ExpandableContentControl()
		{
			DefaultStyleKey = typeof(ExpandableContentControl);
		}

		#endregion

		#region OnApplyTemplate

		public override void OnApplyTemplate()
		{
			ScrollSite = GetTemplateChild(ElementScrollViewerName) as ScrollViewer;
			ContentSite = GetTemplateChild(ElementContentSiteName) as ContentControl;
			// This order is the reverse of the RevealMode callback. The two methods write
			// different ScrollSite dimensions, so the order does not change the result.
			SetRevealDimension();
			SetNonRevealDimension();
		}

		#endregion

	}
}
