namespace RalleLio.WPF.Controls
{
    using System;
    using System.Windows;

    /// <summary>
    /// Arguments of <see cref="DragDropManager.DragOver"/> and <see cref="DragDropManager.DragDrop"/>:
    /// the dragged data, the pointer position relative to the target, and the source and target
    /// elements.
    /// </summary>
    public class DragEventArgs : EventArgs
    {
        public DragEventArgs(object data, double x, double y, FrameworkElement source, FrameworkElement target)
        {
            Data = data;
            X = x;
            Y = y;
            SourceElement = source;
            TargetElement = target;
        }

        /// <summary>Gets the data that is being dragged.</summary>
        public object Data { get; private set; }

        /// <summary>Gets the X coordinate.</summary>
        public double X { get; private set; }

        /// <summary>Gets the Y coordinate.</summary>
        public double Y { get; private set; }

        /// <summary>Gets the dragged element.</summary>
        public FrameworkElement SourceElement { get; private set; }

        /// <summary>Gets the element under the pointer.</summary>
        public FrameworkElement TargetElement { get; private set; }
    }

    /// <summary>
    /// Arguments of <see cref="DragDropManager.ItemDragStarting"/>: a handler may cancel the drag
    /// and chooses the data to carry.
    /// </summary>
    public class DragCancelEventArgs : EventArgs
    {
        public DragCancelEventArgs(double x, double y, FrameworkElement source, object data)
        {
            X = x;
            Y = y;
            SourceElement = source;
            Data = data;
        }

        /// <summary>Gets or sets whether the drag is cancelled.</summary>
        public bool Cancel { get; set; }

        /// <summary>Gets or sets the data to drag.</summary>
        public object Data { get; set; }

        /// <summary>Gets the X coordinate relative to the source.</summary>
        public double X { get; private set; }

        /// <summary>Gets the Y coordinate relative to the source.</summary>
        public double Y { get; private set; }

        /// <summary>Gets the element about to be dragged.</summary>
        public FrameworkElement SourceElement { get; private set; }
    }
}
