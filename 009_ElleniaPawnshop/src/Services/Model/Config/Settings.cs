using System;
using System.Collections.Generic;
using System.Dynamic;

namespace Ellenia.Pawnshop.Services.Model.Config
{
    /// <summary>
    /// Typed snapshot of the Setting rows; it is Serializable so DeepCopy can clone it.
    /// </summary>
    [Serializable]
    public class Settings
    {
        public decimal IncreasingPawnsValue { get; set; }
        public int RoundingMethod { get; set; }
	    public int DefaultLoanLength { get; set; }
	    public int DefaultSettlementOrder { get; set; }
	    public int DaysOfWithdrawal { get; set; }

	    public decimal VatInterest { get; set; }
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
        public string VatChargesDesc
        {
            get
            {
                return VatCharges < 0 ? "zw" : VatCharges.ToString("0") + "%";
            }
        }

        public decimal VatInitialFee { get; set; }
        public string VatInitialFeeDesc
        {
            get
            {
                return VatInitialFee < 0 ? "zw" : VatInitialFee.ToString("0") + "%";
            }
        }

        public decimal VatFixedCosts { get; set; }
        public string VatFixedCostsDesc
        {
            get
            {
                return VatFixedCosts < 0 ? "zw" : VatFixedCosts.ToString("0") + "%";
            }
        }
	    
	    public bool AllowReorganizePawns { get; set; }
	    public decimal NBPRate { get; set; }
        /// <summary>
        /// Daily cap equal to four times NBPRate spread over the current year's days. For example
        /// NBPRate 5 gives 20/365 = 0.05479, or 20/366 in a leap year. The result depends on the
        /// date it is read.
        /// </summary>
        public decimal MaxInterestRate { get { return Math.Round(4m * NBPRate / (DateTime.Today.Year % 4 == 0 && DateTime.Today.Year % 100 != 0 || DateTime.Today.Year % 400 == 0 ? 366m : 365m), 5); } }
        public decimal MaxInitialRate { get; set; }
        public BalanceWarning BalanceWarning { get; set; }
	    /// <summary>
	    /// Keys come from the Setting.Items positions of the OverdueDays setting.
	    /// </summary>
	    public IDictionary<int, string> OverdueDays { get; set; }
	    public RrsoMethod RRSOMethod { get; set; }
	    public bool DefaultFilterUnclosed { get; set; }
        
        public bool AutoBackups { get; set; }
        public bool GetUpdates { get; set; }
        public string ColorScheme { get; set; }
        public bool ShowPrintDialog { get; set; }
        public bool QuestionBeforeExit { get; set; }
        public string LastLoggedUser { get; set; }
        public bool RegistryShowDetails { get; set; }
        public string LastViewedChangelog { get; set; }
        public bool AutoInterestRate  { get; set; }

        public string[] CustomizedDescriptions { get; set; }        
        public bool VerifyOverdueInterest { get; set; }

        public int SalesMinProfitRates { get; set; }
        public SalesWarning SalesMinProfitWarning { get; set; }

        public bool InventoryNetAmountForNewThings { get; set; }

        public bool FiscalPrinter { get; set; }
        public int FiscalPrinterCOM { get; set; }
        public string FiscalPrinterCOMName { get; set; }
        public int FiscalPrinterBaudRate { get; set; }
        public int FiscalPrinterBaudRateValue { get; set; }
        public FiscalPrinterProtocol FiscalPrinterProtocol { get; set; }
        public string FiscalPrinterTechnicalZeroSymbol { get; set; }
        public bool FiscalPrinterPrintForInvoice { get; set; }

        public ScheduleDays SchedulerPaymentDeadline { get; set; }
        public ScheduleDays SchedulerRedemptionDeadline { get; set; }
        public ScheduleDays SchedulerCustomerDayOfBirth { get; set; }
    }
}
