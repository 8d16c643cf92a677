using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Media;
using RalleLio.Utilities;
using System.ComponentModel;

namespace RalleLio.WPF.Controls
{
    [TemplatePart(Name = "Popup", Type = typeof(System.Windows.Controls.Primitives.Popup))]
    [TemplatePart(Name = "TextBox", Type = typeof(DateTimeEditor))]
    [TemplatePart(Name = "Button", Type = typeof(Button))]
    [TemplatePart(Name = "Root", Type = typeof(FrameworkElement))]
    public partial class DateTimePicker : PopupBase
    {
        private const string ElementUpButton = "UpButton";
        private const string ElementDownButton = "DownButton";
        private const string ElementRoot = "Root";
        private const string ElementTextBox = "TextBox";
        private const string ElementButton = "Button";
        private const string ElementPopup = "Popup";
        private RepeatButton upButton;
        private RepeatButton downButton;
        private System.Windows.Controls.Calendar calendar;
        private string _defaultText;
        private Button dropDownButton;
        private FrameworkElement root;
        private DateTime? onOpenSelectedDate;
        private bool settingSelectedDate;
        private DateTimeEditor dateTimeEditor;
        private string formatValue;
        private CultureInfo cultureInfo;
        private Grid timepickerLayout;
        private bool changeFromEditor = false;
        private DefaultDateTimePatterns defaultPattern = DefaultDateTimePatterns.Custom;
        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimePicker"/> class.
        /// </summary>
        public DateTimePicker()
        {
            // IsEnabledChanged runs once for each change, so the Disabled state is only entered
            // when IsEnabled changes after construction.
            this.IsEnabledChanged += new DependencyPropertyChangedEventHandler(OnIsEnabledChanged);
            // FirstDayOfWeek starts from the current date format. Setting it here goes through
            // OnFirstDayOfWeekChanged, which returns the calendar value unchanged until the
            // template supplies a calendar.
            FirstDayOfWeek = DateTimeHelper.GetCurrentDateFormat().
                FirstDayOfWeek;
            _defaultText = string.Empty;
            this.GotFocus += new RoutedEventHandler(DatePicker_GotFocus);
            this.LostFocus += new RoutedEventHandler(DatePicker_LostFocus);
            DefaultStyleKey = typeof(DateTimePicker);
            Loaded += new RoutedEventHandler(DateTimePicker_Loaded);
        }

