/*
 * Implements a text editor that shows a decimal value in the culture's currency format with
 * DecimalPlaces fraction digits, wrapping negative values in parentheses. Edits work on a plain
 * value string that uses '.' as its decimal point. Insert, Delete and Backspace map the caret from
 * the displayed text to a position in that string, change digits there, and call ParseValue to
 * reformat Text. Each edit raises ValueChanging, which rolls back through Undo when cancelled, and
 * then raises ValueChanged. EditorState snapshots saved in the shared manager are what Undo and
 * Redo restore, and the clipboard shortcuts reuse the same insert and delete paths.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using System.ComponentModel;
namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents a currency text box control. Displays numerical information in a currency format.
    /// </summary>
    [ToolboxItem(true)]
    public class CurrencyEditor : InputBase
    {
        /// <summary>
        /// Set while a backspace or a paste's delete runs, so that Delete(bool) does not move the
        /// caret past the decimal separator.
        /// </summary>
        private bool isBackSpace;
        /// <summary>
        /// Digits of the last copied selection, with the '.' removed by CtrlC.
        /// </summary>
        private string savedValueString = "";
        /// <summary>
        /// Initializes a new instance of the CurrencyEditor class.
        /// </summary>
        public CurrencyEditor()
            : base()
        {
            // The "c" standard format plus DecimalPlaces gives a specifier such as "c2" when
            // DecimalPlaces is 2. SetFormattedText uses it.
            this.baseFormatString = "c";
            this.formatString = this.baseFormatString + this.DecimalPlaces;
            InitialInitialization();
        }

        private void InitialInitialization()
        {
            bool res = false;
            string NullValue = "0";
            // Parses the starting value string, falling back to "0" when it is empty or the value
            // is zero, so that Text starts out formatted.
            res = SubsctractValueCharsUntilParseIsDone(res, NullValue);
        }

        /// <summary>
        /// Gets the decimal separator of the applied currency format.
        /// </summary>
        public override string SeparatorChar
        {
            get
            {
                return this.CultureInfo.NumberFormat.CurrencyDecimalSeparator;
            }
        }

        /// <summary>
        /// Calls ParseValue repeatedly and drops the last character of valueString after each
        /// failure. It stops on success, or when the string is empty or Value is zero, in which
        /// case NullValue is parsed instead. The loop always ends, because each failed pass
        /// shortens the string and an empty string takes the NullValue branch.
        /// </summary>
        private bool SubsctractValueCharsUntilParseIsDone(bool res, string NullValue)
        {
            while (!res)
            {
                res = ParseValue();
                bool shouldBreak = false;
                ParseEmptyValue(ref res, NullValue, ref shouldBreak);
                if (res)
                {
                    shouldBreak = true;
                }
                if (shouldBreak)
                {
                    break;
                }
                else
                {
                    this.valueString = this.valueString.Substring(0, this.valueString.Length - 1);
                }
            }
            return res;
        }

        private void ParseEmptyValue(ref bool res, string NullValue, ref bool shouldBreak)
        {
            // An empty string or a zero Value resets the string to NullValue and ends the loop,
            // whatever the parse result.
            if (this.valueString.Length == 0 || this.Value == 0)
            {
                this.valueString = NullValue;
                res = ParseValue();
                shouldBreak = true;
            }
        }

        /// <summary>
        /// The returned flag is decided by the length check in IsValueParsed, which compares
        /// valueString against decimalPossibleChars.
        /// </summary>
        private bool TryParse()
        {
            int digitsToSeparator = 0;
            bool tryParse = false;
            decimal tempValue;
            if (!decimal.TryParse(this.valueString, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out tempValue))
            {
                tryParse = false;
            }
            IsValueParsed(ref digitsToSeparator, ref tryParse);
            return tryParse;
        }

        /// <summary>
        /// Replaces the currency symbol with an equal number of 'X' characters. The returned text
        /// therefore keeps the same length, and its indexes still line up with Text.
        /// </summary>
        protected override string GetPureText()
        {
            string pureText = base.GetPureText();
            string sbl = CultureInfo.NumberFormat.CurrencySymbol;
            string pat = string.Empty;
            for (int i = 0; i < sbl.Length; i++)
            {
                pat += "X";
            }
            pureText = pureText.Replace(sbl, pat);
            return pureText;
        }

        /// <summary>
        /// Formats the value string into Text when it passes the length check, then adds or strips
        /// the surrounding parentheses according to isLessThanZero. The parentheses step is skipped
        /// only when the value string is empty. The method returns true only when formatting
        /// succeeded.
        /// </summary>
        protected internal override bool ParseValue()
        {
            bool res = false;
            bool tryParse = TryParse();
            
            if (tryParse)
            {
                if (string.IsNullOrEmpty(this.valueString))
                {
                    return res;
                }
                res = SetFormattedText();
            }
            if (this.isLessThanZero)
            {
                if (this.Text.Length > 0)
                {

                    // The parentheses are added only when not already present, so repeated calls
                    // do not nest them. For example, a formatted "5.00" becomes "(5.00)".
                    if (this.Text[0].ToString() != "(")
                    {
                        this.Text = this.Text.Insert(0, "(");
                        this.Text = this.Text.Insert(this.Text.Length, ")");
                    }
                }
            }
            else
            {
                if (this.Text.Length > 0)
                {
                    if (this.Text[0].ToString() == "(")
                    {
                        // Drops the first and last characters, which are the parentheses added by
                        // the branch above.
                        this.Text = this.Text.Substring(1);
                        this.Text = this.Text.Substring(0, this.Text.Length - 1);
                    }
                }
            }
            return res;
        }

        private void IsValueParsed(ref int digitsToSeparator, ref bool tryParse)
        {
            digitsToSeparator = StringUtility.GetDigitsToSeparator(digitsToSeparator, this.valueString);
            // Subtracting digitsToSeparator from both sides leaves 0 < decimalPossibleChars -
            // valueString.Length. The string therefore passes only while it is shorter than
            // decimalPossibleChars.
            if (digitsToSeparator < this.decimalPossibleChars - this.valueString.Length + digitsToSeparator)
            {
                tryParse = true;
            }
        }

        protected override bool SetFormattedText()
        {
            
            try
            {
                // For formatString "c2" the pattern is "{0:c2}". The value string is read with the
                // invariant culture because it uses '.', while the output uses the editor's
                // culture.
                string format = "{0:" + this.formatString + "}";
                decimal tempValue = decimal.Parse(this.valueString, System.Globalization.CultureInfo.InvariantCulture);
                this.Text = string.Format(this.CultureInfo, format, tempValue);
            }
            catch (Exception)
            {
                // A value string that does not parse as a decimal rolls back to the previous undo
                // state and reports failure.
                this.Undo();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Undoes the last user change done on the CurrencyEditor control.
        /// </summary>
        public override void Undo()
        {
            // A null state means the manager has nothing to undo. Otherwise, restoring Value and
            // the selection reapplies that snapshot.
            EditorState eState = this.manager.Undo();
            if (eState == null)
            {
                return;
            }
            this.Value = eState.Value;
            this.SelectionStart = eState.SelectionStart;
            this.SelectionLength = eState.SelectionLength;
        }

        /// <summary>
        /// Redoes changes done on currency editor control using undo operation.
        /// </summary>
        public override void Redo()
        {
            // Mirrors Undo. A null state leaves the editor unchanged.
            EditorState eState = this.manager.Redo();
            if (eState == null)
            {
                return;
            }
            this.Value = eState.Value;
            this.SelectionStart = eState.SelectionStart;
            this.SelectionLength = eState.SelectionLength;
        }

        /// <summary>
        /// Deletes a digit on a specified position.
        /// </summary>
        /// <param name="position">Specifies the position in the input of the digit to be deleted.</param>
        private void DeleteDigit(int position)
        {
            // Rebuilds the value string from the displayed text before indexing into it. Position
            // is therefore an index in that string, not in Text.
            this.ValueString = StringUtility.GetValueString(this.GetPureText(), this.SeparatorChar, this.HasSeparator);
            string res = this.ValueString;
            if (position >= res.Length || position < 0)
            {
                return;
            }
            char c = res[position];
            bool needFull = false;
            // Deleting at the '.' moves the target one place left, onto the last integer digit.
            if (c == '.')
            {
                position--;
            }
            InsertType type = StringUtility.GetInsertTypeByPositionInValue(position, this.SeparatorChar, this.GetPureText(), this.HasSeparator);
            decimal decVal = 0;

            if (decimal.TryParse(res, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decVal))
            {
                // Fixed threshold built from raw decimal parts. When the value is at or below it,
                // an integer digit is replaced by '0' instead of being removed.
                decimal val = new decimal(1410065407, 2, 0, false, (byte)10);

                if (decVal <= val)
                {
                    if (type == InsertType.BeforeSeparator)
                    {
                        needFull = true;
                    }
                }
            }


            // Positions classed as after the separator are overwritten with '0', so the fraction
            // keeps its length. For example, position 3 in "12.50" gives "12.00".
            if (type == InsertType.AfterSeparator)
            {
                needFull = true;
            }
            if (!needFull)
            {
                // Removal shortens the string. For example, position 0 in "123.00" gives "23.00".
                string begin = res.Substring(0, position);
                string end = res.Substring(position + 1);
                string newV = begin + end;
                ValueString = newV;
            }
            else
            {
                string begin = res.Substring(0, position);
                string middle = "0";
                string end = res.Substring(position + 1);
                string newV = begin + middle + end;
                ValueString = newV;
            }
            this.ParseValue();
        }

        /// <summary>
        /// Inserts digit in the text on a specified postion.
        /// </summary>
        /// <param name="digit">Specifies the digit to be inserted.</param>
        /// <param name="position">Specifies the position when insert operation takes place.</param>
        private void InsertDigit(string digit, int position)
        {
            this.ValueString = StringUtility.GetValueString(this.GetPureText(), this.SeparatorChar, this.HasSeparator);
            string res = this.ValueString;
            // With decimal places, a position at or past the end is pulled back onto the last
            // character.
            if (this.DecimalPlaces > 0 && position >= res.Length)
            {
                position = res.Length - 1;
            }
            // '\0' marks an insert at the very end of the string.
            char charInsertPos = '\0';
            if (position < res.Length)
            {
                charInsertPos = res[position];
            }
            bool needFull = false;
            bool positionCorrection = false;
            // At the '.', the target moves onto the last integer digit. positionCorrection moves
            // it back when the overwrite branch below is not taken.
            if (charInsertPos == '.')
            {
                position--;
                positionCorrection = true;
            }
            InsertType type = StringUtility.GetInsertTypeByPositionInValue(position, this.SeparatorChar, this.GetPureText(), this.HasSeparator);
            decimal decimalValue;
            if (decimal.TryParse(res, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimalValue))
            {
                decimal val = new decimal(1410065407, 2, 0, false, (byte)10);

                // Below the same threshold used by DeleteDigit, inserting before the separator
                // overwrites a digit instead of shifting the others right.
                if (decimalValue <= val && type == InsertType.BeforeSeparator)
                {
                    needFull = true;
                }
                else if (positionCorrection)
                {
                    position++;
                }
            }

            if (type == InsertType.AfterSeparator)
            {
                needFull = true;
            }
            if (charInsertPos != '.')
            {
                // Once the value string has reached decimalPossibleChars - 1 characters, new
                // digits overwrite instead of lengthening it, which caps its length.
                if (this.ValueString.Length >= this.decimalPossibleChars - 1)
                {
                    needFull = true;
                }
            }
            if (needFull)
            {
                // With no decimal places, an overwrite beyond the cap is redirected to the last
                // allowed index, decimalPossibleChars - 2.
                if (position >= this.decimalPossibleChars - 1 && this.DecimalPlaces == 0)
                {
                    position = this.decimalPossibleChars - 2;
                }
                string begin = res.Substring(0, position);
                string middle = digit;
                string end = "";
                // Overwrite replaces the character at position, or appends when position is the
                // last index. For example, position 3 in "12.50" with "7" gives "12.70".
                if (position + 1 < res.Length)
                {
                    end = res.Substring(position + 1);
                }
                string newV = begin + middle + end;
                ValueString = newV;
            }
            else
            {
                // Insert shifts the rest right. For example, position 0 in "12.50" with "9" gives
                // "912.50".
                string begin = res.Substring(0, position);
                string middle = digit;
                string end = res.Substring(position);
                string newV = begin + middle + end;
                ValueString = newV;
            }
            this.ParseValue();
        }



        private void Validate()
        {

        }

        /// <summary>
        /// Copies text using to clipboard using Control-C ('^' + 'C') keys.
        /// </summary>
        protected override void CtrlC()
        {
            // Puts the displayed selection on the clipboard, and also keeps the selected digits,
            // without their '.', in savedValueString.
            Clipboard.SetData(DataFormats.Text, this.SelectedText);
            string selectedText = StringUtility.GetValueString(this.GetPureText().Substring(this.SelectionStart, this.SelectionLength), this.SeparatorChar, this.HasSeparator);
            savedValueString = selectedText;
            if (this.savedValueString.Contains("."))
            {
                int cIndex = this.savedValueString.IndexOf(".");
                this.savedValueString = this.savedValueString.Remove(cIndex, 1);
            }
            base.CtrlC();
        }

        /// <summary>
        /// Pastes text from clipboard using Control-V ('^' + 'V') keys.
        /// </summary>
        protected override void CtrlV()
        {
            object cClipboard = System.Windows.Clipboard.GetData(DataFormats.Text);
            // When the clipboard holds no text data, the paste is skipped.
            if (cClipboard == null)
            {
                return;
            }
            string newText = cClipboard.ToString();
            if (newText.Length > 0)
            {
                // The pasted text is reduced to a value string with its '.' removed, so only its
                // digits are typed in one by one.
                string res = StringUtility.GetValueString(newText, this.SeparatorChar, this.HasSeparator);
                if (res.Contains("."))
                {
                    int cIndex = res.IndexOf(".");
                    res = res.Remove(cIndex, 1);
                }
                int start = this.SelectionStart;
                int selStart = StringUtility.GetSelectionInValue(start, this.Text, this.SeparatorChar, this.HasSeparator);
                int selLength = StringUtility.GetSelectionLengthInValue(start, this.SelectionLength, this.Text, ".");
                // isBackSpace keeps Delete(bool) from advancing the caret past the separator, so
                // the inserts start where the selection began.
                this.isBackSpace = true;
                this.Delete(false);
                this.isBackSpace = false;
                for (int i = 0; i < res.Length; i++)
                {
                    Insert(res[i].ToString());
                }
            }
            base.CtrlV();
        }

        /// <summary>
        /// Cuts text using Control-X ('^' + 'X') keys.
        /// </summary>
        protected override void CtrlX()
        {
            // The copy runs before the delete so that the clipboard holds the text being removed.
            base.CtrlX();
            this.CtrlC();
            this.Delete();
        }

        /// <summary>
        /// Inserts text on a specified position.
        /// </summary>
        /// <param name="insertion">Specifies the text to be inserted.</param>
        public override void Insert(string insertion)
        {
            // With decimal places, typing at the very end of the text is ignored.
            if (this.SelectionStart == this.Text.Length && this.DecimalPlaces > 0)
            {
                return;
            }
            // A minus sign inserts nothing. It only reformats through ParseValue and restores the
            // caret.
            if (insertion.Equals("-"))
            {
                int pos = this.SelectionStart;
                this.ParseValue();
                this.SelectionStart = pos;
                return;
            }
            this.LastValue = this.Value;

            EditorState state = new EditorState();

            // A starting snapshot is saved only when the manager holds no state, so the first edit
            // can be undone back to the initial text.
            if (this.manager.GetState() == null)
            {

                state.SelectionLength = this.SelectionLength;
                state.SelectionStart = this.SelectionStart;
                state.StateType = EditorStateType.Insert;
                state.Text = this.Text;
                state.Value = this.Value;
                this.manager.SaveChanges(state);
            }
            for (int i = 0; i < insertion.Length; i++)
            {

                // Any non-digit makes the whole insertion a no-op. By that point, LastValue and
                // the starting snapshot have already been recorded.
                if (!Char.IsDigit(insertion[i]))
                {
                    return;
                }
            }
            
            string separatorChar = StringUtility.GetCurrencySeparator(this.CultureInfo);
            int start = this.SelectionStart;
            int length = this.SelectionLength;

            this.ValueString = StringUtility.GetValueString(this.GetPureText(), separatorChar, this.HasSeparator);
            int selStart = StringUtility.GetSelectionInValue(start, this.GetPureText(), this.SeparatorChar, this.HasSeparator);
            int selLength = StringUtility.GetSelectionLengthInValue(start, length, this.GetPureText(), this.SeparatorChar);
            int digitsTo = StringUtility.GetDigitsToSeparator(0, this.ValueString);
            bool correctPos = false;
            // A caret at the end of the value string is pulled back to the last character, so the
            // indexing below stays in bounds.
            if (this.DecimalPlaces > 0 && selStart >= this.ValueString.Length)
            {
                selStart--;
            }
            // On the '.', below the threshold and classed before the separator, correctPos later
            // pulls the final caret back one place.
            if (this.DecimalPlaces > 0 && this.ValueString[selStart] == '.')
            {
                InsertType type = StringUtility.GetInsertTypeByPositionInValue(selStart, this.SeparatorChar, this.GetPureText(), this.HasSeparator);
                decimal decimalValue;

                if (decimal.TryParse(this.ValueString, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimalValue))
                {

                    decimal val = new decimal(1410065407, 2, 0, false, (byte)10);
                    if (decimalValue <= val)
                    {
                        if (type == InsertType.BeforeSeparator)
                        {
                            correctPos = true;
                        }
                    }
                }
            }
            // Any selected range is removed first, and then each digit goes to the next
            // consecutive value position.
            RemoveRange(selStart, selLength, this.ValueString, this.SeparatorChar, false);
            for (int i = 0; i < insertion.Length; i++)
            {
                string c = insertion[i].ToString();
                this.InsertDigit(c, selStart + i);
            }
            ValueChangingEditorEventArgs changingArgs = new ValueChangingEditorEventArgs(this.Value);
            this.OnValueChanging(changingArgs);

            // A handler that cancels ValueChanging rolls the edit back through Undo, and
            // ValueChanged is not raised.
            if (changingArgs.Cancel)
            {
                this.Undo();
                return;
            }

            ValueChangedEditorEventArgs changedArgs = new ValueChangedEditorEventArgs(this.Value);
            this.OnValueChanged(changedArgs);

            if (correctPos)
            {
                selStart--;
            }
            // Maps the value position after selStart back to a Text index. For a one-digit
            // insertion, the caret lands right after the new digit.
            int res = StringUtility.GetSelectionPositionFromValuePosition(selStart + 1, this.GetPureText(), this.SeparatorChar, this.HasSeparator);
            this.SelectionStart = res;
            // A second snapshot records the state after the edit.
            state = new EditorState();
            state.SelectionLength = this.SelectionLength;
            state.SelectionStart = this.SelectionStart;
            state.StateType = EditorStateType.Insert;
            state.Text = this.Text;
            state.Value = this.Value;
            this.manager.SaveChanges(state);
        }

        /// <summary>
        /// Moves the caret right until it is position characters from the end. It stops at the end
        /// of the text if that count cannot be reached.
        /// </summary>
        private void SetPosition(int position)
        {
            while (this.Text.Length - this.SelectionStart != position)
            {
                if (this.SelectionStart + 1 > this.Text.Length)
                {
                    return;
                }
                this.SelectionStart += 1;
            }
        }

        /// <summary>
        /// Shared removal path. It maps the selection into the value string, removes it with
        /// RemoveRange, reparses, raises the value events, and maps the caret back into Text.
        /// </summary>
        private void Delete(bool deleteWithoutSelection)
        {
            this.LastValue = this.Value;
            int start = this.SelectionStart;
            int length = this.SelectionLength;

            this.ValueString = StringUtility.GetValueString(this.GetPureText(), this.SeparatorChar, this.HasSeparator);
            int selStart = StringUtility.GetSelectionInValue(start, this.GetPureText(), this.SeparatorChar, this.HasSeparator);
            int selLength = StringUtility.GetSelectionLengthInValue(start, length, this.GetPureText(), this.SeparatorChar);
            if (deleteWithoutSelection)
            {
                // For a forward delete, an empty selection still removes one value character at
                // the caret.
                selLength = Math.Max(1, selLength);
            }
            int digitsTo = StringUtility.GetDigitsToSeparator(0, this.ValueString);
            // A caret at the end is moved onto the last character so the removal stays in range.
            if (selStart >= this.ValueString.Length)
            {
                selStart--;
            }
            RemoveRange(selStart, selLength, this.ValueString, ".", false);
            this.ParseValue();
            ValueChangingEditorEventArgs changingArgs = new ValueChangingEditorEventArgs(this.Value);
            this.OnValueChanging(changingArgs);

            if (changingArgs.Cancel)
            {
                this.Undo();
                return;
            }

            ValueChangedEditorEventArgs changedArgs = new ValueChangedEditorEventArgs(this.Value);
            this.OnValueChanged(changedArgs);

            int res = StringUtility.GetSelectionPositionFromValuePosition(selStart, this.GetPureText(), this.SeparatorChar, this.HasSeparator);
            this.SelectionStart = res;
            if (this.DecimalPlaces > 0)
            {
                // With decimal places, a forward delete at or after the '.' steps the caret one
                // place right, while a backspace leaves it in place.
                if (selStart >= valueString.IndexOf('.') && !isBackSpace)
                {
                    this.SelectionStart += 1;
                }
            }
        }

        /// <summary>
        /// Handles the MouseLeftButtonUp event.
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs mevent)
        {
            base.OnMouseLeftButtonUp(mevent);

            // Records the selection made by the click as a Selection snapshot.
            EditorState state = new EditorState();
            state.SelectionLength = this.SelectionLength;
            state.SelectionStart = this.SelectionStart;
            state.StateType = EditorStateType.Selection;
            state.Text = this.Text;
            state.Value = this.Value;
            this.manager.SaveChanges(state);
        }

        /// <summary>
        /// Deletes selected text or one digit several positions forward the carret position if no text has been selected.
        /// </summary>
        public override void Delete()
        {
            // Nothing follows a caret at the end of the text, so there is nothing to delete.
            if (this.Text.Length == this.SelectionStart)
            {
                return;
            }

            // The state before the delete is saved so that Undo can restore it.
            EditorState state = new EditorState();
            state.SelectionLength = this.SelectionLength;
            state.SelectionStart = this.SelectionStart;
            state.StateType = EditorStateType.Delete;
            state.Text = this.Text;
            state.Value = this.Value;
            this.manager.SaveChanges(state);

            this.Delete(true);
        }

        /// <summary>
        /// Performs backspace operation.
        /// </summary>
        public override void Backspace()
        {
            // At the start with no selection, there is nothing before the caret to remove.
            if (this.SelectionStart == 0 && this.SelectionLength == 0)
            {
                return;
            }
            isBackSpace = true;
            // Backspace becomes a forward delete one place to the left. If that character is
            // neither a digit nor the separator, such as a group separator, the caret steps one
            // further left so that a digit is removed.
            if (this.SelectionStart > 0 && this.SelectionLength == 0)
            {
                this.SelectionStart--;
            }
            if (this.SelectionStart > 0 && this.SelectionLength == 0)
            {
                if (this.Text.Length > this.SelectionStart)
                {
                    if (!char.IsDigit(this.Text[this.SelectionStart]))
                    {
                        if (!this.Text[this.SelectionStart].ToString().Equals(this.SeparatorChar))
                            this.SelectionStart--;
                    }
                }
            }
            this.Delete();
            isBackSpace = false;
        }
    }
}
