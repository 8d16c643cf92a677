/*
 * Edits a decimal as a percentage. The digits are kept in valueString with '.' as the separator
 * and parsed with the invariant culture, while Text shows that number divided by 100 and formatted
 * with a "p" format string in the editor's culture. Insert, Delete, Backspace and the clipboard
 * overrides first turn Text back into a value string and map the caret from text positions to
 * value positions through StringUtility. They then change digits through RemoveRange and
 * InsertDigit, call ParseValue to rebuild Text, raise ValueChanging and ValueChanged, and map the
 * caret back into Text. Insert and the public Delete record EditorState snapshots in manager,
 * which Undo and Redo replay, and a cancelled ValueChanging is rolled back through Undo. The
 * isBackSpace flag is state that Backspace and CtrlV set around Delete to change where the caret
 * lands.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;


namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Represents an editor for percentage number editing. Supports undo redo buffer.
    /// </summary>
    [ToolboxItem(true)]
    public class PercentageEditor : InputBase
    {

        #region CTor

        /// <summary>
        /// Default constructor. Initializes a new instance of the editor.
        /// </summary>
        public PercentageEditor()
        {

            // The "p" format multiplies by 100 and adds the culture's percent symbol, and
            // appending DecimalPlaces fixes the digit count, so 2 gives "p2".
            baseFormatString = "p";
            formatString = baseFormatString + DecimalPlaces;
            this.InitialInitialization();
        }

        #endregion

		#region Initial Initialization
        private void InitialInitialization()
        {
            bool res = false;
            string NullValue = "0";

            this.SubsctractValueCharsUntilParseIsDone(res, NullValue);

        }

        /// <summary>
        /// Calls ParseValue repeatedly and trims the last character of valueString after each
        /// failure until a parse succeeds. An empty string or a zero Value is replaced by NullValue
        /// and parsed once more, and that ends the loop whatever the result. For example, a
        /// valueString too long for the length check in IsValueParsed loses characters from its end
        /// until it fits.
        /// </summary>
        private bool SubsctractValueCharsUntilParseIsDone(bool res, string NullValue)
        {
            while (!res)
            {
                res = this.ParseValue();

                bool shouldBreak = false;
                // This runs before the success test, so a zero or empty value is reset to
                // NullValue even when the first parse succeeded.
                this.ParseEmptyValue(ref res, NullValue, ref shouldBreak);

                if (res)
                {
                    shouldBreak = true;
                }

                if (shouldBreak)
                {
                    break;
                }


                // The next pass catches an emptied string in ParseEmptyValue, which stops the loop
                // before Substring can run on an empty string.
                valueString = valueString.Substring(0, valueString.Length - 1);
            }
            return res;
        }

        private void ParseEmptyValue(ref bool res, string NullValue, ref bool shouldBreak)
        {
            // A zero Value counts as empty too, so a zero value string such as "0.00" is reset to
            // NullValue.
            if ((valueString.Length == 0) || (this.Value == 0))
            {
                valueString = NullValue;
                res = ParseValue();
                shouldBreak = true;
                
            }
        }

        #endregion

		#region Parsing

		/// <summary>
		/// The returned flag is set to true only by the length check in IsValueParsed.
		/// digitsToSeparator starts at zero and is filled in there.
		/// </summary>
		private bool TryParse()
        {
            int digitsToSeparator = 0;
            bool tryParse = false;
            decimal val;
            if (!decimal.TryParse(valueString, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
            {
                tryParse = false;
            }
            IsValueParsed(ref digitsToSeparator, ref tryParse);
            return tryParse;
        }
        /// <summary>
        /// Based on the Valuestring attempts to parse it to its proper stored value and
        /// returns a boolean value based on success or not
        /// </summary>
        /// <returns>Returns true if parsing is successful</returns>
        protected internal override bool ParseValue()
        {
            bool res = false;

            bool tryParse = TryParse();


            // Formatting runs only when the length check passed and valueString is not empty. An
            // empty string returns false at once and skips the sign restore below.
            if (tryParse)
            {

                if (String.IsNullOrEmpty(valueString))
                {
                    return res;
                }

                res = this.SetFormattedText();

            }

			// This runs whether or not formatting ran, so the leading minus in Text matches
			// isLessThanZero.
			this.RestoreNegativeValues();

            return res;
        }

		/// <summary>
		/// Adds a leading '-' to Text when isLessThanZero is set and removes one when it is not. An
		/// empty Text is left as it is, so a sign never appears on its own.
		/// </summary>
		private void RestoreNegativeValues()
		{
            if (isLessThanZero)
            {
                if (this.Text.Length > 0)
                {
                    char firstChar = this.Text[0];
                    if (firstChar.ToString() != "-")
                    {
                        this.Text = this.Text.Insert(0, "-");
                    }
                }
            }
            else
            {
                if (this.Text.Length > 0)
                {
                    if (this.Text[0].ToString() == "-")
                    {
                        this.Text = this.Text.Substring(1);
                    }
                }
            }
		}





        /// <summary>
        /// Subtracting digitsToSeparator from both sides reduces the test to valueString.Length
        /// &lt; decimalPossibleChars. With a limit of 10, "12345.67" (8 characters) passes and an
        /// 11-character string fails.
        /// </summary>
        private void IsValueParsed(ref int digitsToSeparator, ref bool tryParse)
        {
            digitsToSeparator = StringUtility.GetDigitsToSeparator(digitsToSeparator, valueString);
            if (digitsToSeparator < decimalPossibleChars - valueString.Length + digitsToSeparator)
            {
                tryParse = true;
            }
        }

        /// <summary>
        /// Formats text according to current value
        /// </summary>
        /// <returns>Returns true if succeeded or false for any invalid case</returns>
        protected override bool SetFormattedText()
        {
            string currentFormat;
            decimal dataValue, dummy;
            try
            {
                // Builds a composite format such as "{0:p2}" so that string.Format applies the
                // editor's culture.
                currentFormat = "{0:" + formatString + "}";                
                dataValue = decimal.Parse(valueString, CultureInfo.InvariantCulture);
                // The p format multiplies by 100, so dividing first makes Text show the typed
                // number: "12.5" becomes 0.125, which p2 renders as 12.50 with the culture's
                // percent sign.
                dataValue = dataValue / 100;
                Text = string.Format(CultureInfo, currentFormat, dataValue);
                dummy = (decimal)dataValue;
                if (this.isLessThanZero)
                {
                    dummy = -dummy;
                }
            } 
            catch (Exception)
            {
                // Any parse or format failure restores the last recorded EditorState and reports
                // false.
                this.Undo();
                return false;
            }
            return true;
        }
		#endregion

		#region Undo - Redo

		/// <summary>
        /// Performs undo operation on the current editor
        /// </summary>
        public override void Undo()
        {
            // manager returns null when there is nothing left to undo, and the editor is then left
            // unchanged.
            EditorState state = manager.Undo();
            if (state == null)
            {
                return;
            }
            // Only Value and the selection are restored from the state. Its saved Text is not read
            // here.
            Value = state.Value;
            SelectionStart = state.SelectionStart;
            SelectionLength = state.SelectionLength;
        }
        /// <summary>
        /// Performs Redo operation on the current editor
        /// </summary>
        public override void Redo()
        {
            // Mirrors Undo: a null state means there is nothing to redo.
            EditorState state = manager.Redo();
            if (state == null)
            {
                return;
            }
            Value = state.Value;
            SelectionStart = state.SelectionStart;
            SelectionLength = state.SelectionLength;
        }

		#endregion
 
        #region Delete/Insert Methods

        /// <summary>
        /// Deletes the digit at a value-string position, not a Text position. Before the separator
        /// the digit is removed and the rest shifts left, so position 0 of "12.34" gives "2.34".
        /// After the separator, or on the leading zero of a value up to 0.9999999999, the digit is
        /// overwritten with "0" so the length stays fixed, so position 4 of "12.34" gives "12.30".
        /// </summary>
        private void DeleteDigit(int position)
        {
            ValueString = StringUtility.GetValueString(Text, SeparatorChar, HasSeparator);
            string newValueString = ValueString;
            // Positions outside the value string do nothing.
            if (position >= newValueString.Length || position < 0)
            {
                return;
            }
            char currentCharacter = newValueString[position];
            bool resetToDefaultANewIteration = false;
            // A position on the '.' moves one left, so the separator itself is never removed.
            if (currentCharacter.Equals('.'))
            {
                position--;
            }

            InsertType insertType = StringUtility.GetInsertTypeByPositionInValue(position, SeparatorChar, Text, HasSeparator);

            decimal data;
            if (decimal.TryParse(newValueString, NumberStyles.Any, CultureInfo.InvariantCulture, out data))
            {
                decimal minLimit = 0.9999999999M;
                if (data <= minLimit && insertType == InsertType.BeforeSeparator)
                {
                    resetToDefaultANewIteration = true;
                }
            }

            if (insertType == InsertType.AfterSeparator)
            {
                resetToDefaultANewIteration = true;
            }

            if (!resetToDefaultANewIteration)
            {
                string leftPart = newValueString.Substring(0, position);
                string rightPart = newValueString.Substring(position + 1);
                string res = leftPart + rightPart;
                ValueString = res;
            }
            else
            {
                string leftPart = newValueString.Substring(0, position);
                string middle = "0";
                string rightPart = newValueString.Substring(position + 1);
                string res = leftPart + middle + rightPart;
                ValueString = res;
            }
            ParseValue();

        }

        /// <summary>
        /// Puts one digit at a value-string position, either inserting it and shifting later digits
        /// right, or overwriting the digit there. Overwrite is used after the separator ("12.34"
        /// with 9 at 3 gives "12.94"), over the leading zero of a value up to 0.9999999999 ("0.50"
        /// with 7 at 0 gives "7.50"), and once the string has reached decimalPossibleChars - 1
        /// characters.
        /// </summary>
        private void InsertDigit(string digit, int position)
        {
            ValueString = StringUtility.GetValueString(Text, SeparatorChar, HasSeparator);
            string newValueString = ValueString;
            // With decimals, a caret past the end is pulled onto the last digit, so typing at the
            // end overwrites the final decimal.
            if (DecimalPlaces > 0)
            {
                if (position >= newValueString.Length)
                {
                    position = newValueString.Length - 1;
                }
            }
            char currentCharacter = '\0';
            if (position < newValueString.Length)
            {
                currentCharacter = newValueString[position];
            }
            bool resetToDefaultANewIteration = false;
            bool currentCharacterIsDot = false;
            // On the '.', the position steps left so the spot is classified as before the
            // separator. It is stepped back below unless the leading-zero overwrite applies.
            if (currentCharacter.Equals('.'))
            {
                position--;
                currentCharacterIsDot = true;
            }

            InsertType insertType = StringUtility.GetInsertTypeByPositionInValue(position, SeparatorChar, Text, HasSeparator);

            decimal data;
            if (decimal.TryParse(newValueString, NumberStyles.Any, CultureInfo.InvariantCulture, out data))
            {
                decimal minLimit = 0.9999999999M;
                string formatt = "{0:" + formatString + "}";
                var min = string.Format(CultureInfo, formatt, data);
                var max = string.Format(CultureInfo, formatt, Maximum);

                if (data <= minLimit && insertType == InsertType.BeforeSeparator)
                {
                    resetToDefaultANewIteration = true;
                }
                else if (currentCharacterIsDot)
                {
                    // Restores the dot's index so the plain insert puts the digit just before '.',
                    // so "12.34" with 5 at position 2 gives "125.34".
                    position++;
                }
            }
            // The length cap is not applied when the caret was on the separator.
            if (currentCharacter != '.')
            {
                if (ValueString.Length >= decimalPossibleChars - 1)
                {
                    resetToDefaultANewIteration = true;
                }
            }
            if (insertType == InsertType.AfterSeparator)
            {
                resetToDefaultANewIteration = true;
            }
            if (resetToDefaultANewIteration)
            {
                // Without decimals, an overwrite at or beyond the cap is pulled back to index
                // decimalPossibleChars - 2, which replaces the last allowed digit.
                if (position >= decimalPossibleChars - 1 && DecimalPlaces == 0)
                {
                    position = decimalPossibleChars - 2;
                }
                string leftPart = newValueString.Substring(0, position);
                string middle = digit;
                string rightPart = "";
                // At the last index nothing follows, so rightPart stays empty and the digit
                // replaces the final character.
                if (position + 1 < newValueString.Length)
                {
                    rightPart = newValueString.Substring(position + 1);
                }
                string res = leftPart + middle + rightPart;
                ValueString = res;
            }
            else
            {
                string leftPart = newValueString.Substring(0, position);
                string middle = digit;
                string rightPart = newValueString.Substring(position);
                string res = leftPart + middle + rightPart;

                ValueString = res;
            }

            ParseValue();

        }

        private void Validate()
        {
        }


        /// <summary>
        /// Gets the decimal separator for the current culture 
        /// Example: (in Europe)           : ,
        ///                    (in Others) : .
        /// </summary>
        public override string SeparatorChar
        {
            get
            {
                // Text uses this separator, which StringUtility returns for the editor's
                // CultureInfo. The value strings handled in this class use '.' instead.
                return StringUtility.GetPercentageSeparator(CultureInfo);
            }
        }

		#endregion

		#region CTRL Operations


		protected override void CtrlC()
        {
            int position = SelectionStart;
            // The clipboard gets the formatted selection. savedValueString keeps only its
            // converted digits with the first '.' removed, in the form Insert accepts.
            Clipboard.SetData(DataFormats.Text, (object)SelectedText);
            string newValue = StringUtility.GetValueString(Text.Substring(SelectionStart, SelectionLength), SeparatorChar, HasSeparator);
            savedValueString = newValue;
            if (savedValueString.Contains("."))
            {
                int dotIndex = savedValueString.IndexOf(".");
                savedValueString = savedValueString.Remove(dotIndex, 1);
            }
            base.CtrlC();
        }



        /// <summary>
        /// Moves the caret right one step at a time until it is position characters from the end of
        /// Text. A caret already past that point runs to the end and stops. With a Text of length 8
        /// and position 3, SelectionStart ends at 5.
        /// </summary>
        private void SetPosition(int position)
        {
            while (Text.Length - SelectionStart != position)
            {
                if (SelectionStart + 1 > Text.Length)
                {
                    return;
                }
                SelectionStart = SelectionStart + 1;
            }
        }

        private string savedValueString = "";

        protected override void CtrlV()
        {
            
            // When the clipboard holds no text, nothing is pasted and the base handler is skipped.
            object insertionDataObject = Clipboard.GetData(DataFormats.Text);
            if (insertionDataObject == null)
            {
                return;
            }
            if (insertionDataObject == null && savedValueString.Length > 0)
            {
                int position = SelectionStart;
                int selection = StringUtility.GetSelectionInValue(position, Text, SeparatorChar, HasSeparator);
                int selectionLength = StringUtility.GetSelectionLengthInValue(position, SelectionLength, Text, ".");
                isBackSpace = true;
                Delete(false);
                isBackSpace = false;
                Insert(savedValueString);
            }
            else
            {
                string insertionData = insertionDataObject.ToString();
                if (insertionData.Length > 0)
                {
                    // The pasted text goes through the same conversion as Text, and then the first
                    // '.' is removed so only digits reach Insert. A value string such as "12.5" is
                    // pasted as the digits 1, 2 and 5.
                    string newValue = StringUtility.GetValueString(insertionData, SeparatorChar, HasSeparator);
                    if (newValue.Contains("."))
                    {
                        int dotIndex = newValue.IndexOf(".");
                        newValue = newValue.Remove(dotIndex, 1);
                    }
                    int position = SelectionStart;
                    int selection = StringUtility.GetSelectionInValue(position, Text, SeparatorChar, HasSeparator);
                    int selectionLength = StringUtility.GetSelectionLengthInValue(position, SelectionLength, Text, ".");
                    // isBackSpace stops Delete from moving the caret one place right, so pasting
                    // starts where the selection began.
                    isBackSpace = true;
                    Delete(false);
                    isBackSpace = false;
                    // Each character goes through Insert separately, so each one moves the caret
                    // and saves its own undo state, and a non-digit drops only that character.
                    for (int i = 0; i < newValue.Length; i++)
                    {
                        Insert(newValue[i].ToString());
                    }
                }
            }

            base.CtrlV();
        }

        /// <summary>
        /// The copy runs before the delete so CtrlC can still read SelectedText. Delete() then
        /// removes the selection after recording an undo state.
        /// </summary>
        protected override void CtrlX()
        {
            base.CtrlX();
            this.CtrlC();
            Delete();
        }

        #endregion

        #region Description


        /// <summary>
        /// Inserts the specified number or part of the number to the current position.
        /// </summary>
        /// <param name="insertion">String to insert to the editor.</param>
        public override void Insert(string insertion)
        {
            // With decimals, a caret at the very end accepts no input, since every digit position
            // lies to its left.
            if (SelectionStart == Text.Length && DecimalPlaces > 0)
            {
                return;
            }
            // A minus changes no digits. Reparsing makes the sign in Text match isLessThanZero.
            if (insertion.Equals("-"))
            {
                ParseValue();
                return;
            }
            LastValue = Value;
            EditorState oldState = new EditorState();
            // Records the state before the first edit only when manager holds none, so the very
            // first change can be undone.
            if (manager.GetState() == null)
            {
                oldState.SelectionLength = SelectionLength;
                oldState.SelectionStart = SelectionStart;
                oldState.StateType = EditorStateType.Insert;
                oldState.Text = Text;
                oldState.Value = Value;
                manager.SaveChanges(oldState);
            }
            for (int i = 0; i < insertion.Length; i++)
            {
                // Any non-digit aborts the whole insertion, after the initial state above has
                // already been saved.
                if (!Char.IsDigit(insertion[i]))
                {
                    return;
                }
            }
            string theValue = Value.ToString();
            string decimalSeparator = StringUtility.GetDecimalSeparator(CultureInfo);
            int position = SelectionStart;
            int selection = SelectionLength;
            // Text positions are converted to value-string positions, which skip the culture
            // formatting, before any digit is touched.
            ValueString = StringUtility.GetValueString(Text, decimalSeparator, HasSeparator);
            selection = StringUtility.GetSelectionLengthInValue(position, selection, Text, SeparatorChar);
            position = StringUtility.GetSelectionInValue(position, Text, SeparatorChar, HasSeparator);
            int digitsToSeparator = 0;
            digitsToSeparator = StringUtility.GetDigitsToSeparator(digitsToSeparator, ValueString);
            bool skipAftSeparator = false;

            // With decimals, a caret past the last value character is pulled back onto it.
            if (DecimalPlaces > 0)
            {
                if (position >= ValueString.Length)
                {
                    position--;
                }
            }
            if (DecimalPlaces > 0)
            {
                // Typing on the separator of a value up to 0.9999999999 overwrites the leading
                // zero, so the caret is pulled back one place below and lands just after that
                // digit.
                if (ValueString[position] == '.')
                {
                    InsertType it = StringUtility.GetInsertTypeByPositionInValue(position, SeparatorChar, Text, HasSeparator);
                    decimal data;
                    if (decimal.TryParse(ValueString, NumberStyles.Any, CultureInfo.InvariantCulture, out data))
                    {
                        decimal minLimit = 0.9999999999M;
                        if (data <= minLimit && it == InsertType.BeforeSeparator)
                        {
                            skipAftSeparator = true;
                        }
                    }
                }
            }
            // Selected digits are removed first, then each new digit goes in at the next value
            // position.
            RemoveRange(position, selection, ValueString, SeparatorChar, false);
            for (int i = 0; i < insertion.Length; i++)
            {
                string digit = insertion[i].ToString();
                InsertDigit(digit, position + i);
            }


            ValueChangingEditorEventArgs ec = new ValueChangingEditorEventArgs(Value);
            OnValueChanging(ec);

            // When a handler cancels ValueChanging, Undo rolls the change back and ValueChanged is
            // not raised.
            if (ec.Cancel)
            {
                this.Undo();
                return;
            }
            ValueChangedEditorEventArgs e = new ValueChangedEditorEventArgs(Value);
            OnValueChanged(e);

            if (skipAftSeparator)
            {
                position--;
            }
            // The caret goes just after the last inserted digit, mapped back into Text. When that
            // digit ends the value string, the caret goes to the end of Text instead.
            int newselStart = StringUtility.GetSelectionPositionFromValuePosition(position + 1, Text, SeparatorChar, HasSeparator);
            if (ValueString.Length == position + 1)
            {
                SelectionStart = Text.Length;
            }
            else
            {
                SelectionStart = newselStart;
            }
            // The state after the insert is saved so that undo and redo can return to it.
            oldState = new EditorState();
            oldState.SelectionLength = SelectionLength;
            oldState.SelectionStart = SelectionStart;
            oldState.StateType = EditorStateType.Insert;
            oldState.Text = Text;
            oldState.Value = Value;
            manager.SaveChanges(oldState);
        }




        /// <summary>
        /// Backspace and CtrlV set this around Delete calls so Delete(bool) does not move the caret
        /// one place right after deleting.
        /// </summary>
        private bool isBackSpace = false;

        /// <summary>
        /// Removes the selected value-string range, or one character when deleteWithoutSelection is
        /// set and nothing is selected. It then reparses and raises the change events. It saves no
        /// undo state, so the public Delete records one before calling it.
        /// </summary>
        private void Delete(bool deleteWithoutSelection)
        {
            LastValue = Value;
            int position = SelectionStart;
            int selection = SelectionLength;
            ValueString = StringUtility.GetValueString(Text, SeparatorChar, HasSeparator);
            int start = StringUtility.GetSelectionInValue(position, Text, SeparatorChar, HasSeparator);
            int length = StringUtility.GetSelectionLengthInValue(position, selection, Text, SeparatorChar);
            if (deleteWithoutSelection)
            {
                length = Math.Max(1, length);
            }

            int digitsToSeparator = 0;
            digitsToSeparator = StringUtility.GetDigitsToSeparator(digitsToSeparator, ValueString);
            // A start past the end is clamped to the last character.
            if (start >= ValueString.Length)
            {
                start--;
            }

            // The value string uses '.', so that is the separator passed here rather than
            // SeparatorChar.
            RemoveRange(start, length, ValueString, ".", false);

            ParseValue();

            ValueChangingEditorEventArgs e = new ValueChangingEditorEventArgs(Value);
            OnValueChanging(e);

            if (e.Cancel)
            {
                this.Undo();
                return;
            }
            ValueChangedEditorEventArgs ce = new ValueChangedEditorEventArgs(Value);
            OnValueChanged(ce);


            int newSelection = StringUtility.GetSelectionPositionFromValuePosition(start, Text, SeparatorChar, HasSeparator);
            SelectionStart = newSelection;


            // On a forward delete at or after the separator, the caret moves one place right past
            // the affected position. A backspace leaves it where it was.
            if (DecimalPlaces > 0)
            {
                if (start >= valueString.IndexOf('.') && !isBackSpace)
                {
                    SelectionStart += 1;
                }
            }
        }

        #endregion

		#region Mouse handling

        /// <summary>
        /// Is invoked every time the mouse left button is down above the control bounds.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
        }
        /// <summary>
        /// Is invoked when the mouse left button is up above the control editor bounds. Saves the input edits if such are found.
        /// </summary>
        /// <param name="mevent">The event data for the event.</param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs mevent)
        {
            base.OnMouseLeftButtonUp(mevent);

            // Saves a Selection-type state on each click so that undo and redo also bring back the
            // caret and selection.
            EditorState state = new EditorState();
            state.SelectionLength = SelectionLength;
            state.SelectionStart = SelectionStart;
            state.StateType = EditorStateType.Selection;
            state.Text = this.Text;
            state.Value = this.Value;
            manager.SaveChanges(state);
        }
		#endregion

		#region Backspace/Delete handling

        /// <summary>
        /// Deletes the right character. 
        /// </summary>
        public override void Delete()
        {
            // With the caret at the end there is nothing to its right to delete.
            if (Text.Length == SelectionStart)
            {
                return;
            }

            // The state is saved before deleting so that Undo returns to the text as it was.
            EditorState state = new EditorState();
            state.SelectionLength = SelectionLength;
            state.SelectionStart = SelectionStart;
            state.StateType = EditorStateType.Delete;
            state.Text = this.Text;
            state.Value = this.Value;
            manager.SaveChanges(state);
                
            Delete(true);
        }
        /// <summary>
        ///  Deletes the left character.
        /// </summary>
        public override void Backspace()
        {
            // With no selection there is nothing to delete to the left of position 0.
            if (SelectionStart == 0 && SelectionLength == 0)
            {
                return;
            }
            isBackSpace = true;

            // A backspace is carried out as a forward delete one place to the left.
            if (SelectionStart > 0 && SelectionLength == 0)
            {
                SelectionStart = SelectionStart - 1;
            }
            if (SelectionStart > 0 && SelectionLength == 0)
            {
                if (Text.Length > SelectionStart)
                {
                    // If the caret now sits on a non-digit that is not the separator, it steps
                    // left again so a digit is deleted. With "1,234" and the caret after the
                    // comma, for example, the '1' is deleted.
                    if (!Char.IsDigit(Text[SelectionStart]))
                    {
                        if (!Text[SelectionStart].ToString().Equals(SeparatorChar))
                        {
                            SelectionStart = SelectionStart - 1;
                        }
                    }
                }
            }
            // isBackSpace is cleared after the delete so that later forward deletes move the caret
            // normally.
            Delete();
            isBackSpace = false;
        }
        #endregion
}

}
