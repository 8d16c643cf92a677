/*
 * Gives names to the numeric ids of the stored setting rows and to a few int constants built from
 * them. The enum's numbers are grouped by range: below 50 for contract and cost settings, 51-83
 * for sales and store settings, 101-107, then the 2xx, 3xx and 4xx blocks, and 500 on its own.
 * DictionaryEnum copies six SMS ids from SettingItem. KeyDescriptor copies three of those from
 * DictionaryEnum, so both chains end at the same enum values. The static classes hold const
 * fields, which are copied into each calling assembly when it is compiled, so callers must be
 * rebuilt after an id changes.
 */
namespace Ellenia.Pawnshop.Services.Model.Config
{
    /// <summary>
    /// Ids of the Setting rows behind <see cref="Settings"/>. Ids 1-18 and 51-53 follow the older
    /// Setting constants, ids 3, 17, 23-24, 2xx, 3xx and 4xx agree with CoreSettings.CoreIdentifiers,
    /// 101-107 are the scheduler settings, 81 and 500 are read by id elsewhere. The loan history
    /// reads 20, 21, 40, 77 and 78 for the loan state calculator. The other ids are given here.
    /// </summary>
    public enum SettingItem
    {
        /// <summary>
        /// The numbers are what identify a row, so existing members must keep their values. A new
        /// member needs an id that is not used yet, and the gaps (4, 11, 18-19 and 22 here) are
        /// free as far as this enum goes.
        /// </summary>
        IncreasingPawns = 1,
        RoundingMethod = 2,
        PersonalDataAuthorizationMethod = 3,
        NBPRate = 5,
        DefaultSettlementOrder = 6,
        DaysOfWithdrawal = 7,
        VatInitialFee = 8,
        VatInterest = 9,
        VatCharges = 10,
        BalanceWarning = 12,
        OverdueDays = 13,
        RRSOMethod = 14,
        DefaultFilterUnclosed = 15,
        VatFixedCosts = 16,
        CustomizedDescriptions = 17,
        MaxNonInterestCostsWarning = 20,
        MaxOtherCostsWarning = 21,
        AddressPrefix = 23,
        HideSourceOfIncome = 24,
        CapitalBeforeCharges = 25,
        VatWithdrawal = 26,
        VatLatePaymentFee = 27,
        ChargesSimulationBeforeDueDate = 28,
        ChargesSimulationAfterDueDate = 29,
        MaxInterestWarning = 30,
        MaxOverdueInterestWarning = 31,
        CanAddSecondCustomer = 32,
        ShowContractDetailsAfterInsert = 33,
        DefaultContractSorting = 34,
        InitialFeeFiscalDesc = 35,
        InterestFiscalDesc = 36,
        ChargesFiscalDesc = 37,
        FixedCostsFiscalDesc = 38,
        LatePaymentFeeFiscalDesc = 39,
        Due2PaidOnClosing = 40,
        WithdrawalFiscalDesc = 41,
        AutoSettleOverpaid = 42,
        ComplaintProcedure = 43,
        RefundTypeDescription = 44,

        /// <summary>
        /// This block skips 53, so the sales ids are not one unbroken range.
        /// </summary>
        SalesMinProfitRatesForUsedThings = 51,
        SalesMinProfitWarning = 52,
        SalesMinProfitRatesForNewThings = 54,
        SalesMaxDiscountRateForUsedThings = 55,
        SalesMaxDiscountRateForNewThings = 56,
        SalesMaxDiscountWarning = 57,
        SalesDiscountForLoyaltyCard = 58,
        SalesBlockWithoutPrice = 59,
        PictureExportUrl = 60,
        SalesObsoleteMargin = 61,
        PurchaseAbove1000Warning = 62,
        InvoiceToReceiptNipWarning = 63,
        MandatoryCategories = 64,
        MandatoryFiscalReceiptNo = 65,
        VatRateForNewThings = 66,
        VatRateForUsedThings = 67,
        VatRateForScrapMetal = 68,
        OverrideSuggestedPriceBySale = 69,
        AuctionRequiredDataWarning = 70,
        NoPictureWarning = 71,
        JpkSeparateEntryForInvoiceItem = 72,
        GeneratePersonalReceipt = 73,
        SalesInvalidDocTypeWarning = 74,
        ProposeInvoiceToReceipt = 75,
        GoldCategory = 76,
        CalculateSurplusFromSaleNet = 77,
        IncludeLatePaymentFeeForSurplus = 78,
        SilverCategory = 79,
        StoreShowDetails = 80,
        DeletePictureAfterSale = 81,
        ThingValuesOnRegister = 82,
        ShowRelatedForScanBarcode = 83,

