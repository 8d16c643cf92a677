/*
 * Turns a set of registered FrameworkElements into drag sources and drop targets by handling their
 * mouse events directly rather than using WPF's own DragDrop system. A left-button press records
 * the first registered element under the pointer and the press point. The first move of 3 or more
 * pixels captures the mouse and raises ItemDragStarting, which can cancel the drag or supply the
 * Data. Later moves raise ItemDragging and DragOver, place a popup with the feedback content near
 * the cursor, and outline the target with a pulsing border. Releasing the button raises DragDrop
 * on one target, and EndDrag then resets the shared state (dragElement, isDragging, popups) and
 * raises DragEnded; Escape ends the drag and also raises DragCanceled.
 */
namespace RalleLio.WPF.Controls
{
    using System.Collections.Generic;
    using System.Windows.Controls;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.ComponentModel;
    using System;
    using System.Windows.Threading;
    using System.Windows.Controls.Primitives;

    /// <summary>
    /// Represents a drag drop manager.
    /// </summary>
    public class DragDropManager
    {
        /// <summary>
        /// Registration order matters: hit testing, drop-target search and the choice of drag
        /// element on press each take the first match in this list, so when elements overlap or
        /// nest, the one registered earlier wins.
        /// </summary>
        private List<FrameworkElement> elements;
        /// <summary>
        /// Set from the ItemDragStarting arguments when the move threshold is passed, even if the
        /// start is then canceled. EndDrag does not clear it.
        /// </summary>
        private object data;
        /// <summary>
        /// Resolved on the first press from the first registered element and never reset. Both
        /// popups are placed relative to it, and drag positions are transformed into its
        /// coordinates.
        /// </summary>
        private Window window;
        /// <summary>
        /// True only while the mouse-up handler searches for a drop target, so the released-button
        /// branch of element_MouseMove does not end the drag during the drop.
        /// </summary>
        private bool isDropping;
        /// <summary>
        /// Chosen on press. A non-null value while isDragging is false means a pending drag that is
        /// waiting for the pointer to pass the move threshold.
        /// </summary>
        private FrameworkElement dragElement;
        /// <summary>
        /// Press position relative to dragElement, compared with later positions to detect the
        /// start of a drag.
        /// </summary>
        private Point mouseDownPoint;

        /// <summary>
        /// Shows the FeedbackContent supplied by ItemDragging handlers next to the cursor.
        /// </summary>
        private Popup dragPopup = new Popup();
        private Border feedbackBorder = new Border();
        /// <summary>
        /// Hosts feedbackBorder, sized and placed over the current drop target.
        /// </summary>
        private Popup feedbackPopup = new Popup();
        /// <summary>
        /// Drives the opacity pulse of feedbackBorder while a target is outlined.
        /// </summary>
        private DispatcherTimer feedbackTimer = new DispatcherTimer();
        private bool showTargetFeedback = true;
        /// <summary>
        /// Elements without an entry count as draggable; see GetAllowDrag.
        /// </summary>
        private Dictionary<UIElement, bool> allowDragDictionary = new Dictionary<UIElement, bool>();

        /// <summary>
        /// Gets a value that represents whether the given <see cref="UIElement"/> can be dragged.
        /// </summary>
        public bool GetAllowDrag(UIElement element)
        {
            if (element == null) throw new ArgumentNullException("element");
            if (this.allowDragDictionary.ContainsKey(element) == false) return true;
            return this.allowDragDictionary[element];
        }

        /// <summary>
        /// Sets a value that indicates whether the given <see cref="UIElement"/> can be dragged.
        /// </summary>
        public void SetAllowDrag(UIElement element, bool value)
        {
            if (element == null) throw new ArgumentNullException("element");
            this.allowDragDictionary[element] = value;
        }

        /// <summary>
        /// Gets a reference to the feedback border.
        /// </summary>
        public Border FeedbackBorder
        {
            get { return this.feedbackBorder; }
        }

