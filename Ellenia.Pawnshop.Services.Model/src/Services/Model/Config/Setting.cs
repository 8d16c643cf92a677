/*
 * Holds one configuration entry as a string Value plus metadata, and offers typed views over that
 * string. IntValue, DecimalValue and BoolValue parse and format Value, while DecimalPlaces,
 * MaxLength and Items read Parameters, whose meaning depends on Type as the remarks table
 * describes. ToString combines these views to produce display text: the chosen list item for Type
 * 1, a fixed marker for negative Type 3 values, and otherwise Value followed by Unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Pawnshop.Services.Model.Config
{
    /// <remarks>
    /// Type jest metadanymi określa jak prezentować ustawienie na ekranie użytkownika i służy
    /// do rzutowania ustawienia na odpowienie pole konfiguracji.
    /// 
    /// <list type="table">
    ///	    <listheader>
    ///		    <term>Type</term><description>Detali</description>
    ///	    </listheader>
    ///	    <item>
    ///		    <term>0</term><description>wartość decimal</description>
    ///	    </item>
    ///	    <item>
    ///		    <term>1</term><description>wartość int z listy wyboru określonej przez Parameters</description>
    ///	    </item>
    ///	    <item>
    ///		    <term>2</term><description>wartość tekstowa, max długiść określona przez Parameters</description>
    ///	    </item>
    ///	    <item>
    ///		    <term>3</term><description>wartość decimal, gdzie negatywny wynik oznacza wyłączoną opcję</description>
    ///	    </item>
    ///	    <item>
    ///		    <term>5</term><description>wartość decimal, gdzie 0 oznacza wyłączoną opcję</description>
    ///	    </item>
    /// </list>
    /// 
    /// </remarks>

    [Serializable]
    public class Setting
    {
        /// <summary>
        /// Named integer constants grouped into numeric ranges; this class does not read them
        /// itself.
        /// </summary>
        public const int IncreasingPawnsValue = 01;
        public const int RoundingMethod = 02;
        public const int AllowReorganizePawns = 03;
        public const int DefaultLoanLength = 04;
        public const int NBPRate = 05;
        public const int DefaultSettlementOrder = 06;
        public const int DaysOfWithdrawal = 07;
        public const int VatRateForInitialFee = 08;
        public const int VatRateForInterest = 09;
        public const int VatRateForCharges = 10;
        public const int MaxInitialRate = 11;
        public const int BalanceWarning = 12;
        public const int OverdueDays = 13;
        public const int RrsoMethod = 14;
        public const int DefaultFilterUnclosed = 15;
        public const int VatRateForFixedCosts = 16;
        public const int CustomizedDescription = 17;
        public const int VerifyOverdueInterest = 18;
        public const int SalesMinProfitRates = 51;
        public const int SalesMinProfitWarning = 52;
        public const int InventoryNetAmountForNewThings = 53;
        public const int SchedulerPaymentDeadline = 101;
        public const int SchedulerRedemptionDeadline = 102;
        public const int SchedulerCustomerDayOfBirth = 105;        

        public const int AutoBackups = 201;
        public const int GetUpdates = 202;
        public const int ColorTheme = 203;
        public const int ShowPrintDlg = 204;
        public const int LastLoggedUser = 205;
        public const int QuestionBeforeExit = 206;
        public const int RegistryShowDetails = 208;
        public const int LastViewedChangelog = 209;
        public const int AutoInterestRate = 210;
        public const int MaxBackups = 211;

        public const int FiscalPrinter = 301;
        public const int FiscalPrinterCOM = 302;
        public const int FiscalPrinterBaudRate = 303;
        public const int FiscalPrinterProtocol = 304;
        public const int FiscalPrinterTechnicalZeroSymbol = 305;
        public const int FiscalPrinterPrintForInvoice = 307;        

        private int _id;

        public Setting()
        {
            _id = 0;
        }

        public int Id { get { return _id; } }
        public string Kind { get; set; }
        public int Type { get; set; }
        public bool CanEdit { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Parameters { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
        public bool Visible { get; set; }

        /// <summary>
        /// A null or non-numeric Value reads as 0, because TryParse leaves the out value at 0 when
        /// it fails; "abc" gives 0.
        /// </summary>
        public int IntValue
        {
            get
            {
                int value = 0;
                int.TryParse(Value, out value);
                return value;
            }
            set
            {
                Value = value.ToString();
            }
        }

        /// <summary>
        /// Parsing and formatting both use the current culture, so a value written here reads back
        /// the same only under that culture; unparsable text gives 0.
        /// </summary>
        public decimal DecimalValue
        {
            get
            {
                decimal value = 0m;
                decimal.TryParse(Value, out value);
                return value;
            }
            set
            {
                Value = value.ToString();
            }
        }

        /// <summary>
        /// Reads Parameters as an integer; a missing or non-numeric Parameters gives 0.
        /// </summary>
        public int DecimalPlaces
        {
            get
            {
                int value = 0;
                int.TryParse(Parameters, out value);
                return value;
            }
        }

        /// <summary>
        /// Only the exact text "0" is false; null, an empty string or "false" all read as true.
        /// </summary>
        public bool BoolValue
        {
            get
            {
                return Value != "0";
            }
            set
            {
                Value = value ? "1" : "0";
            }
        }

        /// <summary>
        /// The 50 default is returned whenever Parameters is missing or not a number.
        /// </summary>
        public int MaxLength
        {
            get
            {
                // On failure TryParse resets value to 0, so the next line must set 50 again;
                // without it, Parameters "abc" would yield 0.
                int value = 50;
                if (!int.TryParse(Parameters, out value))
                    value = 50;
                return value;
            }
        }

        /// <summary>
        /// Splits Parameters on ';' and keys each piece by its position, so "a;b;c" gives {0:"a",
        /// 1:"b", 2:"c"}. Empty pieces are kept, so "a;;b" gives three entries. The result is null
        /// when Parameters is null or empty.
        /// </summary>
        public IDictionary<int, string> Items
        {
            get
            {
                if (!string.IsNullOrEmpty(Parameters))
                {
                    var vals = Parameters.Split(';');

                    return vals.Select((v, i) => new { Key = i, Value = v }).ToDictionary(x => x.Key, y => y.Value);
                }

                return null;
            }
        }

        public override string ToString()
        {
            string result = string.Empty;

            // For a list setting, IntValue is the key into Items. A stored value with no matching
            // position, such as 3 for "a;b;c", throws KeyNotFoundException.
            if (Type == 1 && !string.IsNullOrEmpty(Parameters))
            {
                return Items[IntValue];
            }

            // A negative decimal in a Type 3 setting is shown as the fixed text "zw" instead of
            // the number.
            if (Type == 3 && DecimalValue < 0m)
            {
                return "zw";
            }

            // In every other case, Unit is appended after a space, so Value "5" with Unit "%"
            // gives "5 %". Value is returned unchanged when Unit is empty.
            result = Value;

            if (!string.IsNullOrEmpty(Unit))
            {
                result += " " + Unit;
            }

            return result;
        }
    }
}
