using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// An editor of plain numbers, shown with the culture's group separators and
    /// <see cref="InputBase.DecimalPlaces"/> decimals ("n" format), a negative value with a
    /// leading minus sign. Digits typed in the integer part are inserted (a lone 0 is replaced);
    /// digits typed in the fraction overwrite, so the number of decimals stays. Delete and
    /// Backspace remove digits; a removed decimal is made up by a 0 at the end.
    /// </summary>
    [ToolboxItem(true)]
    public class NumberEditor : InputBase
    {
        public NumberEditor()
        {
            baseFormatString = "n";
            formatString = baseFormatString + DecimalPlaces;
            valueString = ToValueString(0m);
            ParseValue();
        }

        public override string SeparatorChar
        {
            get { return StringUtility.GetDecimalSeparator(CultureInfo); }
        }

        private int ValuePosition(int textPosition)
        {
            return StringUtility.GetSelectionInValue(textPosition, GetPureText(), SeparatorChar, HasSeparator);
        }

        private int TextPosition(int valuePosition)
        {
            return StringUtility.GetSelectionPositionFromValuePosition(valuePosition, GetPureText(), SeparatorChar, HasSeparator);
        }

        /// <summary>Applies a new value string, raising ValueChanging (which may cancel) and ValueChanged.</summary>
        private bool Apply(string newValueString, int caretValuePosition)
        {
            decimal before = Value;
            string beforeString = valueString;
            ValueString = newValueString;
            ParseValue();
            if (Value != before)
            {
                ValueChangingEditorEventArgs changing = new ValueChangingEditorEventArgs(Value);
                OnValueChanging(changing);
                if (changing.Cancel)
                {
                    ValueString = beforeString;
                    ParseValue();
                    return false;
                }
                OnValueChanged(new ValueChangedEditorEventArgs(Value));
            }
            SelectionLength = 0;
            SelectionStart = TextPosition(caretValuePosition);
            SaveState(EditorStateType.Insert);
            return true;
        }

        private void SaveFirstState(EditorStateType type)
        {
            if (manager.GetState() == null) SaveState(type);
        }

        public override void Insert(string insertion)
        {
            if (string.IsNullOrEmpty(insertion)) return;
            if (insertion == "-")
            {
                ParseValue();
                return;
            }
            foreach (char c in insertion)
                if (!char.IsDigit(c)) return;

            SaveFirstState(EditorStateType.Insert);
            LastValue = Value;
            string text = GetPureText();
            int position = ValuePosition(SelectionStart);
            int length = StringUtility.GetSelectionLengthInValue(SelectionStart, SelectionLength, text, SeparatorChar);
            string value = StringUtility.GetValueString(text, SeparatorChar, HasSeparator);
            if (value.Length == 0) value = valueString;
            if (length > 0)
            {
                value = RemoveKeepingPosition(value, ref position, length);
            }

            foreach (char digit in insertion)
            {
                int dot = value.IndexOf('.');
                int integerDigits = dot < 0 ? value.Length : dot;
                if (dot >= 0 && position > dot)
                {
                    // The fraction has a fixed length: a digit overwrites, past its end it is dropped.
                    if (position >= value.Length) break;
                    value = value.Substring(0, position) + digit + value.Substring(position + 1);
                    position++;
                }
                else if (integerDigits == 1 && value[0] == '0')
                {
                    // A lone zero is replaced by the first digit typed.
                    value = digit + value.Substring(1);
                    position = 1;
                }
                else
                {
                    if (integerDigits >= decimalPossibleChars - 1 - (value.Length - integerDigits)) break;
                    position = Math.Min(position, integerDigits);
                    value = value.Insert(position, digit.ToString());
                    position++;
                }
            }
            Apply(value, position);
        }

        /// <summary>Removes value characters and moves the position the way the removal shifts it.</summary>
        private static string RemoveKeepingPosition(string value, ref int position, int length)
        {
            string result = StringUtility.RemoveValueChars(value, position, length);
            // Integer digits before the position that were dropped as leading zeros shift it left.
            int dotBefore = value.IndexOf('.'), dotAfter = result.IndexOf('.');
            int intBefore = dotBefore < 0 ? value.Length : dotBefore;
            int intAfter = dotAfter < 0 ? result.Length : dotAfter;
            int removedInteger = 0;
            for (int i = position; i < Math.Min(position + length, intBefore); i++) removedInteger++;
            int shift = intAfter - (intBefore - removedInteger);
            position = Math.Max(0, Math.Min(result.Length, position + shift));
            return result;
        }

        public override void Delete()
        {
            if (IsReadOnly) return;
            SaveFirstState(EditorStateType.Delete);
            LastValue = Value;
            string text = GetPureText();
            int position = ValuePosition(SelectionStart);
            int length = StringUtility.GetSelectionLengthInValue(SelectionStart, SelectionLength, text, SeparatorChar);
            string value = StringUtility.GetValueString(text, SeparatorChar, HasSeparator);
            if (value.Length == 0) return;
            if (length == 0)
            {
                if (position >= value.Length) return;
                if (value[position] == '.')
                {
                    // Delete before the separator steps over it.
                    SelectionStart = TextPosition(position + 1);
                    return;
                }
                length = 1;
            }
            value = RemoveKeepingPosition(value, ref position, length);
            Apply(value, position);
        }

        public override void Backspace()
        {
            if (IsReadOnly) return;
            SaveFirstState(EditorStateType.Delete);
            LastValue = Value;
            string text = GetPureText();
            int position = ValuePosition(SelectionStart);
            int length = StringUtility.GetSelectionLengthInValue(SelectionStart, SelectionLength, text, SeparatorChar);
            string value = StringUtility.GetValueString(text, SeparatorChar, HasSeparator);
            if (value.Length == 0) return;
            if (length == 0)
            {
                if (position == 0) return;
                if (value[position - 1] == '.')
                {
                    // Backspace after the separator steps over it.
                    SelectionStart = TextPosition(position - 1);
                    return;
                }
                position--;
                length = 1;
            }
            value = RemoveKeepingPosition(value, ref position, length);
            Apply(value, position);
        }

        protected override void CtrlC()
        {
            if (SelectionLength > 0)
                Clipboard.SetText(SelectedText);
            base.CtrlC();
        }

        protected override void CtrlX()
        {
            base.CtrlX();
            CtrlC();
            if (SelectionLength > 0) Delete();
        }

        /// <summary>Pastes the digits of the clipboard text at the caret, replacing the selection.</summary>
        protected override void CtrlV()
        {
            string pasted = Clipboard.ContainsText() ? Clipboard.GetText() : null;
            if (!string.IsNullOrEmpty(pasted))
            {
                string digits = StringUtility.GetValueString(pasted, SeparatorChar, false);
                if (digits.Length > 0)
                    Insert(digits);
            }
            base.CtrlV();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            SaveState(EditorStateType.Selection);
        }
    }
}
