/*
 * Checks helpers behind the editor controls. StringUtility converts between a formatted number
 * text and its bare value, and maps positions between the two. The other helpers covered are the
 * auto-complete filters, exponential easing, the undo/redo manager and year-month date comparison.
 */
using System;
using RalleLio.Utilities;
using RalleLio.WPF.Controls;
using Xunit;

namespace RalleLio.WPF.Controls.Tests
{
    public class EditorRuleTests
    {
        [Fact]
        public void ValueStringHoldsDigitsAndTheFirstSeparator()
        {
            // The currency sign and group separators are dropped and the given decimal separator
            // is kept; with the last argument false, as in the third line, the separator is
            // dropped too.
            Assert.Equal("1234.50", StringUtility.GetValueString("$1,234.50", ".", true));
            // A no-break space used as group separator and trailing letters are dropped, and the
            // given ',' separator comes out as '.'.
            Assert.Equal("1234.50", StringUtility.GetValueString("1\u00a0234,50 XX", ",", true));
            Assert.Equal("123450", StringUtility.GetValueString("1,234.50", ".", false));
            // Counting from position 0, four digits come before the separator.
            Assert.Equal(4, StringUtility.GetDigitsToSeparator(0, "1234.50"));
        }

        [Fact]
        public void TextAndValuePositionsMapBothWays()
        {
            // "$1,234.50": value "1234.50"; text position 3 ('2') is value position 1.
            Assert.Equal(1, StringUtility.GetSelectionInValue(3, "$1,234.50", ".", true));
            // The reverse mapping: value position 1 maps back to text position 3.
            Assert.Equal(3, StringUtility.GetSelectionPositionFromValuePosition(1, "$1,234.50", ".", true));
            // A value position past the end is clamped to the text length, 9.
            Assert.Equal(9, StringUtility.GetSelectionPositionFromValuePosition(99, "$1,234.50", ".", true));
            // Four text characters from position 1 ('1,23') cover three value characters, because
            // the comma is not part of the value.
            Assert.Equal(3, StringUtility.GetSelectionLengthInValue(1, 4, "$1,234.50", "."));
            // Value position 4 lies just before the '.' of '1234.50', and position 5 just after
            // it.
            Assert.Equal(InsertType.BeforeSeparator, StringUtility.GetInsertTypeByPositionInValue(4, ".", "$1,234.50", true));
            Assert.Equal(InsertType.AfterSeparator, StringUtility.GetInsertTypeByPositionInValue(5, ".", "$1,234.50", true));
        }

        [Fact]
        public void RemovingValueCharsKeepsTheDecimals()
        {
            // Removing 5 value characters from position 1 leaves the digits '1' and '6'; the
            // second digit lands after the separator and the decimals are padded back to two.
            Assert.Equal("1.60", StringUtility.RemoveValueChars("1234.56", 1, 5));
            Assert.Equal("1.56", StringUtility.RemoveValueChars("1234.56", 1, 4));
            // Removing the leading '5' would leave '.50'; a zero is put before the separator.
            Assert.Equal("0.50", StringUtility.RemoveValueChars("5.50", 0, 1));
            // Zeros left at the front after a removal are dropped: '005' becomes '5'.
            Assert.Equal("5", StringUtility.RemoveValueChars("1005", 0, 1));
            // Removing the last decimal pads with a zero, so two decimals remain.
            Assert.Equal("12.30", StringUtility.RemoveValueChars("12.34", 4, 1));
        }

        [Fact]
        public void FiltersFollowTheirMode()
        {
            // Contains ignores case unless the case-sensitive mode is chosen, and a null item
            // never matches.
            Assert.True(AutoCompleteSearch.GetFilter(EditFilterMode.Contains)("ANK", "Bank"));
            Assert.False(AutoCompleteSearch.GetFilter(EditFilterMode.ContainsCaseSensitive)("ANK", "Bank"));
            Assert.True(AutoCompleteSearch.GetFilter(EditFilterMode.StartsWith)("ba", "Bank"));
            Assert.False(AutoCompleteSearch.GetFilter(EditFilterMode.EndsWith)("ba", "Bank"));
            Assert.True(AutoCompleteSearch.GetFilter(EditFilterMode.Equals)("bank", "Bank"));
            Assert.False(AutoCompleteSearch.GetFilter(EditFilterMode.Contains)("a", null));
        }

        [Fact]
        public void ExponentialEasing()
        {
            // At 0.5 the default interpolation gives 0.25; with exponent 2, ease-out gives the
            // square root of 0.5 and ease-in-out gives 0.5 at the midpoint.
            Assert.Equal(0.25, new ExponentialInterpolation().GetAlpha(0.5), 10);
            Assert.Equal(Math.Sqrt(0.5), new ExponentialInterpolation(2, EdgeBehaviorEnum.EaseOut).GetAlpha(0.5), 10);
            Assert.Equal(0.5, new ExponentialInterpolation(2, EdgeBehaviorEnum.EaseInOut).GetAlpha(0.5), 10);
        }

        [Fact]
        public void SaveAfterUndoDropsTheUndoneStates()
        {
            UndoRedoManager manager = new UndoRedoManager();
            foreach (string text in new[] { "a", "ab", "abc" })
                manager.SaveChanges(new EditorState { Text = text });
            // Undo from 'abc' returns the previous state, 'ab'.
            Assert.Equal("ab", manager.Undo().Text);
            // Saving after an undo discards the undone 'abc', so redo can reach only 'abd'.
            manager.SaveChanges(new EditorState { Text = "abd" });
            Assert.Equal("ab", manager.Undo().Text);
            Assert.Equal("abd", manager.Redo().Text);
        }

        [Fact]
        public void YearMonthComparison()
        {
            // Dates in the same month compare as 0 whatever their day, and a January compares
            // greater than the December of the year before.
            Assert.Equal(0, DateTimeHelper.CompareYearMonth(new DateTime(2024, 5, 1), new DateTime(2024, 5, 31)));
            Assert.True(DateTimeHelper.CompareYearMonth(new DateTime(2024, 1, 1), new DateTime(2023, 12, 31)) > 0);
        }
    }
}
