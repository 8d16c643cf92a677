namespace Ellenia.Core.Services.Model
{
    public enum NumberingType
    {
        Yearly = 0,

        Monthly = 1,

        Unspecified = 2,
    }
}
