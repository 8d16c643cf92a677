/*
 * Enumerations for configuration choices. ScheduleDays numbers each value as one more than its day
 * count, so Today is 1 and SevenDaysBefore is 8, while None is 0.
 */
namespace Ellenia.Pawnshop.Services.Model.Config
{
    public enum BalanceWarning
    {
        Disabled,
        Enabled,
        Blocade
    }

    public enum SalesWarning
    {
        Disabled,
        Enabled,
        Blocade
    }

    public enum RrsoMethod
    {
        InitialFeeInterest = 0,
        InitialFeeInterestCharges = 1,
    }

    public enum FiscalPrinterProtocol
    {
        POSNET_Thermal = 0,
        POSNET_Posnet = 1,
    }

    public enum ScheduleDays
    {
        None = 0,
        Today = 1,
        OneDayBefore = 2,
        TwoDaysBefore = 3,
        ThreeDaysBefore = 4,
        FourDaysBefore = 5,
        FiveDaysBefore = 6,
        SixDaysBefore = 7,
        SevenDaysBefore = 8,
    }
}
