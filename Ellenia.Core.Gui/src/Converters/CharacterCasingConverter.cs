using System.Globalization;
using System.Linq;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Converters
{
    /// <summary>
    /// Applies the casing rule of the settings (CoreSettings.CharacterCasing) to entered text.
    /// </summary>
    public static class CharacterCasingConverter
    {
        public static string ApplyCharacterCasing(string text)
        {
            if (string.IsNullOrEmpty(text))
                return text;

            switch (ServiceLocator.GetService<CoreSettings>().CharacterCasing)
            {
                case CharacterCasing.AllUpper:
                    return text.ToUpper(CultureInfo.CurrentCulture);
                case CharacterCasing.FirstUpper:
                    // Every word starts with a capital; the other letters stay as typed.
                    return new string(text.Select((c, i) => i == 0 || !char.IsLetter(text[i - 1]) ? char.ToUpper(c, CultureInfo.CurrentCulture) : c).ToArray());
                default:
                    return text;
            }
        }
    }
}
