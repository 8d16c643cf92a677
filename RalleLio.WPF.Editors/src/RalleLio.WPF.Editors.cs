namespace RalleLio.WPF.Controls
{
    /// <summary>for internal use only</summary>
    public enum AnchorStyles
    {
        /// <summary>for internal use only</summary>
        Bottom = 2,
        /// <summary>for internal use only</summary>
        Left = 4,
        /// <summary>for internal use only</summary>
        None = 0,
        /// <summary>for internal use only</summary>
        Right = 8,
        /// <summary>for internal use only</summary>
        Top = 1
    }

    /// <summary>for internal use only</summary>
    public enum ButtonPosition
    {
        /// <summary>for internal use only</summary>
        Top,
        /// <summary>for internal use only</summary>
        Bottom,
        /// <summary>for internal use only</summary>
        Left,
        /// <summary>for internal use only</summary>
        Right
    }

    /// <summary>for internal use only</summary>
    public enum ColorPickerDisplayMode
    {
        /// <summary>for internal use only</summary>
        Default = 0,
        /// <summary>for internal use only</summary>
        RGB = 1,
        /// <summary>for internal use only</summary>
        ARGB = 2,
        /// <summary>for internal use only</summary>
        Html = 3
    }

    /// <summary>for internal use only</summary>
    public enum DateTimeItemType
    {
        /// <summary>for internal use only</summary>
        Year,
        /// <summary>for internal use only</summary>
        Month,
        /// <summary>for internal use only</summary>
        Day,
        /// <summary>for internal use only</summary>
        Minute,
        /// <summary>for internal use only</summary>
        Second,
        /// <summary>for internal use only</summary>
        Millisecond,
        /// <summary>for internal use only</summary>
        FORMAT_hh,
        /// <summary>for internal use only</summary>
        FORMAT_HH,
        /// <summary>for internal use only</summary>
        FORMAT_AMPM,
        /// <summary>for internal use only</summary>
        Character,
        /// <summary>for internal use only</summary>
        ReadOnly
    };

    /// <summary>for internal use only</summary>
    public enum DefaultDateTimePatterns
    {
        /// <summary>for internal use only</summary>
        RFC1123Pattern,
        /// <summary>for internal use only</summary>
        SortableDateTimePattern,
        /// <summary>for internal use only</summary>
        UniversalSortableDateTimePattern,
        /// <summary>for internal use only</summary>
        YearMonthPattern,
        /// <summary>for internal use only</summary>
        ShortDatePattern,
        /// <summary>for internal use only</summary>
        LongDatePattern,
        /// <summary>for internal use only</summary>
        ShortTimePattern,
        /// <summary>for internal use only</summary>
        LongTimePattern,
        /// <summary>for internal use only</summary>
        FullDateTimePattern,
        /// <summary>for internal use only</summary>
        MonthDayPattern,
        /// <summary>for internal use only</summary>
        Custom
    }

    /// <summary>for internal use only</summary>
    public enum EditorStateType
    {
        /// <summary>for internal use only</summary>
        Insert,
        /// <summary>for internal use only</summary>
        Delete,
        /// <summary>for internal use only</summary>
        Selection
    }

    /// <summary>for internal use only</summary>
    public enum EditorType
    {
        /// <summary>for internal use only</summary>
        Currency,
        /// <summary>for internal use only</summary>
        Number,
        /// <summary>for internal use only</summary>
        Percentage,
        /// <summary>for internal use only</summary>
        FixedPoint
    }

    /// <summary>for internal use only</summary>
    public enum ErrorProviderBlinkStyle
    {
        /// <summary>for internal use only</summary>
        BlinkIfDifferentError,
        /// <summary>for internal use only</summary>
        AlwaysBlink,
        /// <summary>for internal use only</summary>
        NeverBlink
    }

    /// <summary>for internal use only</summary>
    public enum ErrorProviderIconAlignment
    {
        /// <summary>for internal use only</summary>
        TopLeft,
        /// <summary>for internal use only</summary>
        TopRight,
        /// <summary>for internal use only</summary>
        MiddleLeft,
        /// <summary>for internal use only</summary>
        MiddleRight,
        /// <summary>for internal use only</summary>
        BottomLeft,
        /// <summary>for internal use only</summary>
        BottomRight
    }

    /// <summary>for internal use only</summary>
    public interface IDateTimeEditor
    {
        /// <summary>for internal use only</summary>
        DateTimeEditorFormatItem GetDateTimeItem();
        /// <summary>for internal use only</summary>
        string TextValue
        {
            // Only a getter is declared, so callers cannot assign the text directly. Through this
            // interface, the edited value changes only by way of InsertString, Up and Down, whose
            // bool results report whether each change took effect. GetTextValue returns the same
            // item as a long, for callers that need a number rather than the displayed string.
            get;
        }
        /// <summary>for internal use only</summary>
        bool InsertString(string inserted);
        /// <summary>for internal use only</summary>
        long GetTextValue();
        /// <summary>for internal use only</summary>
        bool Up();
        /// <summary>for internal use only</summary>
        bool Down();
    }

    /// <summary>for internal use only</summary>
    public interface IEditorBase
    {
        /// <summary>for internal use only</summary>
        event System.EventHandler<System.Windows.Input.KeyEventArgs> EditorKeyPressed;
        
    }

    /// <summary>for internal use only</summary>
    internal interface IFormatEditItem
    {
        /// <summary>for internal use only</summary>
        IDateTimeEditor SetItemEditor(System.DateTime editedDateTime);

        /// <summary>for internal use only</summary>
        System.DateTime SetItem(int offset, System.DateTime editedDateTime);
    }

    /// <summary>for internal use only</summary>
    public enum InsertType
    {
        /// <summary>for internal use only</summary>
        BeforeSeparator,
        /// <summary>for internal use only</summary>
        AfterSeparator
    }

    /// <summary>for internal use only</summary>
    public enum LayoutModes
    {
        /// <summary>for internal use only</summary>
        Vertical,
        /// <summary>for internal use only</summary>
        HorizontalWrap,
        /// <summary>for internal use only</summary>
        VerticalWrap,
        /// <summary>for internal use only</summary>
        Columns
    }

    /// <summary>for internal use only</summary>
    public enum LinkLabelMode
    {
        /// <summary>for internal use only</summary>
        SystemDefault,
        /// <summary>for internal use only</summary>
        AlwaysUnderline,
        /// <summary>for internal use only</summary>
        HoverUnderline,
        /// <summary>for internal use only</summary>
        NeverUnderline,
    }

    /// <summary>for internal use only</summary>
    [System.FlagsAttribute]
    public enum SpinDirections
    {
        /// <summary>for internal use only</summary>
        None = 0,
        /// <summary>for internal use only</summary>
        Increase = 1,
        /// <summary>for internal use only</summary>
        Decrease = 2,
    }

    /// <summary>for internal use only</summary>
    public enum SpinType
    {
        /// <summary>for internal use only</summary>
        None,
        /// <summary>for internal use only</summary>
        SpinDigit,
        /// <summary>for internal use only</summary>
        SpinValueBeforeDigit,
        /// <summary>for internal use only</summary>
        SpinDigitWithWrap
    }

    /// <summary>for internal use only</summary>
    public enum UpDownDirection
    {
        /// <summary>for internal use only</summary>
        Increase,
        /// <summary>for internal use only</summary>
        Decrease
    }

    /// <summary>for internal use only</summary>
    public delegate void ValueChangedEditorEventHandler(object sender, ValueChangedEditorEventArgs args);

    /// <summary>for internal use only</summary>
    public delegate void ValueChangingEditorEventHandler(object sender, ValueChangingEditorEventArgs args);

}
