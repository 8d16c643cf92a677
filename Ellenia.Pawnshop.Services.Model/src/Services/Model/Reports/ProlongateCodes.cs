/*
 * Produces named values for a loan prolongation under the "pro" prefix. It formats fee and
 * interest rates as display text and computes the RRSO from the kept Settings.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;
using Settings = Ellenia.Pawnshop.Services.Model.Config.Settings;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    public class ProlongateCodes : Codes<Prolongate> 
    {
        private readonly Settings _settings;

        public ProlongateCodes(Settings settings) : base("pro")
        {
            _settings = settings;
        }

        protected sealed override IDictionary<string, object> GetCodes(Prolongate item)
        {
            // Type 1 fees print as an amount with N2 plus "zł"; any other type prints as a
            // percentage plus "kwoty pożyczki". For example, rate 1.5 gives "1.50%". The
            // percentage form of opl_dod_st uses RealChargesRate, not ChargesRate. Interest rates
            // use five decimals and yearly rates two.
            return new Dictionary<string, object>
            {
                {"data", item.Date},
                {"data_spl", item.DueDate },
                {"dni", item.Days },
                {"opis", item.Description},
                {"oplaty", item.Costs},
                {"do_splaty", item.Total},
                {"opl_manip_st", item.InitialFeeType == 1 ? item.InitialFeeRate.ToString("N2") : item.InitialFeeRate.ToString("0.00") + "%" },
                {"opl_manip_st1", item.InitialFeeType == 1 ? "zł" : "kwoty pożyczki" },
                {"opl_manip", item.InitialFee},
                {"opl_dod", item.Charges},
                {"opl_odsetki", item.Interest},
                {"opl_oproc", item.InterestRate.ToString("0.00000") + "%"},
                {"opl_oproc_rocz", item.InterestRateByYear.ToString("0.00") + "%"},
                {"opl_oproc_przet", item.OverdueInterestRate.ToString("0.00000") + "%"},
                {"opl_oproc_przet_rocz", item.OverdueInterestRateByYear.ToString("0.00") + "%"},
                {"opl_dod_st", item.ChargesType == 1 ? item.ChargesRate.ToString("N2") : item.RealChargesRate.ToString("0.0000") + "%" },
                {"opl_dod_st1", item.ChargesType == 1 ? "zł" : "kwoty pożyczki" },
                {"opl_rrso", CalculateRrso(item).ToString("0.0") + "%" },
            };
        }

        private double CalculateRrso(Prolongate item)
        {
            // Example: ProlongateLoan 1000, Interest 50 and InitialFee 20 give 1070; with the
            // InitialFeeInterestCharges method and Charges 10 it is 1080. That total and the 1000
            // principal go to CalculateRRSO over the prolongation date through DueDate.
            var amount = item.ProlongateLoan + item.Interest + item.InitialFee;

            if (_settings.RRSOMethod == RrsoMethod.InitialFeeInterestCharges)
                amount = amount + item.Charges;

            var termDate = item.DueDate;

            return new LoanStateCalculator(_settings).CalculateRRSO(item.Date, termDate, item.ProlongateLoan, amount);
        }
    }
}
