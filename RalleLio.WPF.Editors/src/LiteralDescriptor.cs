using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Globalization;

namespace RalleLio.WPF.Controls
{
    /// <summary>
    /// Describes one position of an input mask: a literal character, a regex that each typed
    /// character must satisfy, and whether the position accepts input.
    /// </summary>
    public class LiteralDescriptor
    {
        #region fields

        string regex;
        char character;
        bool canEdit = true;
        #endregion

        public LiteralDescriptor()
        {
        }

        #region public properties

        /// <summary>
        /// Gets or sets the character.
        /// </summary>
        [Description("Gets or sets the character."), Category("Behavior")]
        public Char Character
        {
            get
            {
                return character;
            }
            set
            {
                character = value;
            }
        }
        #region clone functions

        /// <summary>
        /// Makes a clone copy of the descriptor.
        /// </summary>
        [Description("Makes a clone copy of the descriptor.")]
        public LiteralDescriptor Clone()
        {
            // Shallow copy: the pattern string is shared, which is fine because strings are
            // immutable.
            LiteralDescriptor a = new LiteralDescriptor();
            a.CanEdit = this.CanEdit;
            a.Character = this.Character;
            a.Regex = this.Regex;
            return a;
        }
        #endregion

        #region methods
        /// <summary>
        /// Gets the input character and modifies it if it is necessary.
        /// </summary>
        /// <param name="input">Character to verify</param>
        /// <returns>Character that matches to the regex expression</returns>
        [Description("Gets the input character and modifies it if it is necessary.")]
        public Char GetCorrectChar(char input)
        {
            // Tries the character as typed, then upper case, then lower case, all in the current
            // UI culture. If none match, the lower-case form is returned anyway, so callers must
            // check with Match. For example, with pattern "[A-Z]", 'a' becomes 'A'.
            if (!Match(input))
            {
                input = Char.ToUpper(input, CultureInfo.CurrentUICulture);
                if (!Match(input))
                {
                    input = Char.ToLower(input, CultureInfo.CurrentUICulture);
                }
            }
            return input;
        }

        /// <summary>
        /// Gets a value whether the input character matches to the Regex expression.
        /// </summary>
        /// <param name="input">Character to verify</param>
        /// <returns>True if the character matches to the regex expression</returns>
        [Description("Gets a value whether the input character matches to the Regex expression."), Category("Behavior")]
        public bool Match(char input)
        {
            // A position that cannot be edited rejects every character, so GetCorrectChar returns
            // the lower-case form of the input for it.
            if (!this.CanEdit)
            {
                return false;
            }
            // The pattern is unanchored, so "[0-9]" matches any string containing a digit. A null
            // Regex makes IsMatch throw ArgumentNullException.
            return System.Text.RegularExpressions.Regex.IsMatch(input.ToString(CultureInfo.InvariantCulture), this.Regex);
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets whether the descriptor is readonly.
        /// </summary>
        [Description("Gets or sets whether the descriptor is readonly."), Category("Behavior")]
        public bool CanEdit
        {
            get
            {
                return canEdit;
            }
            set
            {
                canEdit = value;
            }
        }

        /// <summary>
        /// Gets or sets the Regex string.
        /// </summary>
        [Description("Gets or sets the Regex string."), Category("Behavior")]
        public string Regex
        {
            get
            {
                return regex;
            }
            set
            {
                regex = value;
            }
        }
        #endregion

        #endregion
    }
}
