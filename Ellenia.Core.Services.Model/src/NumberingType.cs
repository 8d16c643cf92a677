namespace Ellenia.Core.Services.Model
{
    public enum NumberingType
    {
        Yearly = 0,

        Monthly = 1,

        Unspecified = 2,
        /// <summary>Typed in by the user; no next number is proposed.</summary>
        Manually = 3,
        Manual = Manually,
        Line = Manually,
    }
}
