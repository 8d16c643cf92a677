/*
 * Maps a loan prolongation to named values for its dates, costs and rates, formatted the same way
 * as the loan codes. It also computes a cost rate for the prolongation period from the prolonged
 * amount.
 */
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
	public class ProlongateCodes : Codes<Prolongate>
	{
		public ProlongateCodes()
			: base("pro")
		{
		}

		protected override IDictionary<string, object> GetCodes(Prolongate item)
		{
			// When InitialFeeType or ChargesType is 1, the rate prints as an N2 amount with unit
			// zł; otherwise it prints as a percentage. The charges percentage reads
			// RealChargesRate.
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
				{ "opl_rrso", CalculateRrso(item).ToString("0.0") + "%" },
			};
		}

		/// <summary>
		/// The cost base is the prolonged amount plus interest and initial fee, with charges added
		/// only under FullCostVersion. For example, 1000 prolonged, 50 interest, 20 fee and 10
		/// charges give 1070, or 1080 under FullCostVersion. The period runs from Date to DueDate.
		/// </summary>
		private double CalculateRrso(Prolongate item)
		{
			var total = item.ProlongateLoan + item.Interest + item.InitialFee;

			if (Global.Settings.RRSOMethod == RrsoMethod.FullCostVersion)
			{
				total += item.Charges;
			}

			var endDate = item.DueDate;
			var calculator = new LoanStateCalculator();

			return calculator.CalculateRRSO(item.Date, endDate, item.ProlongateLoan, total);
		}
	}
}
