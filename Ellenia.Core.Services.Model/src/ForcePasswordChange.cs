/*
 * Password-change interval: None (0), or 1 to 6 months, where each value equals its month count.
 */
namespace Ellenia.Core.Services.Model
{
    public enum ForcePasswordChange
    {
        None = 0,

        Month1 = 1,

        Month2 = 2,

        Month3 = 3,

        Month4 = 4,

        Month5 = 5,

        Month6 = 6
    }
}
