/*
 * Holds application settings as typed, serializable properties, most of them plain stored values.
 * A few members are computed on every read from the stored ones and keep no state of their own.
 * The VAT description getters turn a rate into display text, with any negative rate shown as
 * exempt. MaxInterestRate turns NBPRate into a daily cap that depends on today's date. VatRateFor
 * picks one of three stored VAT rates by thing type, so changes to those properties show up on the
 * next call with no refresh step.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO.Ports;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Config
{
    /// <summary>
    /// Typed snapshot of the Setting rows; it is Serializable so DeepCopy can clone it.
    /// </summary>
    [Serializable]
    public class Settings : CoreSettings
    {
        public decimal IncreasingPawnsValue { get; set; }
        public int RoundingMethod { get; set; }
	    public int DefaultLoanLength { get; set; }
	    public int DefaultSettlementOrder { get; set; }
	    public int DaysOfWithdrawal { get; set; }

	    public decimal VatInterest { get; set; }
        /// <summary>
        /// The text is computed from VatInterest on every read, so it always matches the current
        /// rate. Only a strictly negative value is exempt: 0 gives "0%", not "zw", and -1 gives
        /// "zw".
        /// </summary>
        public string VatInterestDesc
        {
            get
            {
                // A negative rate means exempt ("zw"). Otherwise the rate is rounded to a whole
                // percent, so 8.5 shows as "9%" or "8%" depending on midpoint rounding.
                return VatInterest < 0 ? "zw" : VatInterest.ToString("0") + "%";
            }
        }

        public decimal VatCharges { get; set; }
        /// <summary>
        /// Follows the same rule as VatInterestDesc, applied to VatCharges. For example 23 gives
        /// "23%" and -1 gives "zw".
        /// </summary>
        public string VatChargesDesc
        {
            get
            {
                // Format "0" drops the decimal places, so a rate such as 22.6 is shown as a whole
                // percent.
                return VatCharges < 0 ? "zw" : VatCharges.ToString("0") + "%";
            }
        }

        public decimal VatInitialFee { get; set; }
        /// <summary>
        /// Follows the same negative-means-"zw" rule, applied to VatInitialFee.
        /// </summary>
        public string VatInitialFeeDesc
        {
            get
            {
                return VatInitialFee < 0 ? "zw" : VatInitialFee.ToString("0") + "%";
            }
        }

        public decimal VatFixedCosts { get; set; }
        /// <summary>
        /// Follows the same negative-means-"zw" rule, applied to VatFixedCosts.
        /// </summary>
        public string VatFixedCostsDesc
        {
            get
            {
                return VatFixedCosts < 0 ? "zw" : VatFixedCosts.ToString("0") + "%";
            }
        }
	    
	    public bool AllowReorganizePawns { get; set; }
	    /// <summary>
	    /// MaxInterestRate reads this value directly and keeps no copy. A change here therefore
	    /// alters the cap on its next read.
	    /// </summary>
	    public decimal NBPRate { get; set; }
        /// <summary>
        /// Daily cap equal to four times NBPRate spread over the current year's days. For example
        /// NBPRate 5 gives 20/365 = 0.05479, or 20/366 in a leap year. The result depends on the
        /// date it is read.
        /// </summary>
        public decimal MaxInterestRate { get { return Math.Round(4m * NBPRate / (DateTime.Today.Year % 4 == 0 && DateTime.Today.Year % 100 != 0 || DateTime.Today.Year % 400 == 0 ? 366m : 365m), 5); } }
        /// <summary>
        /// Unlike MaxInterestRate, this cap is stored as given and is not derived from NBPRate or
        /// the date.
        /// </summary>
        public decimal MaxInitialRate { get; set; }
        public BalanceWarning BalanceWarning { get; set; }
	    /// <summary>
	    /// Keys come from the Setting.Items positions of the OverdueDays setting.
	    /// </summary>
	    public IDictionary<int, string> OverdueDays { get; set; }
	    /// <summary>
	    /// Holds an RrsoMethod enum value. It is a plain stored property with no derived member.
	    /// </summary>
	    public RrsoMethod RRSOMethod { get; set; }
	    public DefaultFilterUnclosed DefaultFilterUnclosed { get; set; }
        
        public bool ShowPrintDialog { get; set; }
        public bool AutoInterestRate  { get; set; }

        public bool VerifyOverdueInterest { get; set; }

        public int SalesMinProfitRates { get; set; }
        public SalesWarning SalesMinProfitWarning { get; set; }

        public bool InventoryNetAmountForNewThings { get; set; }

        public int FiscalPrinterBaudRateValue { get; set; }
        public bool FiscalPrinterPrintForInvoice { get; set; }

        public ScheduleDays SchedulerPaymentDeadline { get; set; }
        public ScheduleDays SchedulerRedemptionDeadline { get; set; }
        public ScheduleDays SchedulerCustomerDayOfBirth { get; set; }

        // Loans: settlement, costs caps, printouts.
        public bool CapitalBeforeCharges { get; set; }
        public bool AutoSettleOverpaid { get; set; }
        public bool Due2PaidOnClosing { get; set; }
        /// <summary>
        /// This rate has no matching text property. A negative value here is not turned into "zw"
        /// by this class.
        /// </summary>
        public decimal VatWithdrawal { get; set; }
        /// <summary>
        /// Like VatWithdrawal, this rate has no text property, so its display text must be formed
        /// elsewhere.
        /// </summary>
        public decimal VatLatePaymentFee { get; set; }
        public bool ChargesSimulationBeforeDueDate { get; set; }
        /// <summary>
        /// This is an int, while the neighbouring ChargesSimulationBeforeDueDate is a bool. Both
        /// are stored as given with no check on the range.
        /// </summary>
        public int ChargesSimulationAfterDueDate { get; set; }
        public bool SkipChargesSimulationAfterDueDate { get; set; }
        public SalesWarning MaxNonInterestCostsWarning { get; set; }
        public SalesWarning MaxInterestWarning { get; set; }
        public SalesWarning MaxOverdueInterestWarning { get; set; }
        public SalesWarning MaxOtherCostsWarning { get; set; }
        public AmountType CalculateSurplusFromSaleNet { get; set; }
        public bool IncludeLatePaymentFeeForSurplus { get; set; }
        public bool NewLegalRegulations { get; set; }
        public bool CanAddSecondCustomer { get; set; }
        public bool ShowContractDetailsAfterInsert { get; set; }
        public bool DefaultContractSorting { get; set; }
        public string ComplaintProcedure { get; set; }
        public string RefundTypeDescription { get; set; }
        public string InitialFeeFiscalDesc { get; set; }
        public string InterestFiscalDesc { get; set; }
        public string ChargesFiscalDesc { get; set; }
        public string FixedCostsFiscalDesc { get; set; }
        public string LatePaymentFeeFiscalDesc { get; set; }
        public string WithdrawalFiscalDesc { get; set; }

        // Sales and store.
        public int SalesMinProfitRatesForUsedThings { get; set; }
        /// <summary>
        /// Stored as a separate value from SalesMinProfitRates. This class does not link the two or
        /// derive one from the other.
        /// </summary>
        public int SalesMinProfitRatesForNewThings { get; set; }
        public int SalesMaxDiscountRateForUsedThings { get; set; }
        public int SalesMaxDiscountRateForNewThings { get; set; }
        public SalesWarning SalesMaxDiscountWarning { get; set; }
        public int SalesDiscountForLoyaltyCard { get; set; }
        public bool SalesBlockWithoutPrice { get; set; }
        public int SalesObsoleteMargin { get; set; }
        public SalesWarning SalesInvalidDocTypeWarning { get; set; }
        public SalesWarning PurchaseAbove1000Warning { get; set; }
        public SalesWarning AuctionRequiredDataWarning { get; set; }
        public SalesWarning NoPictureWarning { get; set; }
        public InvoiceToReceiptNipWarning InvoiceToReceiptNipWarning { get; set; }
        public bool ProposeInvoiceToReceipt { get; set; }
        public GeneratePersonalReceipt GeneratePersonalReceipt { get; set; }
        public OverrideSuggestedPrice OverrideSuggestedPriceBySale { get; set; }
        public ThingValueType ThingValuesOnRegister { get; set; }
        public bool MandatoryCategories { get; set; }
        public bool MandatoryFiscalReceiptNo { get; set; }
        public bool JpkSeparateEntryForInvoiceItem { get; set; }
        public string PictureExportUrl { get; set; }
        public bool DeletePictureAfterSale { get; set; }
        public bool StoreShowDetails { get; set; }
        public bool ShowRelatedForScanBarcode { get; set; }
        public int GoldCategory { get; set; }
        public int SilverCategory { get; set; }
        /// <summary>
        /// This rate is returned by VatRateFor when the thing type equals Contracts.ThingType.New.
        /// </summary>
        public decimal VatRateForNewThings { get; set; }
        /// <summary>
        /// This rate is returned by VatRateFor for every thing type other than New and ScrapMetal.
        /// </summary>
        public decimal VatRateForUsedThings { get; set; }
        /// <summary>
        /// This rate is returned by VatRateFor when the thing type equals
        /// Contracts.ThingType.ScrapMetal.
        /// </summary>
        public decimal VatRateForScrapMetal { get; set; }

        /// <summary>
        /// VAT rate of a thing of the given type (Contracts.ThingType); used goods are the default.
        /// </summary>
        public decimal VatRateFor(int thingType)
        {
            // New is checked first, then ScrapMetal, and anything else falls through to the
            // used-goods rate. For example, if VatRateForUsedThings is 23 and thingType matches
            // neither constant, the result is 23.
            return thingType == Contracts.ThingType.New ? VatRateForNewThings
                : thingType == Contracts.ThingType.ScrapMetal ? VatRateForScrapMetal
                : VatRateForUsedThings;
        }

        public ScheduleDays SchedulerPccDeadline { get; set; }
        public ScheduleDays SchedulerSaleRefundDeadline { get; set; }
        public ScheduleDays SchedulerAuctionDeadline { get; set; }

        // Program and workstation.
        public bool HideSourceOfIncome { get; set; }
        public CharacterCasing CharacterCasingForThings { get; set; }

        // Devices.
        public FiscalPrinterDocType FiscalPrinterDocType { get; set; }
        public FiscalPrinterOperationType FiscalPrinterOperationType { get; set; }
        public bool BarCodeForContracts { get; set; }
        public bool BarCodeForThings { get; set; }

        // SMS.
        public ScheduleDays SmsLoansDays { get; set; }
        public ScheduleDays SmsPurchaseDays { get; set; }
        /// <summary>
        /// Being nullable, this property can hold no date at all. Callers should check HasValue
        /// before reading Value.
        /// </summary>
        public DateTime? SmsExecutionDate { get; set; }
    }
}
