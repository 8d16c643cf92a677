using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// One scroll arrow of a <see cref="ScrollablePanel"/>. It repeats while pressed, or while
    /// hovered when the panel's <see cref="ScrollablePanel.ScrollType"/> is Hover, and each repeat
    /// raises <see cref="Scroll"/> with its <see cref="ScrollEventType"/>.
    /// </summary>
    public class ScrollElement : RepeatButton
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(ScrollElement), new PropertyMetadata(0d));

        public static readonly DependencyProperty ScrollEventTypeProperty =
            DependencyProperty.Register("ScrollEventType", typeof(ScrollEventType), typeof(ScrollElement),
                new PropertyMetadata(ScrollEventType.SmallIncrement));

        /// <summary>Gets or sets the offset the panel last reported to this element.</summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>Gets or sets the step raised on each repeat (SmallDecrement for up/left arrows).</summary>
        public ScrollEventType ScrollEventType
        {
            get { return (ScrollEventType)GetValue(ScrollEventTypeProperty); }
            set { SetValue(ScrollEventTypeProperty, value); }
        }

        /// <summary>Gets whether the pointer is over the button.</summary>
        public bool IsButtonMouseOver { get; private set; }

        /// <summary>Raised when <see cref="IsButtonMouseOver"/> changes.</summary>
        public event EventHandler IsButtonMouseOverChanged;

        /// <summary>Raised on each scroll step.</summary>
        public event ScrollEventHandler Scroll;

        protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
            ApplyOwnerSettings();
            base.OnMouseEnter(e);
            SetButtonMouseOver(true);
        }

        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            SetButtonMouseOver(false);
        }

        protected override void OnClick()
        {
            base.OnClick();
            ScrollEventHandler handler = Scroll;
            if (handler != null)
                handler(this, new ScrollEventArgs(ScrollEventType, Value));
        }

        private void SetButtonMouseOver(bool value)
        {
            if (IsButtonMouseOver == value) return;
            IsButtonMouseOver = value;
            EventHandler handler = IsButtonMouseOverChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        /// <summary>Takes the click mode, delay and interval from the owning panel.</summary>
        private void ApplyOwnerSettings()
        {
            ScrollablePanel owner = TemplatedParent as ScrollablePanel;
            if (owner == null) return;
            ClickMode = owner.ScrollType == ScrollType.Hover ? ClickMode.Hover : ClickMode.Press;
            Delay = owner.Delay;
            Interval = Math.Max(1, owner.Interval);
        }
    }
}