        /// <summary>
        /// Gets the data that is being dragged.
        /// </summary>
        public object Data
        {
            get { return this.data; }
        }

        /// <summary>
        /// Direction of the opacity pulse: true raises opacity on each tick, false lowers it.
        /// </summary>
        bool isAnimatingForward = true;

        /// <summary>
        /// Instantiates a drag drop manager.
        /// </summary>
        public DragDropManager()
        {
            this.elements = new List<FrameworkElement>();
            this.feedbackPopup.Child = this.feedbackBorder;
            this.feedbackPopup.AllowsTransparency = true;
            this.dragPopup.AllowsTransparency = true;
            this.feedbackBorder.BorderThickness = new Thickness(1);
            this.feedbackBorder.CornerRadius = new CornerRadius(3);
            this.feedbackBorder.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 41, 57, 85));
            // With 10 ms ticks and a step of 0.02, one sweep from 0 to 1 takes 50 ticks, about
            // half a second.
            this.feedbackTimer.Interval = new TimeSpan(0, 0, 0, 0, 10);
            feedbackTimer.Tick += new EventHandler(feedbackTimer_Tick);
        }

        void feedbackTimer_Tick(object sender, EventArgs e)
        {
            // The timer stops itself once feedback is switched off, so it does not keep ticking
            // after the setting changes.
            if (this.ShowTargetFeedback == false)
            {
                this.feedbackTimer.Stop();
                return;
            }
            // Reverses direction at either bound before stepping. Border opacity starts at 1, so 1
            // + 0.02 > 1 makes the first tick step down to 0.98; near 0.01, 0.01 - 0.02 < 0 turns
            // the pulse upward again.
            if (FeedbackBorder.Opacity + 0.02 > 1)
                this.isAnimatingForward = false;
            else if (FeedbackBorder.Opacity - 0.02 < 0)
                this.isAnimatingForward = true;
            if (this.isAnimatingForward)
            {
                FeedbackBorder.Opacity += 0.02;
                return;
            }
            FeedbackBorder.Opacity -= .02;
        }

        /// <summary>
        /// Gets or sets a value indicating whether to show the target feedback.
        /// </summary>
        [Category("Behavior")]
        [Description("Gets or sets a value indicating whether to show the target feedback.")]
        public bool ShowTargetFeedback
        {
            get { return this.showTargetFeedback; }
            set { this.showTargetFeedback = value; }
        }

        /// <summary>
        /// Checks whether the given element is present in the drag drop manager.
        /// </summary>
        /// <param name="element">The element to check.</param>
        /// <returns>True if the elements were found, otherwise false.</returns>
        public bool Contains(FrameworkElement element)
        {
            if (element == null) return false;
            if (this.elements.Count == 0) return false;
            return this.elements.Contains(element);
        }

        /// <summary>
        /// Gets the number of elements registered in the drag drop manager.
        /// </summary>
        public int Count
        {
            get { return this.elements.Count; }
        }

        /// <summary>
        /// Registers the given element to the drop manager drag functionality.
        /// </summary>
        /// <param name="element">The element to be registered.</param>
        public void AddDragDropElement(FrameworkElement element)
        {
            // Registering the same element again does nothing. Passing true to AddHandler makes
            // the handlers run even when a child control has already marked the mouse event
            // handled.
            if (this.elements.Contains(element) == false)
            {
                this.elements.Add(element);
                element.AddHandler(UIElement.MouseLeftButtonDownEvent, 
                    new MouseButtonEventHandler(element_MouseLeftButtonDown), true);
                element.AddHandler(UIElement.MouseLeftButtonUpEvent,
                     new MouseButtonEventHandler(element_MouseLeftButtonUp), true);
                element.AddHandler(UIElement.MouseMoveEvent,new MouseEventHandler(element_MouseMove),true);
                element.LostMouseCapture += new MouseEventHandler(element_LostMouseCapture);
                element.Unloaded += new RoutedEventHandler(element_Unloaded);
                // Overwrites any earlier SetAllowDrag(false) for this element, so a newly
                // registered element starts out draggable.
                this.SetAllowDrag(element, true);
            }
        }

        /// <summary>
        /// Gets the first parent window of the given <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="child">The child element, for which the parent window should be returned.</param>
        /// <returns>Thee first parent window of the given <see cref="DependencyObject"/>.</returns>
        public static Window GetParentWindow(DependencyObject child)
        {
            // Walks up the visual tree one parent at a time. It returns null when the root is
            // reached without finding a Window, for example when the element is not yet connected.
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            if (parent == null) return null;
            Window parentWindow = parent as Window;
            if (parentWindow != null) return parentWindow;
            return GetParentWindow(parent);
        }

        void element_Unloaded(object sender, RoutedEventArgs e)
        {
            // Ends the drag only when the element being unloaded matches the current drag element.
            // The match is made by comparing hash codes.
            if (dragElement != null && this.IsDragging && sender != null)
            {
                if (sender.GetHashCode().Equals(dragElement.GetHashCode()))
                {
                    this.EndDrag();
                }
            }
        }

        void element_LostMouseCapture(object sender, MouseEventArgs e)
        { 
        }

        /// <summary>
        /// Registers the given element to the drop manager drag functionality.
        /// </summary>
        /// <param name="element">The element to be registered.</param>
        /// <param name="allowDrag">Specifies whether the given element can be dragged.</param>
        public void AddDragDropElement(FrameworkElement element, bool allowDrag)
        {
            // Unlike the one-argument overload, this one subscribes to MouseMove as a normal
            // event, so moves that a child has marked handled do not reach element_MouseMove, and
            // it attaches no LostMouseCapture handler.
            if (this.elements.Contains(element) == false)
            {
                this.elements.Add(element);
                element.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(element_MouseLeftButtonDown), true);
                element.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(element_MouseLeftButtonUp),true);
                element.MouseMove += new MouseEventHandler(element_MouseMove);
                element.Unloaded += new RoutedEventHandler(element_Unloaded);
                this.SetAllowDrag(element, allowDrag);
            }
        }

        private void element_Loaded(object sender, RoutedEventArgs e)
        {
            this.Initialize();
        }

        /// <summary>
        /// Adds the mouse handlers to each item container of every registered ItemsControl, or to
        /// the item itself when no container has been generated. Items are not added to elements,
        /// so element_MouseLeftButtonDown returns early at its registration check when such an item
        /// is the sender.
        /// </summary>
        private void Initialize()
        {
            foreach (FrameworkElement element in this.elements)
            {
                if (element is ItemsControl)
                {
                    ItemsControl itemcontrol = element as ItemsControl;
                    for (int i = 0; i < itemcontrol.Items.Count; i++)
                    {
                        FrameworkElement item = itemcontrol.ItemContainerGenerator.ContainerFromIndex(i) as FrameworkElement; 
                        if(item == null)
                            item = itemcontrol.Items[i] as FrameworkElement;
                        if (item != null)
                        {
                            item.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(element_MouseLeftButtonDown), true);
                            item.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(element_MouseLeftButtonUp),true);
                            item.MouseMove += new MouseEventHandler(element_MouseMove);
                        }
                    }
                }
            }
        }

        void frameWorkElement_KeyDown(object sender, KeyEventArgs e)
        {
            // EndDrag runs first, so subscribers see DragEnded before DragCanceled.
            if (e.Key == Key.Escape)
            {
                this.EndDrag();
                this.OnDragCanceled();
            }
        }

        private bool isDragging = false;

        private void element_MouseMove(object sender, MouseEventArgs e)
        {
            // A move with the button already released ends the drag, for example after the release
            // was missed. This happens only for moves from the drag element itself and not while a
            // drop is being processed.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                if (isDragging && dragElement != null && this.isDropping == false && dragElement == sender)
                    this.EndDrag();
                return;
            }

            // Pending drag: a press was recorded but the drag has not started yet.
            if (this.isDragging == false && this.dragElement != null)
            {
                Point pos = e.GetPosition(dragElement);
                double hdiff = Math.Abs(pos.X - this.mouseDownPoint.X);
                double vdiff = Math.Abs(pos.Y - this.mouseDownPoint.Y);
                // Threshold of 3 pixels on either axis. A press at (10,10) followed by a move to
                // (12,13) gives hdiff 2 and vdiff 3, which starts the drag.
                if (hdiff >= 3 || vdiff >= 3)
                {
                    // Capturing keeps move and up events arriving at dragElement after the pointer
                    // leaves its bounds.
                    if (dragElement.IsMouseCaptureWithin == false)
                        dragElement.CaptureMouse();
                    DragCancelEventArgs dargArgs = new DragCancelEventArgs(pos.X, pos.Y, dragElement, null);
                    this.OnItemDragStarting(dargArgs);
                    this.data = dargArgs.Data;
                    // A canceled start leaves isDragging false and dragElement set, so the next
                    // move past the threshold raises ItemDragStarting again.
                    if (dargArgs.Cancel == false)
                    {
                        // Escape handling is attached to the main window, the resolved window and
                        // the drag popup. Removing before adding leaves only one subscription per
                        // target across repeated drags, because a new delegate for the same method
                        // and instance compares equal.
                        if (this.window != null)
                        {
                            Application.Current.MainWindow.RemoveHandler(Window.KeyDownEvent, new KeyEventHandler(frameWorkElement_KeyDown));
                            Application.Current.MainWindow.AddHandler(Window.KeyDownEvent, new KeyEventHandler(frameWorkElement_KeyDown), true);
                            this.window.RemoveHandler(Window.KeyDownEvent, new KeyEventHandler(frameWorkElement_KeyDown));
                            this.window.AddHandler(Window.KeyDownEvent, new KeyEventHandler(frameWorkElement_KeyDown), true);
                            this.dragPopup.RemoveHandler(Window.KeyDownEvent, new KeyEventHandler(frameWorkElement_KeyDown)); 
                            this.dragPopup.AddHandler(Window.KeyDownEvent, new KeyEventHandler(frameWorkElement_KeyDown), true);
                        }
                        this.isDragging = true;
                        // The move that starts the drag only starts it; the popup first appears on
                        // the following move.
                        return;
                    }
                }
            }
            else if (isDragging == true && dragElement != null)
            {
                Point point = e.GetPosition(dragElement);
                Object item = null;
                // The first registered element under the pointer, which can be the drag element
                // itself.
                FrameworkElement target = this.GetElementAtPoint(e);
                DragFeedbackEventArgs args = new DragFeedbackEventArgs(this.Data, point.X, point.Y,
                    this.dragElement, target, e);
                OnItemDragging(args);
                // An ItemDragging handler may have ended the drag, for example by calling EndDrag,
                // so the popups are closed and nothing else is updated.
                if (dragElement == null)
                {
                    feedbackTimer.Stop();
                    this.feedbackPopup.IsOpen = false;
                    this.dragPopup.IsOpen = false;
                    return;
                }
                // item is null at the start of every move, so a new ContentPresenter is built on
                // each move for which the handler supplies non-null FeedbackContent.
                if (item != args.FeedbackContent)
                {
                    item = args.FeedbackContent;
                    dragPopup.Child = new ContentPresenter()
                    {
                        Content = item
                    };
                }

                if (dragPopup.IsOpen == false)
                {
                    dragPopup.IsOpen = true;
                }

                // The pointer position relative to dragElement plus dragElement's origin in the
                // window gives the pointer in window coordinates, offset by 10 pixels. With the
                // element at (100,50) and the pointer at (5,7) inside it, the popup goes to
                // (115,67). Transform failures are ignored, and the popup keeps its previous
                // position.
                if (dragElement.ActualWidth > 0 && dragElement.ActualHeight > 0)
                {
                    try
                    {
                        GeneralTransform gt = dragElement.TransformToVisual(window);
                        Point p = gt.Transform(new Point(0, 0));
                        dragPopup.VerticalOffset = point.Y + p.Y + 10;
                        dragPopup.HorizontalOffset = point.X + p.X + 10;
                    }
                    catch (Exception)
                    {
                    }
                }
                // DragOver is raised for any registered target other than the source. The outline
                // is shown only when the target allows dropping and is visible.
                if (target != null && target != dragElement)
                {
                    this.OnDragOver(new DragEventArgs(this.Data, point.X, point.Y,dragElement, target));
                    if (ShowTargetFeedback == true && target.AllowDrop && target.Visibility == Visibility.Visible)
                    {
                        Point pos = e.GetPosition(target);


                        try
                        {
                            GeneralTransform gt = target.TransformToVisual(window);
                            Point p = gt.Transform(new Point(0, 0));

                            feedbackPopup.IsOpen = true;
                            feedbackPopup.VerticalOffset = p.Y;
                            feedbackPopup.HorizontalOffset = p.X;
                            feedbackBorder.Width = target.ActualWidth;
                            feedbackBorder.Height = target.ActualHeight;
                            feedbackPopup.Width = target.ActualWidth;
                            feedbackPopup.Height = target.ActualHeight;
                            // Clips the outline to the target's parent. If the target's top lies
                            // above the parent's top, the outline is hidden. If its bottom
                            // overflows, the overflow is cut off: at pp.Y 80, target height 40 and
                            // parent height 100, the overflow is 20 and the outline shrinks from
                            // 40 to 20 pixels high. A cut that would leave no height is skipped.
                            if (target.Parent is FrameworkElement)
                            {
                                FrameworkElement parent = target.Parent as FrameworkElement;
                                Point pp = target.TransformToVisual(parent).Transform(new
                                    Point(0, 0));
                                if (pp.Y < 0)
                                {
                                    this.feedbackPopup.IsOpen = false;
                                }
                                else if (pp.Y + target.ActualHeight > parent.ActualHeight)
                                {
                                    double diff = pp.Y + target.ActualHeight - parent.ActualHeight;
                                    if (diff > 0)
                                    {
                                        if (feedbackBorder.Height - diff > 0)
                                        {
                                            this.feedbackBorder.Height -= diff;
                                            this.feedbackPopup.Height -= diff;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {

                        }

                        // Starts the pulse only once; later moves over targets leave the running
                        // timer alone.
                        if (feedbackTimer.IsEnabled == false)
                        {
                            feedbackTimer.Start();
                        }
                    }
                }
                else if (this.ShowTargetFeedback == true)
                {
                    // Over no target, or over the source itself, the outline is hidden and the
                    // pulse stops.
                    this.feedbackTimer.Stop();
                    this.feedbackPopup.IsOpen = false;
                }
            }

        }

        /// <summary>
        /// Gets the element at the given mouse coordinates.
        /// </summary>
        /// <param name="args">The mouse event arguments.</param>
        /// <returns>Return the element at the given mouse arguments.</returns>
        public FrameworkElement GetElementAtPoint(MouseEventArgs args)
        {
            // Tests only each element's own bounds in its own coordinates. Visibility, z-order and
            // AllowDrop are ignored, and the first match in registration order is returned; null
            // is returned when the pointer is outside every element.
            foreach (FrameworkElement element in this.elements)
            {
                Point position = args.GetPosition(element);
                Rect elemRect = new Rect(0, 0, element.ActualWidth,
                   element.ActualHeight);
                if (elemRect.Contains(position))
                {
                    return element;
                }
            }
            return null;
        }

        private void element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Only an active drag can drop. At most one DragDrop is raised: on the first
            // registered element that allows dropping, is not the source, has a non-zero size and
            // contains the pointer.
            if (dragElement != null && this.isDragging == true)
            {
                isDropping = true;
                dragElement.ReleaseMouseCapture();
                foreach (FrameworkElement element in this.elements)
                {
                    Rect elemRect = new Rect(0, 0, element.ActualWidth, 
                        element.ActualHeight);
                    Point position = e.GetPosition(element);
                    if (element.AllowDrop && dragElement != element && elemRect.Width > 0 && elemRect.Height > 0 && elemRect.Contains(position))
                    {
                        DragEventArgs args = new DragEventArgs(this.Data, position.X, position.Y, dragElement, element);
                        this.OnDragDrop(args);
                        break;
                    }
                }
                this.isDragging = false;
                isDropping = false;
            }
            // Runs on every left-button release, including a plain click with no drag, so
            // DragEnded is raised each time.
            this.EndDrag();
        }

        /// <summary>
        /// Gets a value that represents whether dragging is performed.
        /// </summary>
        public bool IsDragging
        {
            get
            {
                return this.isDragging;
            }
        }

        /// <summary>
        /// Gets a reference to the drag popup.
        /// </summary>
        public Popup FeedbackPopup
        {
            get { return this.dragPopup; }
        }

        /// <summary>
        /// For internal use only
        /// </summary>
        [Category("Action")]
        public event EventHandler DragEnded;

        /// <summary>
        /// Raises the <see cref="DragEnded"/> event.
        /// </summary>
        protected virtual void OnDragEnded()
        {
            if (this.DragEnded != null) this.DragEnded(this, EventArgs.Empty);
        }

        /// <summary>
        /// Ends the drag, finishing the dragging process properly.
        /// </summary>
        public virtual void EndDrag()
        {
            // When no element is being dragged, only DragEnded is raised. Data and the resolved
            // window stay as they are.
            if (dragElement != null)
            {
                dragElement.ReleaseMouseCapture();
                dragElement = null;
                this.isDragging = false;
                this.dragPopup.IsOpen = false;
                this.feedbackPopup.IsOpen = false;
                this.mouseDownPoint = new Point();
            }
            this.OnDragEnded();
        }

        void element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With fewer than two registered elements, a press records nothing and no drag can
            // begin.
            if (this.elements.Count <= 1) return;
            if (this.window == null)
            {
                // If the first element is not in a window yet, the lookup is tried again on the
                // next press.
                Window window = DragDropManager.GetParentWindow(this.elements[0]);
                if (window != null)
                {
                    this.window = window;
                    dragPopup.Placement = PlacementMode.RelativePoint;
                    feedbackPopup.Placement = PlacementMode.RelativePoint;
                    dragPopup.PlacementTarget = window;
                    feedbackPopup.PlacementTarget = window;
                }
            }
            FrameworkElement element = sender as FrameworkElement;
            if (element == null) return;
            // The sender must be registered and draggable. The element actually dragged is then
            // the first registered, draggable, non-empty element under the pointer, which can
            // differ from the sender when elements are nested.
            if (this.elements.Contains(element) && this.GetAllowDrag(element) == true)
            {
                foreach (FrameworkElement elem in this.elements)
                {
                    Rect elemRect = new Rect(0, 0, elem.ActualWidth, elem.ActualHeight);
                    Point position = e.GetPosition(elem);
                    if (elemRect.Width > 0 && elemRect.Height > 0 && elemRect.Contains(position) && this.GetAllowDrag(elem))
                    {
                        mouseDownPoint = position;
                        dragElement = elem;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the drag drop manager from all its elements.
        /// </summary>
        public void Clear()
        {
            if (this.IsDragging) this.EndDrag();
            foreach (FrameworkElement element in this.elements)
            {
                // RemoveHandler with a new delegate finds the one added earlier, because delegates
                // for the same method and instance compare equal.
                element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(element_MouseLeftButtonDown));
                element.RemoveHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(element_MouseLeftButtonUp));
                element.RemoveHandler(UIElement.MouseMoveEvent, new MouseEventHandler(element_MouseMove));
                element.Unloaded -= new RoutedEventHandler(element_Unloaded);
                element.LostMouseCapture -=  new MouseEventHandler(element_LostMouseCapture);
            }
            if (this.dragPopup.IsOpen)
                this.dragPopup.IsOpen = false;
            if (this.dragElement != null)
            {
                this.dragElement.ReleaseMouseCapture();
                this.dragElement = null;
            }
            if (this.feedbackPopup != null) this.feedbackPopup.IsOpen = false;
            this.isDragging = false;
            // Clearing the flags means elements registered later default to draggable again.
            this.allowDragDictionary.Clear();
            this.elements.Clear();
        }

        /// <summary>
        /// Removes the given element from the drag drop handling 
        /// mechanism of the manager.
        /// </summary>
        /// <param name="element">The element to be removed.</param>
        public void RemoveDragDropElement(FrameworkElement element)
        {
            // Only the element's handlers and capture are touched; its allow-drag entry stays in
            // the dictionary.
            if (this.elements.Contains(element))
            {
                this.elements.Remove(element);    
                element.ReleaseMouseCapture();           
                element.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(element_MouseLeftButtonDown)); 
                element.RemoveHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler( 
                    element_MouseLeftButtonUp));              
                element.Unloaded -= new RoutedEventHandler(element_Unloaded);         
                element.RemoveHandler(UIElement.MouseMoveEvent, new MouseEventHandler(element_MouseMove));
                element.LostMouseCapture -= new MouseEventHandler(element_LostMouseCapture);

            }
        }

        /// <summary>
        /// Raised when a dragging operation is performed on element that comes above the target element.
        /// </summary>
        [Category("Action")]
        public event EventHandler<DragEventArgs> DragOver;

        /// <summary>
        /// Raised when a dragdop event is fired.
        /// <para>If the item is dragged over another element, which can be dropped on top of the target, this event is fired.</para>
        /// </summary>
        [Category("Action")]
        public event EventHandler<DragEventArgs> DragDrop;

        /// <summary>
        /// Raised each time the drag feedback is displayed above an element.
        /// </summary>
        [Category("Action")]
        public event EventHandler<DragFeedbackEventArgs> ItemDragging;

        /// <summary>
        /// Raised right before a drag starts. This event can be cancelled.
        /// </summary>
        [Category("Action")]
        public event EventHandler<DragCancelEventArgs> ItemDragStarting;

        /// <summary>
        /// Raised when a drag event is canceled. 
        /// </summary>
        [Category("Action")]
        public event EventHandler DragCanceled;

        /// <summary>
        /// Raises the <see cref="DragCanceled"/> event.
        /// </summary>
        protected virtual void OnDragCanceled()
        {
            if (this.DragCanceled != null) this.DragCanceled(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="ItemDragStarting"/> event.
        /// </summary>
        protected virtual void OnItemDragStarting(DragCancelEventArgs args)
        {
            // Handlers may set Cancel and Data on args. element_MouseMove reads both back after
            // this call.
            if (this.ItemDragStarting != null)
                ItemDragStarting(this, args);
        }

        /// <summary>
        /// Raises the <see cref="DragOver"/> event.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected virtual void OnDragOver(DragEventArgs args)
        {
            if (this.DragOver != null) 
                this.DragOver(this, args);
        }

        /// <summary>
        /// Raises the <see cref="DragDrop"/> event.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected virtual void OnDragDrop(DragEventArgs args)
        {
            if (this.DragDrop != null) 
                this.DragDrop(this, args);
        }

        /// <summary>
        /// Raises the <see cref="ItemDragging"/> event.
        /// </summary>
        /// <param name="args">The event arguments.</param>
        protected virtual void OnItemDragging(DragFeedbackEventArgs args)
        {
            // Handlers set FeedbackContent on args, and element_MouseMove shows it in the drag
            // popup.
            if (this.ItemDragging != null) 
                this.ItemDragging(this, args);
        }
    }
}