        /// <summary>
        /// There is no 104, so code that walks the scheduler ids from 101 to 107 would meet a value
        /// that has no name.
        /// </summary>
        SchedulePaymentDeadline = 101,
        ScheduleRedemptionDeadline = 102,
        SchedulePccDeadline = 103,
        ScheduleCustomerDayOfBirth = 105,
        ScheduleSaleRefundDeadline = 106,
        ScheduleAuctionDeadline = 107,

        /// <summary>
        /// This block skips 211 and 221, so its ids are not contiguous either.
        /// </summary>
        AutoBackups = 201,
        GetUpdates = 202,
        ColorScheme = 203,
        AutoPrinting = 204,
        LastLoggedUser = 205,
        QuestionBeforeExit = 206,
        RememberLastLoggedUser = 207,
        RegistryShowDetails = 208,
        LastViewedChangelog = 209,
        AutoInterestRate = 210,
        EditorProgram = 212,
        EditorProgramArgs = 213,
        EditorLabelPrinter1 = 214,
        CharacterCasing = 215,
        CharacterCasingForThings = 216,
        AutoLoggoutTime = 217,
        ScannerDpi = 218,
        ScannerQuality = 219,
        MinTabMode = 220,
        HeadersDuringExports = 222,
        /// <summary>
        /// EditorLabelPrinter1 is 214, but printers 2-5 are 223-226, so a printer id cannot be
        /// worked out as 214 plus the printer's number. For example, printer 2 would give 215,
        /// which is CharacterCasing.
        /// </summary>
        EditorLabelPrinter2 = 223,
        EditorLabelPrinter3 = 224,
        EditorLabelPrinter4 = 225,
        EditorLabelPrinter5 = 226,
        ForcePasswordChange = 227,

        FiscalPrinter = 301,
        FiscalPrinterCOM = 302,
        FiscalPrinterBaudRate = 303,
        FiscalPrinterProtocol = 304,
        FiscalPrinterTechnicalZeroSymbol = 305,
        FiscalPrinterDocType = 306,
        /// <summary>
        /// 307 and 314 are not used in the fiscal printer block.
        /// </summary>
        FiscalPrinterDataBits = 308,
        FiscalPrinterStopBits = 309,
        FiscalPrinterParity = 310,
        FiscalPrinterHandshake = 311,
        FiscalPrinterOperationType = 312,
        FiscalPrinterLoginPrint = 313,
        FiscalPrinterNipForReceiver = 315,
        FiscalPrinterCommType = 316,
        FiscalPrinterTcpHost = 317,
        FiscalPrinterTcpPort = 318,
        FiscalPrinterOpenDrawerAfterSale = 319,
        FiscalPrinterOpenDrawerAfterContract = 320,

        BarCodeForContracts = 401,
        BarCodeForThings = 402,
        BarCodeCOM = 403,

        SmsEnabled = 410,
        SmsGateway = 411,
        SmsParameter1 = 412,
        SmsParameter2 = 413,
        SmsLoansDays = 414,
        SmsPurchaseDays = 415,
        SmsExecutionDate = 416,

        SignaturePad = 420,
        SignaturePadType = 421,
        SignaturePadPen = 422,
        WebCamera = 430,

        NewLegalRegulations = 500
    }

    /// <summary>
    /// The SMS settings under the names the SMS service and the contract info give them.
    /// </summary>
    public static class DictionaryEnum
    {
        /// <summary>
        /// Each value is the enum id cast to int, for example SmsGateway = 411 and SmsExecutionDate
        /// = 416, so it matches the SettingItem member exactly.
        /// </summary>
        public const int SmsGateway = (int)SettingItem.SmsGateway;
        public const int SmsParameter1 = (int)SettingItem.SmsParameter1;
        public const int SmsParameter2 = (int)SettingItem.SmsParameter2;
        public const int SmsLoansDays = (int)SettingItem.SmsLoansDays;
        public const int SmsPurchaseDays = (int)SettingItem.SmsPurchaseDays;
        public const int SmsExecutionDate = (int)SettingItem.SmsExecutionDate;
    }

    public static class KeyDescriptor
    {
        /// <summary>
        /// Only the gateway and its two parameters are exposed here (411, 412, 413), not the
        /// day-count or execution-date ids.
        /// </summary>
        public const int SmsGateway = DictionaryEnum.SmsGateway;
        public const int SmsParameter1 = DictionaryEnum.SmsParameter1;
        public const int SmsParameter2 = DictionaryEnum.SmsParameter2;
    }

    /// <summary>
    /// The categories of gold and silver that the store's state counts apart.
    /// </summary>
    public static class StoreStateCategory
    {
        /// <summary>
        /// The values are the ids of the GoldCategory and SilverCategory settings (76 and 79),
        /// taken straight from SettingItem.
        /// </summary>
        public const int Gold = (int)SettingItem.GoldCategory;
        public const int Silver = (int)SettingItem.SilverCategory;
    }
}
