/*
 * Builds the "pro" values for one prolongation. Dates, days, costs and total are copied from the
 * Prolongate, rates are formatted as text the same way LoanCodes formats them, and an RRSO
 * percentage is computed from the prolonged amount. The injected Settings decide only which costs
 * enter that calculation.
 */
using System.Collections.Generic;

using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Um Codes
    /// </summary>
    public class ProlongateCodes : Codes<Prolongate>
    {
        /// <summary>
        /// Read only by CalculateRrso, for its RRSOMethod.
        /// </summary>
        private readonly Settings _settings;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProlongateCodes"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public ProlongateCodes(Settings settings)
            : base("pro")
        {
            // Stored without a null check. CalculateRrso reads it on every GetCodes call, so it
            // must be set.
            _settings = settings;
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(Prolongate item)
        {
            // The initial fee rate prints with "%", except when the "zł"
            // unit is chosen for fee type 1.
            return new Dictionary<string, object>
                       {
                           { "data", item.Date },
                           { "data_spl", item.DueDate },
                           { "dni", item.Days },
                           { "opis", item.Description },
                           { "oplaty", item.Costs },
                           { "do_splaty", item.Total },
                           { "opl_manip_st", item.InitialFeeType == 1 ? item.InitialFeeRate.ToString("N2") : item.InitialFeeRate.ToString("0.00") + "%" },
                           { "opl_manip_st1", item.InitialFeeType == 1 ? "zł" : "kwoty pożyczki" },
                           { "opl_manip", item.InitialFee },
                           { "opl_dod", item.Charges },
                           { "opl_odsetki", item.Interest },
                           { "opl_oproc", item.InterestRate.ToString("0.00000") + "%" },
                           { "opl_oproc_rocz", item.InterestRateByYear.ToString("0.00") + "%" },
                           { "opl_oproc_przet", item.OverdueInterestRate.ToString("0.00000") + "%" },
                           { "opl_oproc_przet_rocz", item.OverdueInterestRateByYear.ToString("0.00") + "%" },
                           { "opl_dod_st", item.ChargesType == 1 ? item.ChargesRate.ToString("N2") : item.RealChargesRate.ToString("0.000") + "%" },
                           { "opl_dod_st1", item.ChargesType == 1 ? "zł" : "kwoty pożyczki" },
                           { "opl_rrso", CalculateRrso(item).ToString("0.0") + "%" }
                       };
        }

        /// <summary>
        /// Returns the figure printed with one decimal as "opl_rrso". It always uses the date-range
        /// overload, between the prolongation date and its due date.
        /// </summary>
        private double CalculateRrso(Prolongate item)
        {
            // The base total is the prolonged amount plus interest and initial fee, so 1000 + 40 +
            // 10 gives 1050.
            var totalDue = item.ProlongateLoan + item.Interest + item.InitialFee;
            // Only the InitialFeeInterestCharges method adds charges, so charges of 5 raise the
            // total to 1055, and every other method leaves them out. LoanCodes works the other
            // way: it starts from the full due total and subtracts charges under
            // InitialFeeInterest.
            if (this._settings.RRSOMethod == RrsoMethod.InitialFeeInterestCharges)
                totalDue += item.Charges;
            // A new calculator is made per call, and nothing is kept between items.
            var loanStateCalculator = new LoanStateCalculator();
            // Unlike the loan calculation, there is no extra first day and no installment branch
            // here.
            return loanStateCalculator.CalculateRRSO(item.Date, item.DueDate, item.ProlongateLoan, totalDue);
        }
    }
}