        void DateTimePicker_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Closes the drop-down when the window loses activation, so the popup does not stay open
        /// over another application.
        /// </summary>
        void currentWindow_Deactivated(object sender, EventArgs e)
        {
            this.IsDropDownOpen = false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the up/down buttons are shown instead of the drop-down button.
        /// </summary>
        public bool ShowUpDown
        {
            get { return (bool)GetValue(ShowUpDownProperty); }
            set { SetValue(ShowUpDownProperty, value); }
        }

        /// <summary>
        /// Dependency Property for <see cref="ShowUpDown"/> type.
        /// </summary>
        public static readonly DependencyProperty ShowUpDownProperty =
            DependencyProperty.Register(
                "ShowUpDown",
                typeof(bool),
                typeof(DateTimePicker),
                new PropertyMetadata(OnShowUpDownPropertyChanged));

        /// <summary>
        /// Reapplies the up/down or drop-down layout. Before the template is applied, ChangeState
        /// returns without doing anything.
        /// </summary>
        private static void OnShowUpDownPropertyChanged(
                            DependencyObject d,
                            DependencyPropertyChangedEventArgs e)
        {
            var datePicker = d as DateTimePicker;
            if (datePicker != null)
            {
                datePicker.ChangeState(true);
            }
        }


        /// <summary>
        /// Gets or sets dates that are set to show up as blacked out.
        /// </summary>
        public CalendarBlackoutDatesCollection BlackoutDates
        {
            get;
            private set;
        }

        /// <summary>
        /// Identifies the CalendarStyle dependency property.
        /// </summary>
        /// <returns>The identifier for the CalendarStyle dependency property.</returns>
        public static readonly DependencyProperty CalendarStyleProperty =
            DependencyProperty.Register(
                "CalendarStyle",
                typeof(Style),
                typeof(DateTimePicker),
                new PropertyMetadata(OnCalendarStyleChanged));

        /// <summary>
        /// Gets or sets the Style property to apply to the Calendar in the DatePicker.
        /// </summary>
        /// <returns>
        /// The Style to apply to nested Calendars in the DatePicker.The default is null.
        /// </returns>
        public Style CalendarStyle
        {
            get { return (Style)GetValue(CalendarStyleProperty); }
            set { SetValue(CalendarStyleProperty, value); }
        }

        /// <summary>
        /// Replaces the calendar style only when the calendar has no style or still has the old
        /// CalendarStyle. A style set on the calendar some other way is kept. A null new value
        /// never clears the style.
        /// </summary>
        private static void OnCalendarStyleChanged(
                                DependencyObject d,
                                DependencyPropertyChangedEventArgs e)
        {
            var styleNew = e.NewValue as Style;
            if (styleNew != null)
            {
                var datePicker = d as DateTimePicker;
                if (datePicker != null)
                {
                    var styleOld = e.OldValue as Style;
                    if (datePicker.calendar != null)
                    {
                        if (datePicker.calendar.Style == null ||
                                datePicker.calendar.Style == styleOld)
                        {
                            datePicker.calendar.Style = styleNew;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Identifies the DisplayDate dependency property.
        /// </summary>
        /// <returns>The identifier for the DisplayDate dependency property.</returns>
        public static readonly DependencyProperty DisplayDateProperty =
            DependencyProperty.Register(
                "DisplayDate",
                typeof(DateTime),
                typeof(DateTimePicker),
                new PropertyMetadata(OnDisplayDateChanged));

        /// <summary>
        /// Gets or sets the date to display.
        /// </summary>
        /// <returns>The currently displayed month and year, represented as a DateTime.</returns>
        [TypeConverter(typeof(DateTimeTypeConverter))]
        public DateTime DisplayDate
        {
            get { return (DateTime)GetValue(DisplayDateProperty); }
            set { SetValue(DisplayDateProperty, value); }
        }
        /// <summary>
        /// DisplayDate PropertyChanged handler.
        /// </summary>
        /// <param name="d">DatePicker that changed its DisplayDate.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnDisplayDateChanged(
                                DependencyObject d,
                                DependencyPropertyChangedEventArgs e)
        {
            // Only a change of month or year is pushed to the calendar, because the calendar shows
            // whole months. If the calendar adjusts the date, for example to stay inside its
            // display range, the adjusted value is copied back here. That copy-back raises this
            // handler once more, and the second pass stops because the year and month then match.
            var datePicker = d as DateTimePicker;
            if (datePicker.calendar != null)
            {
                if (DateTimeHelper.CompareYearMonth(
                        datePicker.calendar.DisplayDate,
                        (DateTime)e.NewValue) != 0)
                {
                    datePicker.calendar.DisplayDate = datePicker.DisplayDate;
                    if (DateTime.Compare(
                            datePicker.calendar.DisplayDate,
                            datePicker.DisplayDate) != 0)
                    {
                        datePicker.DisplayDate = datePicker.calendar.DisplayDate;
                    }
                }
            }
        }

        /// <summary>
        /// Identifies the DisplayDateEnd dependency property.
        /// </summary>
        /// <returns>The identifier for the DisplayDateEnd dependency property.</returns>
        public static readonly DependencyProperty DisplayDateEndProperty =
            DependencyProperty.Register(
                "DisplayDateEnd",
                typeof(DateTime?),
                typeof(DateTimePicker),
                new PropertyMetadata(OnDisplayDateEndChanged));

        /// <summary>
        /// Gets or sets the last date to be displayed.
        /// </summary>
        /// <returns>The last month that will be displayed by the calendar.</returns>
        [TypeConverter(typeof(DateTimeTypeConverter))]
        public DateTime? DisplayDateEnd
        {
            get { return (DateTime?)GetValue(DisplayDateEndProperty); }
            set { SetValue(DisplayDateEndProperty, value); }
        }
        /// <summary>
        /// DisplayDateEnd PropertyChanged handler.
        /// </summary>
        /// <param name="d">DatePicker that changed its DisplayDateEnd.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnDisplayDateEndChanged(
                                DependencyObject d,
                                DependencyPropertyChangedEventArgs e)
        {
            // The calendar may adjust the end date it is given. The adjusted value is copied back
            // only when both values are non-null, so clearing the end date is never overwritten.
            var datePicker = d as DateTimePicker;
            if (datePicker.calendar == null)
            {
                return;
            }
            datePicker.calendar.DisplayDateEnd = datePicker.DisplayDateEnd;
            if (datePicker.calendar.DisplayDateEnd != null)
            {
                if (datePicker.DisplayDateEnd != null)
                {
                    if (DateTime.Compare(
                                (DateTime)datePicker.calendar.DisplayDateEnd,
                                (DateTime)datePicker.DisplayDateEnd) != 0)
                    {
                        datePicker.DisplayDateEnd = datePicker.calendar.DisplayDateEnd;
                    }
                }
            }
        }

        /// <summary>
        /// Identifies the DisplayDateStart dependency property.
        /// </summary>
        /// <returns>The identifier for the DisplayDateStart dependency property.</returns>
        public static readonly DependencyProperty DisplayDateStartProperty =
            DependencyProperty.Register(
                "DisplayDateStart",
                typeof(DateTime?),
                typeof(DateTimePicker),
                new PropertyMetadata(OnDisplayDateStartChanged));

        /// <summary>
        /// Gets or sets the first date to be displayed.
        /// </summary>
        /// <returns>The first month that will be displayed by the calendar.</returns>
        [TypeConverter(typeof(DateTimeTypeConverter))]
        public DateTime? DisplayDateStart
        {
            get { return (DateTime?)GetValue(DisplayDateStartProperty); }
            set { SetValue(DisplayDateStartProperty, value); }
        }
        /// <summary>
        /// DisplayDateStart PropertyChanged handler.
        /// </summary>
        /// <param name="d">DatePicker that changed its DisplayDateStart.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnDisplayDateStartChanged(
                                DependencyObject d,
                                DependencyPropertyChangedEventArgs e)
        {
            // Same rule as DisplayDateEnd: the calendar's adjusted start date wins, and a null
            // start date is left as set.
            var datePicker = d as DateTimePicker;
            if (datePicker.calendar == null)
            {
                return;
            }
            datePicker.calendar.DisplayDateStart = datePicker.DisplayDateStart;
            if (datePicker.calendar.DisplayDateStart != null)
            {
                if (datePicker.DisplayDateStart != null)
                {
                    if (DateTime.Compare(
                                (DateTime)datePicker.calendar.DisplayDateStart,
                                (DateTime)datePicker.DisplayDateStart) != 0)
                    {
                        datePicker.DisplayDateStart = datePicker.calendar.DisplayDateStart;
                    }
                }
            }
        }

        /// <summary>
        /// Identifies the DatePicker.FirstDayOfWeek dependency property.
        /// </summary>
        public static readonly DependencyProperty FirstDayOfWeekProperty =
            DependencyProperty.Register(
                "FirstDayOfWeek",
                typeof(DayOfWeek),
                typeof(DateTimePicker),
                new PropertyMetadata(OnFirstDayOfWeekChanged));
        /// <summary>
        /// Gets or sets the first day which is shown in the Calendar.
        /// </summary>
        /// <returns>
        /// The first day of the week that is shown in 
        /// the calendar when it is first displayed.
        /// </returns>
        public DayOfWeek FirstDayOfWeek
        {
            get { return (DayOfWeek)GetValue(FirstDayOfWeekProperty); }
            set { SetValue(FirstDayOfWeekProperty, value); }
        }

        /// <summary>
        /// FirstDayOfWeek property changed handler.
        /// </summary>
        /// <param name="d">DatePicker that changed the FirstDayOfWeek.</param>
        /// <param name="e">DependencyPropertyChangedEventArgs.</param>
        private static void OnFirstDayOfWeekChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var datePicker = d as DateTimePicker;
            if (datePicker.calendar != null)
            {
                datePicker.calendar.FirstDayOfWeek = datePicker.FirstDayOfWeek;
            }
        }

        /// <summary>
        /// Occurs when the System.Windows.Controls.Primitives.Popup.IsOpen property becomes true, and the DatePicker drop down is open.
        /// </summary>
        protected override void OnIsDropDownOpenChanged(bool isDropDownOpen)
        {
            // Each time the drop-down opens or closes, the calendar returns to month view, so a
            // year or decade view is not kept the next time it opens. CalendarClosed is raised
            // only while the popup has a child. Note that calendar is dereferenced here without a
            // null check.
            base.OnIsDropDownOpenChanged(isDropDownOpen);
            if (this.popup != null)
            {
                if (this.popup.Child != null)
                {
                    if (this.calendar.DisplayMode != CalendarMode.Month)
                    {
                        this.calendar.DisplayMode = CalendarMode.Month;
                    }
                    if (!isDropDownOpen)
                    {
                        this.OnCalendarClosed(new RoutedEventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Called when IsEnabled property is change.
        /// </summary>
        private void OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            this.UpdateDisabledVisual();
        }

        /// <summary>
        /// Identifies the DatePicker.IsTodayHighlighted dependency property.
        /// </summary>
        public static readonly DependencyProperty IsTodayHighlightedProperty =
            DependencyProperty.Register(
                "IsTodayHighlighted",
                typeof(bool),
                typeof(DateTimePicker),
                new PropertyMetadata(true, OnIsTodayHighlightedChanged));

        /// <summary>
        /// Gets or sets a value that indicates whether to outline today's date in the 
        /// System.Windows.Controls.Calendar.
        /// </summary>
        /// <returns>
        /// true if calendar days that are set to today's date are outlined; otherwise, false. The default is true.
        /// </returns>
        public bool IsTodayHighlighted
        {
            get { return (bool)GetValue(IsTodayHighlightedProperty); }
            set { SetValue(IsTodayHighlightedProperty, value); }
        }
        /// <summary>
        /// IsTodayHighlighted property changed handler.
        /// </summary>
        /// <param name="d">DatePicker that changed IsTodayHighlighted.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnIsTodayHighlightedChanged(
                            DependencyObject d,
                            DependencyPropertyChangedEventArgs e)
        {
            var datePicker = d as DateTimePicker;
            if (datePicker.calendar != null)
            {
                datePicker.calendar.IsTodayHighlighted = datePicker.IsTodayHighlighted;
            }
        }

        /// <summary>
        /// Updates the visuals for IsEnabled.
        /// </summary>
        private void UpdateDisabledVisual()
        {
            if (!this.IsEnabled)
            {
                VisualStateManager.GoToElementState(this, "Disabled", true);
            }
            else
            {
                VisualStateManager.GoToElementState(this, "Normal", true);
            }
        }


        /// <summary>
        /// Identifies the SelectedDate dependency property.
        /// </summary>
        /// <returns>
        /// The identifier for the SelectedDate dependency property.
        /// </returns>
        public static readonly DependencyProperty SelectedDateProperty =
            DependencyProperty.Register(
                "SelectedDate",
                typeof(DateTime?),
                typeof(DateTimePicker),
                new PropertyMetadata(OnSelectedDateChanged));

        /// <summary>
        /// Gets or sets the date currently selected in a DatePicker.
        /// </summary>
        /// <returns>
        /// The DateTime representing the logical date selected in the DatePicker.
        /// </returns>
        [TypeConverter(typeof(DateTimeTypeConverter))]
        public DateTime? SelectedDate
        {
            get { return (DateTime?)GetValue(SelectedDateProperty); }
            set { SetValue(SelectedDateProperty, value); }
        }

        /// <summary>
        /// SelectedDate property changed handler.
        /// </summary>
        /// <param name="d">DatePicker that changed SelectedDate.</param>
        /// <param name="e">Event arguments.</param>
        private static void OnSelectedDateChanged(
                            DependencyObject d,
                            DependencyPropertyChangedEventArgs e)
        {
            // The old and new values are wrapped as collections of zero or one date, so a
            // selection cleared to null reaches listeners as an empty collection.
            var dataCollectionNew = new Collection<DateTime>();
            var dataCollectionOld = new Collection<DateTime>();
            var datePicker = d as DateTimePicker;

            var newdate = (DateTime?)e.NewValue;
            var olddate = (DateTime?)e.OldValue;

            if (newdate.HasValue)
            {
                dataCollectionNew.Add(newdate.Value);
            }

            if (olddate.HasValue)
            {
                dataCollectionOld.Add(olddate.Value);
            }
            if (datePicker.dateTimeEditor != null)
            {
                // While changeFromEditor is set, the value came from the editor itself, so it is
                // not written back. Writing it back could re-enter the editor while it is still
                // handling its own change.
                if (newdate != datePicker.dateTimeEditor.Value && !datePicker.changeFromEditor)
                {
                    datePicker.dateTimeEditor.Value = newdate;
                }
            }
            if (datePicker.calendar != null)
            {
                // The value is pushed to the calendar only when it differs.
                // Calendar_SelectedDatesChanged writes back into SelectedDate, so an unconditional
                // push would start another round.
                if (newdate != datePicker.calendar.SelectedDate)
                {
                    datePicker.calendar.SelectedDate = newdate;
                }
            }
            // SelectedDateChanged is raised whether the new value is a date or null. Only a real
            // date moves the shown month. For example, picking 3 May while April is shown sets
            // DisplayDate to 3 May.
            if (datePicker.SelectedDate.HasValue)
            {
                var val = datePicker.SelectedDate.Value;
                datePicker.settingSelectedDate = true;
                datePicker.settingSelectedDate = false;
                datePicker.OnDateSelected(
                    new DateTimePickerSelectionChangedEventArgs(dataCollectionOld, dataCollectionNew));
                if (datePicker.calendar != null)
                {
                    if (val.Month != datePicker.DisplayDate.Month || val.Year != datePicker.DisplayDate.Year)
                    {
                        datePicker.DisplayDate = val;
                    }
                }

            }
            else
            {
                datePicker.settingSelectedDate = true;
                datePicker.settingSelectedDate = false;
                datePicker.OnDateSelected(
                    new DateTimePickerSelectionChangedEventArgs(dataCollectionOld, dataCollectionNew));
            }
        }


        /// <summary>
        /// Keeps the popup's default placement.
        /// </summary>
        protected override void CalculatePopupBounds()
        {
            // don't do anything here, so the Popup's normal horizontal
            // placement and automatic flipping functionality is enabled
        }

        /// <summary>
        /// DatePicker.Popup.Closed event handler.
        /// </summary>
        /// <param name="sender">DatePicker.Popup.</param>
        /// <param name="e">Event arguments.</param>
        private void popup_Closed(object sender, EventArgs e)
        {
            this.IsDropDownOpen = false;
            // Records the close time. DropDownButton_Click ignores clicks for a short time after
            // this, so the click that closes the popup does not reopen it at once.
            closedTime = DateTime.Now;
        }
        DateTime closedTime;


        /// <summary>
        /// Invoked whenever application code or internal processes (such as a
        /// rebuilding layout pass) call ApplyTemplate.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The calendar must be fetched before BlackoutDates is read from it, or the next line
            // fails with a null calendar. DisplayDate is reset to today each time the template is
            // applied.
            base.OnApplyTemplate();
            this.InitializeCalendar();
            DisplayDate = DateTime.Today;
            BlackoutDates = calendar.BlackoutDates;
            if (popup != null)
            {
                popup.PlacementTarget = this;
                popup.Placement = PlacementMode.Bottom;
                // OnApplyTemplate can run more than once. The popup and editor handlers are added
                // again on each run, but only the button's Click handler is removed first.
                popup.Closed += new EventHandler(popup_Closed);
            }
            if (dropDownButton != null)
            {
                dropDownButton.Click -= new RoutedEventHandler(
                                                    this.DropDownButton_Click);
            }

            dropDownButton = this.GetTemplateChild("Button") as Button;
            if (dropDownButton != null)
            {
                dropDownButton.Click
                    += new RoutedEventHandler(this.DropDownButton_Click);
                dropDownButton.IsTabStop = false;
                if (dropDownButton.Content == null)
                {
                    dropDownButton.Content = "DropDownName";
                }
            }
            // The editor must exist in the template. It takes the culture, pattern and format
            // stored before the template was applied, then its value. With no selected date it
            // shows today, and the ValueChanged handler is attached only after this, so today is
            // not copied into SelectedDate at this point.
            dateTimeEditor = this.GetTemplateChild("TextBox") as DateTimeEditor;
            if (this.cultureInfo != null)
            {
                dateTimeEditor.Culture = this.cultureInfo;
            }
            dateTimeEditor.DefaultDateTimeFormat = this.defaultPattern;
            if (!string.IsNullOrEmpty(formatValue))
            {
                dateTimeEditor.FormatValue = formatValue;
            }
            if (SelectedDate.HasValue)
            {
                dateTimeEditor.Value = new DateTime?(this.SelectedDate.Value);
            }
            else
            {
                dateTimeEditor.Value = DateTime.Today.Date;
            }
            dateTimeEditor.ValueChanged += new EventHandler<DateTimeValueEventArgs>(dateTimeEditor_ValueChanged);
            upButton = this.GetTemplateChild(ElementUpButton) as RepeatButton;
            downButton = this.GetTemplateChild(ElementDownButton) as RepeatButton;
            timepickerLayout = this.GetTemplateChild("TimePickerLayout") as Grid;
            ChangeState(true);
            if (upButton != null)
            {
                upButton.Click += new RoutedEventHandler(upButton_Click);

            }
            if (downButton != null)
            {
                downButton.Click += new RoutedEventHandler(downButton_Click);
            }
            dateTimeEditor.LostFocus += new RoutedEventHandler(dateTimeEditor_LostFocus);
        }

        void popUp_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        void dateTimeEditor_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void downButton_Click(object sender, RoutedEventArgs e)
        {
            this.dateTimeEditor.SpinDown();
        }

        private void upButton_Click(object sender, RoutedEventArgs e)
        {
            this.dateTimeEditor.SpinUp();
        }

        /// <summary>
        /// Shows either the spin buttons or the drop-down button, never both. Does nothing until
        /// both template parts exist.
        /// </summary>
        public void ChangeState(bool useTransitions)
        {
            if (timepickerLayout == null)
            {
                return;
            }
            if (dropDownButton == null)
            {
                return;
            }
            if (this.ShowUpDown)
            {
                timepickerLayout.Visibility = Visibility.Visible;
                dropDownButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                timepickerLayout.Visibility = Visibility.Collapsed;
                dropDownButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Copies the editor's value into SelectedDate.
        /// </summary>
        private void dateTimeEditor_ValueChanged(object sender, DateTimeValueEventArgs e)
        {
            // The flag stops OnSelectedDateChanged from writing the same value back into the
            // editor. It is cleared after the call returns, so it covers only this assignment.
            changeFromEditor = true;
            this.SelectedDate = this.dateTimeEditor.Value;
            changeFromEditor = false;
        }

        /// <summary>
        /// Returns a string representation of the SelectedDate property of the DatePicker.
        /// </summary>
        /// <returns>
        /// The string representation of the SelectedDate property of the DatePicker.
        /// </returns>
        public override string ToString()
        {
            if (SelectedDate != null)
            {
                return SelectedDate.Value.ToString(DateTimeHelper.GetCurrentDateFormat());
            }
            else
            {
                return string.Empty;
            }
        }



        /// <summary>
        /// CalendarDayButton.MouseUp event handler.
        /// </summary>
        /// <param name="sender">Source of the Event.</param>
        /// <param name="e">Event Arguments.</param>
        private void Calendar_DayButtonMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.IsDropDownOpen = false;
        }

        /// <summary>
        /// DatePicker.Calendar.DisplayDateChanged event handler.
        /// Fixes the DisplayDate to be the VisibleDate since only month and year are read.
        /// </summary>
        /// <param name="sender">DatePicker.Calendar.</param>
        /// <param name="e">The CalendarDateChangedEventArgs.</param>
        private void Calendar_DisplayDateChanged(object sender, CalendarDateChangedEventArgs e)
        {
            // The calendar reports month navigation here. SetValue feeds it into
            // OnDisplayDateChanged, and since the year and month already match, that handler stops
            // there.
            if (e.AddedDate != this.DisplayDate)
            {
                this.SetValue(DisplayDateProperty, e.AddedDate.Value);
            }
        }

        /// <summary>
        /// DatePicker.Calendar.KeyDown event handler.
        /// </summary>
        /// <param name="sender">DatePicker.Calendar</param>
        /// <param name="e">Event Arguments.</param>
        private void Calendar_KeyDown(object sender, KeyEventArgs e)
        {
            var currentCalendar = sender as System.Windows.Controls.Calendar;

            if (!e.Handled)
            {
                // Return, Space and Escape close the popup only in month view. In year or decade
                // view the calendar keeps these keys for moving between views. Escape also
                // restores the date that was selected when the popup opened.
                if (e.Key == Key.Return ||
                    e.Key == Key.Space ||
                    e.Key == Key.Escape)
                {
                    if (currentCalendar.DisplayMode == CalendarMode.Month)
                    {
                        this.IsDropDownOpen = false;
                        if (e.Key == Key.Escape)
                        {
                            this.SelectedDate = this.onOpenSelectedDate;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DatePicker.Calendar.MouseLeftButtonDown input event handler.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Mouse left button event data.</param>
        private void Calendar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the press as handled, so a click inside the calendar does not bubble up to the
            // picker.
            e.Handled = true;
        }

        /// <summary>
        /// DatePicker.Calendar.SelectedDatesChanged event handler.
        /// </summary>
        /// <param name="sender">The sender DatePicker.Calendar.</param>
        /// <param name="e">SelectionChangedEventArgs.</param>
        private void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {

            // A single-date calendar reports at most one added date. An empty AddedItems means the
            // selection was cleared, so SelectedDate becomes null and the popup stays open. A real
            // pick closes it.
            if (e.AddedItems.Count > 0)
            {
                if (this.SelectedDate != null)
                {
                    if (DateTime.Compare(
                            (DateTime)(e.AddedItems[0]),
                            (DateTime)this.SelectedDate) == 0)
                    {
                        // do nothing, since dates are the same
                    }
                    else
                    {
                        this.SelectedDate = (DateTime?)e.AddedItems[0];
                    }
                }
            }
            if (e.AddedItems.Count == 0)
            {
                this.SelectedDate = null;
                return;
            }
            if (this.SelectedDate == null)
            {
                if (e.AddedItems.Count > 0)
                {
                    this.SelectedDate = (DateTime?)e.AddedItems[0];
                }
            }
            this.IsDropDownOpen = false;
        }

        /// <summary>
        /// Calendar.SizeChanged event handler.
        /// </summary>
        /// <param name="sender">DatePicker sender</param>
        /// <param name="e">SizeChangedEventArgs e</param>
        private void Calendar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.SetPopUpPosition();
        }

        /// <summary>
        /// Called before the LostFocus event occurs.
        /// </summary>
        /// <param name="sender">DatePicker that is losing focus.</param>
        /// <param name="e">Event arguments.</param>
        private void DatePicker_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// GotFocus event handler.
        /// </summary>
        /// <param name="sender">DatePicker that has focus.</param>
        /// <param name="e">Event args.</param>
        private void DatePicker_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Keeps only the year and month. For example, 17 Mar 2021 14:05 becomes 1 Mar 2021 00:00.
        /// </summary>
        private static DateTime DiscardDayTime(DateTime d)
        {
            int year = d.Year;
            int month = d.Month;
            return new DateTime(year, month, 1, 0, 0, 0);
        }

        /// <summary>
        /// Drops the time part and keeps null as null. For example, 17 Mar 2021 14:05 becomes 17
        /// Mar 2021 00:00.
        /// </summary>
        private static DateTime? DiscardTime(DateTime? d)
        {
            System.DateTime? result;
            System.DateTime value;
            if (d.HasValue)
            {
                value = d.GetValueOrDefault();
                result = new DateTime?(new System.DateTime(value.Year, value.Month, value.Day, 0, 0, 0));
            }
            else
            {
                result = null;
            }
            return result;
        }

        /// <summary>
        /// Handle the DropDown Button's Click routed event, that is raised when the user clicks the Button.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event information about how the routed event was handled.</param>
        private void DropDownButton_Click(object sender, RoutedEventArgs e)
        {
            // Clicks within 300 ms of the popup closing are ignored, so the mouse-down that closed
            // the popup does not reopen it.
            var span = DateTime.Now - closedTime;
            if (span.TotalMilliseconds < 300)
            {
                return;
            }
            this.HandlePopUp();
        }

        private void HandlePopUp()
        {
            if (this.IsDropDownOpen)
            {
                this.IsDropDownOpen = false;
            }
            else
            {
                // Opening first runs SetSelectedDate, so empty editor text clears SelectedDate
                // before the calendar shows.
                ProcessTextBox();
            }
        }

        /// <summary>
        /// Gets references to parts in the template
        /// And hooks up events for them.
        /// </summary>
        private void InitializeCalendar()
        {
            calendar = this.GetTemplateChild("MonthCalendar") as System.Windows.Controls.Calendar;
            if (calendar != null)
            {
                calendar.DisplayDateChanged += new EventHandler<CalendarDateChangedEventArgs>(Calendar_DisplayDateChanged);
                calendar.SelectedDatesChanged += new EventHandler<SelectionChangedEventArgs>(Calendar_SelectedDatesChanged);
                calendar.MouseLeftButtonDown += new MouseButtonEventHandler(Calendar_MouseLeftButtonDown);
                calendar.KeyDown += new KeyEventHandler(Calendar_KeyDown);
                // The picker holds one date, so the calendar is limited to a single selection.
                // Calendar_SelectedDatesChanged relies on this when it reads only AddedItems[0].
                calendar.SelectionMode = CalendarSelectionMode.SingleDate;
                calendar.SizeChanged += new SizeChangedEventHandler(Calendar_SizeChanged);
                calendar.IsTabStop = true;
                calendar.FirstDayOfWeek = this.FirstDayOfWeek;
                calendar.IsTodayHighlighted = this.IsTodayHighlighted;
                calendar.DisplayDateStart = this.DisplayDateStart;
                calendar.DisplayDateEnd = this.DisplayDateEnd;
                if (this.CalendarStyle != null && calendar.Style == null)
                {
                    calendar.Style = this.CalendarStyle;
                }
                if (this.SelectedDate != calendar.SelectedDate)
                {
                    calendar.SelectedDate = this.SelectedDate;
                }
            }
        }

        /// <summary>
        /// Calculated the inverse matrix.
        /// </summary>
        /// <param name="matrix">The matrix.</param>
        /// <returns></returns>
        private static bool InvertMatrix(
                    ref System.Windows.Media.Matrix matrix)
        {
            // This inverts a 2x2 affine matrix with its offsets. A determinant of zero means no
            // inverse, and the matrix is then left unchanged. For example, a scale of 2 inverts to
            // 0.5, and an offset of 10 inverts to -5.
            double determinant = matrix.M11 * matrix.M22
                            - matrix.M12 * matrix.M21;

            if (determinant == 0.0)
            {
                return false;
            }

            // The matrix is copied first because each new entry is computed from the original
            // values, not from entries already overwritten.
            System.Windows.Media.Matrix original = matrix;
            matrix.M11 = original.M22 / determinant;
            matrix.M12 = (-1 * original.M12) / determinant;
            matrix.M21 = (-1 * original.M21) / determinant;
            matrix.M22 = original.M11 / determinant;
            matrix.OffsetX = (original.OffsetY * original.M21
                            - original.OffsetX * original.M22) / determinant;
            matrix.OffsetY = (original.OffsetX * original.M12
                            - original.OffsetY * original.M11) / determinant;

            return true;
        }

        /// <summary>
        /// Called to indicate that the Calendar control of a DatePicker has closed.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        private void OnCalendarClosed(RoutedEventArgs e)
        {
            if (this.CalendarClosed != null)
            {
                this.CalendarClosed(this, e);
            }
        }

        /// <summary>
        /// Called to indicate that the Calendar control of a DatePicker has opened.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        private void OnCalendarOpened(RoutedEventArgs e)
        {
            if (this.CalendarOpened != null)
            {
                this.CalendarOpened(this, e);
            }
        }

        /// <summary>
        ///  Called before the DateSelected event occurs.
        /// </summary>
        /// <param name="e">Event data for the event.</param>
        protected internal virtual void OnDateSelected(DateTimePickerSelectionChangedEventArgs e)
        {
            if (this.SelectedDateChanged != null)
            {
                this.SelectedDateChanged(this, e);
            }
        }

        /// <summary>
        /// Open the popup list.
        /// </summary>
        private void OpenDropDown()
        {
            OpenPopUp();

            this.OnCalendarOpened(new RoutedEventArgs());
        }

        /// <summary>
        /// Open the popup list.
        /// </summary>
        private void OpenPopUp()
        {

            // The popup opens only when the application has a main window. The selected date is
            // saved first so that Escape can restore it.
            var window = Application.Current != null ? Application.Current.MainWindow : null;
            if (window != null)
            {
                this.onOpenSelectedDate = this.SelectedDate;
                this.popup.IsOpen = true;
            }
        }

        /// <summary>
        /// Handle the MouseLeftButtonDownEvent event.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event information about how the routed event was handled.</param>
        private void OutsidePopupCanvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.IsDropDownOpen = false;
        }

        /// <summary>
        /// Process KeyDown event for the DatePicker textbox.
        /// </summary>
        /// <param name="e">The KeyEventArgs that contains the event data.</param>
        /// <returns>True if the event was handled; false otherwise.</returns>
        private bool ProcessDatePickerKey(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    this.SetSelectedDate();
                    return true;

                case Key.Down:
                    // Ctrl+Down toggles the popup. A plain Down is also reported as handled, so
                    // the key does not move on to other handlers.
                    if ((Keyboard.Modifiers & ModifierKeys.Control) ==
                             ModifierKeys.Control)
                    {
                        this.HandlePopUp();
                    }
                    return true;
            }
            return false;
        }

        private void ProcessTextBox()
        {
            this.SetSelectedDate();
            this.IsDropDownOpen = true;
        }


        /// <summary>
        /// Looks up the hosting window of the control.
        /// </summary>
        private void SetPopUpPosition()
        {
            if (calendar != null)
            {
                if (Application.Current != null)
                {
                    Window window = UIHelper.FindVisualParent<Window>(this);
                }
            }
        }

        private void SetSelectedDate()
        {
            if (this.dateTimeEditor != null)
            {
                // Non-empty text is left to the editor to parse. Only empty text clears the
                // selected date.
                if (!string.IsNullOrEmpty(dateTimeEditor.Text))
                {
                    return;
                }
                if (this.SelectedDate != null)
                {
                    this.SelectedDate = null;
                }
            }
        }


        /// <summary>
        /// Helper method to set the text box value.
        /// </summary>
        /// <param name="value">DateTime value.</param>
        /// <returns>Always null.</returns>
        private DateTime? SetTextBoxValue(DateTime value)
        {
            return null;
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            this.IsDropDownOpen = false;
        }

        /// <summary>
        /// TextBox.KeyDown event handler.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!e.Handled)
            {
                e.Handled = ProcessDatePickerKey(e);
            }
        }
        /// <summary>
        /// Gets or sets the format string used to display the value.
        /// </summary>
        [Description("Gets or sets a mask expression.")]
        [DefaultValue("d")]
        [Category("Behavior")]
        public string FormatValue
        {
            // Before the template is applied, the getter returns "d" or the defaults, not the
            // stored value. The stored value is applied to the editor in OnApplyTemplate.
            get
            {
                if (this.dateTimeEditor == null)
                {
                    return "d";
                }
                return this.dateTimeEditor.FormatValue;
            }
            set
            {
                if (this.dateTimeEditor != null)
                {
                    if (value != this.dateTimeEditor.FormatValue)
                    {
                        this.dateTimeEditor.FormatValue = value;
                    }
                }
                formatValue = value;
            }
        }
        [DefaultValue("")]
        [Category("Behavior")]
        public CultureInfo Culture
        {
            // Returns the current culture until an editor exists. The value set here is kept and
            // passed to the editor when the template is applied.
            get
            {
                if (dateTimeEditor == null)
                {
                    return CultureInfo.CurrentCulture;
                }
                return dateTimeEditor.Culture;
            }
            set
            {
                if (dateTimeEditor != null)
                {
                    dateTimeEditor.Culture = value;
                }
                cultureInfo = value;
            }
        }
        [Description(" Gets or sets the default date time format.")]
        [Category("Behavior")]
        public DefaultDateTimePatterns DefaultDateTimeFormat
        {
            // Reports ShortDatePattern before the editor exists, though the stored default is
            // Custom until set.
            get
            {
                if (this.dateTimeEditor == null)
                {
                    return DefaultDateTimePatterns.ShortDatePattern;
                }
                return dateTimeEditor.DefaultDateTimeFormat;
            }
            set
            {
                if (this.dateTimeEditor != null)
                {
                    dateTimeEditor.DefaultDateTimeFormat = value;
                }
                defaultPattern = value;
            }
        }
        public event EventHandler<DateTimePickerSelectionChangedEventArgs> SelectedDateChanged;

        /// <summary>
        /// Gets the DateTimeEditor.
        /// </summary>
        public DateTimeEditor DateTimeEditor
        {
            get { return dateTimeEditor; }
        }

        #region Events

        /// <summary>
        /// Occurs when the Calendar control of a DatePicker closes.
        /// </summary>
        public event RoutedEventHandler CalendarClosed;

        /// <summary>
        /// Occurs when the Calendar control of a DatePicker opens.
        /// </summary>
        public event RoutedEventHandler CalendarOpened;
        #endregion Events
    }
}
