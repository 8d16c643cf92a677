using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Base of the numeric editors (<see cref="CurrencyEditor"/>, <see cref="NumberEditor"/>,
    /// <see cref="PercentageEditor"/>): a text box whose text is the formatted
    /// <see cref="Value"/>. The typing, deleting and clipboard keys of the text box are taken
    /// over and passed to the editor's <see cref="Insert"/>, <see cref="Delete"/>,
    /// <see cref="Backspace"/>, <see cref="CtrlC"/>, <see cref="CtrlV"/>, <see cref="CtrlX"/>,
    /// <see cref="Undo"/> and <see cref="Redo"/>, which work on the value string: the digits of
    /// the absolute value with '.' as decimal separator (see <see cref="StringUtility"/>). The sign
    /// is kept apart in isLessThanZero and toggled with the '-' key.
    /// </summary>
    public class InputBase : TextBox, IEditorBase
    {
        /// <summary>The value; binds two-way and updates its source on every change.</summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(decimal), typeof(InputBase),
            new FrameworkPropertyMetadata(0m,
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuePropertyChanged,
                CoerceValueProperty, false, System.Windows.Data.UpdateSourceTrigger.PropertyChanged));

        /// <summary>The largest value the editor takes; larger values are lowered to it.</summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(decimal), typeof(InputBase),
            new PropertyMetadata(999999999999999999m, OnMaximumPropertyChanged));

        /// <summary>Format letter of the editor ("c", "n", "p"); formatString adds the decimal places.</summary>
        protected string baseFormatString = "n";
        protected string formatString = "n2";
        /// <summary>The value string; its length stays below this.</summary>
        protected int decimalPossibleChars;
        protected internal string valueString = "0";
        protected bool isLessThanZero;
        protected UndoRedoManager manager = new UndoRedoManager();

        private int decimalPlaces = 2;
        private CultureInfo cultureInfo = CultureInfo.CurrentCulture;
        private bool settingFromValueString;

        public event ValueChangedEditorEventHandler ValueChanged;
        public event ValueChangingEditorEventHandler ValueChanging;
        public event EventHandler<KeyEventArgs> EditorKeyPressed;

        static InputBase()
        {
            // The plain style of Themes/Generic.xaml (shared by every numeric editor).
            DefaultStyleKeyProperty.OverrideMetadata(typeof(InputBase), new FrameworkPropertyMetadata(typeof(InputBase)));
        }

        public InputBase()
        {
            decimalPossibleChars = PossibleChars(decimalPlaces);
            AllowDrop = false;
            IsUndoEnabled = false;
            CommandManager.AddPreviewExecutedHandler(this, OnPreviewCommandExecuted);
        }

        private static int PossibleChars(int decimals)
        {
            // Up to 18 integer digits, the decimals and the separator.
            return 19 + decimals + (decimals > 0 ? 1 : 0);
        }

        #region Properties

        /// <summary>Gets or sets the value.</summary>
        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        /// <summary>Gets or sets the largest value the editor takes.</summary>
        public decimal Maximum
        {
            get { return (decimal)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        /// <summary>Gets the value before the last edit.</summary>
        public decimal LastValue { get; protected set; }

        /// <summary>
        /// Gets or sets the value string; setting it sets <see cref="Value"/> (with the sign kept
        /// apart) but leaves the text to <see cref="ParseValue"/>.
        /// </summary>
        public string ValueString
        {
            get { return valueString; }
            set
            {
                valueString = value ?? string.Empty;
                decimal parsed;
                if (decimal.TryParse(valueString, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out parsed))
                {
                    decimal wanted = isLessThanZero ? -parsed : parsed;
                    settingFromValueString = true;
                    try { Value = wanted; }
                    finally { settingFromValueString = false; }
                    // A value above Maximum was lowered: the value string follows.
                    if (Value != wanted) valueString = ToValueString(Math.Abs(Value));
                }
            }
        }

        /// <summary>Gets or sets the number of decimal places shown and edited.</summary>
        public int DecimalPlaces
        {
            get { return decimalPlaces; }
            set
            {
                if (value < 0 || value > 10) throw new ArgumentOutOfRangeException("value");
                decimalPlaces = value;
                formatString = baseFormatString + value;
                decimalPossibleChars = PossibleChars(value);
                Reformat();
            }
        }

        /// <summary>Gets whether the value string has a decimal separator.</summary>
        public bool HasSeparator
        {
            get { return decimalPlaces > 0; }
        }

        /// <summary>Gets or sets the culture that formats the value.</summary>
        public CultureInfo CultureInfo
        {
            get { return cultureInfo; }
            set
            {
                cultureInfo = value ?? CultureInfo.CurrentCulture;
                Reformat();
            }
        }

        /// <summary>Gets the decimal separator shown in the text.</summary>
        public virtual string SeparatorChar
        {
            get { return cultureInfo.NumberFormat.NumberDecimalSeparator; }
        }

        #endregion

        #region Value and text

        private static object CoerceValueProperty(DependencyObject d, object baseValue)
        {
            decimal value = (decimal)baseValue;
            decimal maximum = ((InputBase)d).Maximum;
            return value > maximum ? maximum : value;
        }

        private static void OnMaximumPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }

        private static void OnValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            InputBase editor = (InputBase)d;
            if (editor.settingFromValueString) return;
            decimal value = (decimal)e.NewValue;
            editor.isLessThanZero = value < 0;
            editor.valueString = editor.ToValueString(Math.Abs(value));
            editor.ParseValue();
        }

        /// <summary>Writes an absolute value as a value string with the editor's decimal places.</summary>
        protected string ToValueString(decimal absoluteValue)
        {
            return Math.Round(absoluteValue, decimalPlaces, MidpointRounding.AwayFromZero)
                .ToString("F" + decimalPlaces, CultureInfo.InvariantCulture);
        }

        private void Reformat()
        {
            valueString = ToValueString(Math.Abs(Value));
            ParseValue();
        }

        /// <summary>
        /// Shows the value string in the text. The base formats it with formatString and puts a
        /// minus sign before a negative value; it returns false for an empty or too long value
        /// string.
        /// </summary>
        protected internal virtual bool ParseValue()
        {
            if (string.IsNullOrEmpty(valueString) || valueString.Length >= decimalPossibleChars)
                return false;
            if (!SetFormattedText()) return false;
            if (isLessThanZero && Text.Length > 0 && !Text.StartsWith(cultureInfo.NumberFormat.NegativeSign, StringComparison.Ordinal))
                Text = cultureInfo.NumberFormat.NegativeSign + Text;
            return true;
        }

        /// <summary>Sets the text to the value string formatted with formatString.</summary>
        protected virtual bool SetFormattedText()
        {
            decimal value;
            if (!decimal.TryParse(valueString, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
                return false;
            Text = string.Format(cultureInfo, "{0:" + formatString + "}", value);
            return true;
        }

        /// <summary>Gets the text in which the value characters are looked up.</summary>
        protected virtual string GetPureText()
        {
            return Text ?? string.Empty;
        }

        /// <summary>
        /// Removes the value characters [start, start + length) of the value string (see
        /// <see cref="StringUtility.RemoveValueChars"/>) and shows the result; the ValueChanging
        /// and ValueChanged events are raised only when raiseEvents is true.
        /// </summary>
        protected void RemoveRange(int start, int length, string value, string separator, bool raiseEvents)
        {
            if (length <= 0) return;
            decimal before = Value;
            ValueString = StringUtility.RemoveValueChars(value, start, length);
            ParseValue();
            if (raiseEvents && before != Value)
            {
                ValueChangingEditorEventArgs changing = new ValueChangingEditorEventArgs(Value);
                OnValueChanging(changing);
                if (changing.Cancel)
                {
                    Value = before;
                    return;
                }
                OnValueChanged(new ValueChangedEditorEventArgs(Value));
            }
        }

        /// <summary>Turns the sign; the value string stays.</summary>
        protected virtual void ToggleSign()
        {
            LastValue = Value;
            isLessThanZero = !isLessThanZero;
            int caret = SelectionStart;
            ValueString = valueString;
            ParseValue();
            ValueChangingEditorEventArgs changing = new ValueChangingEditorEventArgs(Value);
            OnValueChanging(changing);
            if (changing.Cancel)
            {
                Value = LastValue;
                return;
            }
            OnValueChanged(new ValueChangedEditorEventArgs(Value));
            SelectionStart = Math.Min(caret, Text.Length);
        }

        protected virtual void OnValueChanging(ValueChangingEditorEventArgs args)
        {
            ValueChangingEditorEventHandler handler = ValueChanging;
            if (handler != null) handler(this, args);
        }

        protected virtual void OnValueChanged(ValueChangedEditorEventArgs args)
        {
            ValueChangedEditorEventHandler handler = ValueChanged;
            if (handler != null) handler(this, args);
        }

        #endregion

        #region Editing operations (overridden by the editors)

        /// <summary>Inserts digits at the caret.</summary>
        public virtual void Insert(string insertion)
        {
        }

        /// <summary>Deletes the selection or the value character after the caret.</summary>
        public virtual void Delete()
        {
        }

        /// <summary>Deletes the selection or the value character before the caret.</summary>
        public virtual void Backspace()
        {
        }

        /// <summary>Returns to the previous saved state.</summary>
        public new virtual void Undo()
        {
            EditorState state = manager.Undo();
            if (state == null) return;
            Value = state.Value;
            SelectionStart = Math.Min(state.SelectionStart, Text.Length);
            SelectionLength = Math.Min(state.SelectionLength, Text.Length - SelectionStart);
        }

        /// <summary>Goes forward to the next saved state.</summary>
        public new virtual void Redo()
        {
            EditorState state = manager.Redo();
            if (state == null) return;
            Value = state.Value;
            SelectionStart = Math.Min(state.SelectionStart, Text.Length);
            SelectionLength = Math.Min(state.SelectionLength, Text.Length - SelectionStart);
        }

        /// <summary>Called for Ctrl+C after the editor copied; the base does nothing more.</summary>
        protected virtual void CtrlC()
        {
        }

        /// <summary>Called for Ctrl+V after the editor pasted; the base does nothing more.</summary>
        protected virtual void CtrlV()
        {
        }

        /// <summary>Called for Ctrl+X before the editor copies and deletes; the base does nothing more.</summary>
        protected virtual void CtrlX()
        {
        }

        /// <summary>Saves the current text, value and selection as an undo state.</summary>
        protected void SaveState(EditorStateType type)
        {
            EditorState state = new EditorState();
            state.SelectionStart = SelectionStart;
            state.SelectionLength = SelectionLength;
            state.StateType = type;
            state.Text = Text;
            state.Value = Value;
            manager.SaveChanges(state);
        }

        #endregion

        #region Input routing

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // The text box never edits its text itself.
            e.Handled = true;
            if (IsReadOnly || string.IsNullOrEmpty(e.Text)) return;
            string text = e.Text;
            if (text == "-" || text == cultureInfo.NumberFormat.NegativeSign)
            {
                ToggleSign();
                return;
            }
            if (HasSeparator && (text == SeparatorChar || text == "." || text == ","))
            {
                // The decimal separator moves the caret into the fraction.
                string pure = GetPureText();
                int dot = valueString.IndexOf('.');
                if (dot >= 0)
                {
                    SelectionLength = 0;
                    SelectionStart = StringUtility.GetSelectionPositionFromValuePosition(dot + 1, pure, SeparatorChar, HasSeparator);
                }
                return;
            }
            foreach (char c in text)
            {
                if (char.IsDigit(c)) Insert(c.ToString());
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            EventHandler<KeyEventArgs> handler = EditorKeyPressed;
            if (handler != null) handler(this, e);
            if (e.Handled) return;

            bool ctrl = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;
            switch (e.Key)
            {
                case Key.Back:
                    if (!IsReadOnly) Backspace();
                    e.Handled = true;
                    break;
                case Key.Delete:
                    if (!IsReadOnly) Delete();
                    e.Handled = true;
                    break;
                case Key.Space:
                    e.Handled = true;
                    break;
                case Key.C:
                case Key.Insert:
                    if (ctrl) { CopySelection(); e.Handled = true; }
                    break;
                case Key.V:
                    if (ctrl) { if (!IsReadOnly) CtrlV(); e.Handled = true; }
                    break;
                case Key.X:
                    if (ctrl) { if (!IsReadOnly) CtrlX(); e.Handled = true; }
                    break;
                case Key.Z:
                    if (ctrl) { if (!IsReadOnly) Undo(); e.Handled = true; }
                    break;
                case Key.Y:
                    if (ctrl) { if (!IsReadOnly) Redo(); e.Handled = true; }
                    break;
            }
            base.OnPreviewKeyDown(e);
        }

        private void CopySelection()
        {
            if (SelectionLength > 0) CtrlC();
        }

        /// <summary>Routes the clipboard and undo commands (context menu, key gestures) to the editor.</summary>
        private void OnPreviewCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy) { CopySelection(); e.Handled = true; }
            else if (e.Command == ApplicationCommands.Paste) { if (!IsReadOnly) CtrlV(); e.Handled = true; }
            else if (e.Command == ApplicationCommands.Cut) { if (!IsReadOnly) CtrlX(); e.Handled = true; }
            else if (e.Command == ApplicationCommands.Undo) { if (!IsReadOnly) Undo(); e.Handled = true; }
            else if (e.Command == ApplicationCommands.Redo) { if (!IsReadOnly) Redo(); e.Handled = true; }
            else if (e.Command == EditingCommands.Backspace || e.Command == EditingCommands.Delete
                     || e.Command == EditingCommands.DeleteNextWord || e.Command == EditingCommands.DeletePreviousWord)
            {
                e.Handled = true;
            }
        }

        #endregion
    }
}
