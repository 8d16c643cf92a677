/*
 * Enum of text casing choices: None (0), FirstUpper (1) and AllUpper (2).
 */
namespace Ellenia.Core.Services.Model
{
    public enum CharacterCasing
    {
        None = 0,

        FirstUpper,

        AllUpper,
    }
}
