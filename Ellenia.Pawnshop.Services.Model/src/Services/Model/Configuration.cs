using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Three-level switch for the sales warning: off, a warning only, or a block.
    /// </summary>
    public enum SalesWarning
    {
        /// <summary>
        /// No warning is shown.
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// A warning is shown but the operation can continue.
        /// </summary>
        Enabled = 1,

        /// <summary>
        /// The operation is blocked.
        /// </summary>
        Blocade = 2,

        NoWarning = Disabled
    }

    /// <summary>
    /// Same three levels as SalesWarning, applied to the invoice-to-receipt warning.
    /// </summary>
    public enum InvoiceToReceiptNipWarning
    {
        Disabled = 0,

        Enabled = 1,

        Blocade = 2
    }

    /// <summary>
    /// Controls whether the suggested price replaces the value already entered.
    /// </summary>
    public enum OverrideSuggestedPrice
    {
        No = 0,

        Yes = 1,

        /// <summary>
        /// Overwrite only when no value has been entered yet.
        /// </summary>
        YesIfEmpty = 2
    }

    /// <summary>
    /// Selects where the unclosed filter is applied by default. InBothCases (3) covers InRegistry
    /// (1) and InOthersContract (2) together.
    /// </summary>
    public enum DefaultFilterUnclosed
    {
        No = 0,

        InRegistry = 1,

        InOthersContract = 2,

        InBothCases = 3
    }

    /// <summary>
    /// Selects which cash flows go into the computed rate.
    /// </summary>
    public enum RrsoMethod
    {
        /// <summary>
        /// Учитывать только выплату процентов
        /// </summary>
        InitialFeeInterest = 0,

        /// <summary>
        /// Учитывать выплату процентов и доп расходы.
        /// </summary>
        InitialFeeInterestCharges = 1,
    }

    

    /// <summary>
    /// Reminder offset relative to the scheduled date. Values 1 to 8 cover the day itself up to
    /// seven days before, and values 9 to 15 cover one to seven days after. The value is therefore
    /// not a day count. For example, TwoDaysBefore is 3 and TwoDaysAfter is 10.
    /// </summary>
    public enum ScheduleDays
    {
        /// <summary>
        /// No reminder is sent.
        /// </summary>
        None = 0,

        /// <summary>
        /// в этот день
        /// </summary>
        Today = 1, 

        /// <summary>
        /// за день до
        /// </summary>
        OneDayBefore = 2, 

        /// <summary>
        /// за два дня
        /// </summary>
        TwoDaysBefore = 3, 

        /// <summary>
        /// за три дня до
        /// </summary>
        ThreeDaysBefore = 4, 

        /// <summary>
        /// за четыре дня
        /// </summary>
        FourDaysBefore = 5, 

        /// <summary>
        /// за пять дней до
        /// </summary>
        FiveDaysBefore = 6, 

        /// <summary>
        /// за шесть дней
        /// </summary>
        SixDaysBefore = 7,

        /// <summary>
        /// за неделю до
        /// </summary>
        SevenDaysBefore = 8,

        /// <summary>
        /// на день позже
        /// </summary>
        OneDayAfter = 9,

        /// <summary>
        /// на два дня позже
        /// </summary>
        TwoDaysAfter = 10, 
        
        /// <summary>
        /// на три дня позже
        /// </summary>
        ThreeDaysAfter = 11, 

        /// <summary>
        /// на четыре дня позже
        /// </summary>
        FourDaysAfter = 12, 

        /// <summary>
        /// на пять дней позже
        /// </summary>
        FiveDaysAfter = 13, 

        /// <summary>
        /// на шесть дней позже
        /// </summary>
        SixDaysAfter = 14, 

        /// <summary>
        /// через неделю
        /// </summary>
        SevenDaysAfter = 15
    }

    /// <summary>
    /// Selects which thing values are shown and which of them can be edited.
    /// </summary>
    public enum ThingValueType
    {
        /// <summary>
        /// только оценочная стоимость
        /// </summary>
        OnlyEstimated = 0,

        /// <summary>
        /// оценочная и стоимость для реализации
        /// </summary>
        AlienationAndEstimated = 1,

        /// <summary>
        /// оценочная для чтения и стоимость для реализации
        /// </summary>
        AlienationAndReadOnlyEstimated = 2
    }

    /// <summary>
    /// Members have no explicit values, so they number from 0 in order. Reordering them or
    /// inserting one in the middle changes any values already stored.
    /// </summary>
    public enum FiscalPrinterDocType
    {
        /// <summary>
        /// только чек
        /// </summary>
        ReceiptOnly,

        /// <summary>
        /// чек и накладну
        /// </summary>
        ReceiptAndInvoice,
        
        /// <summary>
        /// чек и накладна для каждого лица
        /// </summary>
        ReceiptAndInvoiceForPerson,

        /// <summary>
        /// Чек и накладная, если стоимость вещи выше X
        /// </summary>
        ReceiptAndInvoiceAbove450,
    }

    /// <summary>
    /// Implicit values starting at 0, as in FiscalPrinterDocType.
    /// </summary>
    public enum FiscalPrinterOperationType
    {
        /// <summary>
        /// все (продажи и выдачи \выкупы\внесения)
        /// </summary>
        SalesAndPayments,

        /// <summary>
        /// только продажи (мелочь, скупка)
        /// </summary>
        OnlySales
    }

    /// <summary>
    /// Decides when a personal receipt is generated. ForRedemptionOrShipment (4) combines the cases
    /// covered by 2 and 3.
    /// </summary>
    public enum GeneratePersonalReceipt
    {
        /// <summary>
        /// никогда
        /// </summary>
        No = 0,

        /// <summary>
        /// всегда
        /// </summary>
        Yes = 1,

        /// <summary>
        /// при выкупе
        /// </summary>
        ForRedemption = 2,

        /// <summary>
        /// при выдаче в магазине
        /// </summary>
        ForShipment = 3,

        /// <summary>
        /// при выкупе \ выдаче
        /// </summary>
        ForRedemptionOrShipment = 4,
    }

    /// <summary>
    /// Values of CoreSettings.PersonalDataAuthorizationMethod: 1 asks for the scope and the PIN.
    /// </summary>
    public static class PersonalDataAuthorizationMethod
    {
        public const int ScopeAndPin = 1;
    }
}

namespace Ellenia.Pawnshop.Services.Model.Config
{
    /// <summary>
    /// Implicit values starting at 0, so stored settings depend on the order of the members.
    /// </summary>
    public enum PrintContractLabel
    {
        /// <summary>
        /// Не печатать
        /// </summary>
        None,

        /// <summary>
        /// На этикетке суммарный итог
        /// </summary>
        PrintContractSummary,

        /// <summary>
        /// На этикетке каждой вещи отдельный договор
        /// </summary>
        PrintContractSeparate,

        /// <summary>
        /// На этикетке отдельно каждая вещь.
        /// </summary>
        PrintThingSeparate
    }
}
