namespace RalleLio.WPF.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    /// <summary>
    /// Represents the arguments for the drag feedback event.
    /// <para>See <see cref="DragDropManager.ItemDragging"/> event.</para>
    /// </summary>
    public class DragFeedbackEventArgs : EventArgs
    {
        /// <summary>
        /// As the manager builds these, X and Y are the pointer position relative to the dragged
        /// element, not relative to the target.
        /// </summary>
        readonly double x;
        readonly double y;
        readonly FrameworkElement source;
        /// <summary>
        /// The target is null when no registered element lies under the pointer, and it may be the
        /// dragged element itself.
        /// </summary>
        readonly FrameworkElement target;
        /// <summary>
        /// The content of the feedback.
        /// </summary>
        private object feedbackContent;
        /// <summary>
        /// The data that is being dragged.
        /// </summary>
        private object data;

        /// <summary>
        /// Instantiates a drag feedback argument.
        /// </summary>
        /// <param name="data">The data that is being dragged .</param>
        /// <param name="x">The X position of the mouse.</param>
        /// <param name="y">The Y position of the mouse.</param>
        /// <param name="source">The source of drag according to the current position.</param>
        /// <param name="target">The target of the drag according to the current position.</param>
        /// <param name="args">The mouse event argument for which the successful test should be preformed.</param>
        public DragFeedbackEventArgs(object data, double x, double y, FrameworkElement source, FrameworkElement target, MouseEventArgs args)
        {
            this.data = data;
            this.x = x;
            this.y = y;
            this.source = source;
            this.target = target;
            // These are the mouse-move arguments that raised the event, so handlers can get the
            // pointer position relative to any element.
            this.MouseEventArgs = args;
        }

        /// <summary>
        /// Gets a reference to the <see cref="MouseEventArgs"/> that are associated with the current event.
        /// </summary>
        /// <remarks>You can use the <strong>MouseEventArgs</strong> property, if you need access to the mouse data.</remarks>
        public MouseEventArgs MouseEventArgs { get; internal set; }

        /// <summary>
        /// Gets or sets the content of the drag feedback.
        /// </summary>
        public object FeedbackContent
        {
            // The manager shows a non-null value in a ContentPresenter inside the drag popup. A
            // null value leaves the popup's current child in place.
            get { return this.feedbackContent; }
            set { this.feedbackContent = value; }
        }

        /// <summary>
        /// Gets a reference to the dragable element.
        /// </summary>
        public FrameworkElement SourceElement
        {
            get { return this.source; }
        }

        /// <summary>
        /// Gets a reference to the target element.
        /// </summary>
        public FrameworkElement TargetElement
        {
            get { return this.target; }
        }

        /// <summary>
        /// Gets a reference to the data that is being transfered.
        /// </summary>
        public object Data
        {
            get { return this.data; }
            set { this.data = value; }
        }

        /// <summary>
        /// Gets the X coordinate.
        /// </summary>
        public double X
        {
            get { return this.x; }
        }

        /// <summary>
        /// Gets the Y coordinate.
        /// </summary>
        public double Y
        {
            get { return this.y; }
        }
    }
}
