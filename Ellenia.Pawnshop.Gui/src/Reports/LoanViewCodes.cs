/*
 * Maps a loan print view to named values, mostly passing fields through and deriving a few
 * combined ones.
 */
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Reports
{
	public class LoanViewCodes : Codes<LoanPrintView>
	{
		public LoanViewCodes()
			: base("um")
		{
		}

		protected override IDictionary<string, object> GetCodes(LoanPrintView item)
		{
			// klient puts name and address on two lines, and status is null when StatusDesc is
			// missing. kwota_zwr adds RealCosts to PaidAmount, so 1000 paid with 80 costs gives
			// 1080, and the net key adds RealCostsNet instead. nr_umowy keeps the number object,
			// while nr_umowy_dl holds its full string.
			var data = new Dictionary<string, object>
			{
				{ "nr_umowy", item.ContractNo },
				{ "nr_umowy_dl", item.ContractNo?.ToFullString() },
				{ "kwota", item.Amount },
				{ "klient", item.Name + "\n" + item.Address },
				{ "klient_nazwa", item.Name },
				{ "klient_adres", item.Address },
				{ "data", item.Date },
				{ "data_spl", item.DueDate },
				{ "data_przew", item.AlienationDate },
				{ "oplaty", item.Costs },
				{ "oplaty_pob", item.RealCosts },
				{ "status", item.StatusDesc?.Value },
				{ "zabezpieczenie", item.Insurance },
				{ "operacje", item.Events },
				{ "info", item.Description },
				{ "opis_zabezp", item.Pawns },
				{ "wart_zast", item.EstimatedValue },
				{ "kwota_zwr", item.PaidAmount + item.RealCosts },
				{ "kwota_zwr_net", item.PaidAmount + item.RealCostsNet },
				{ "data_zwr", item.PaidDate },
				{ "kwota_sprz", item.SaleAmount },
				{ "kwota_sprz_net", item.SaleAmountNet },
				{ "data_sprz", item.SaleDate },
				{ "prowizja_net", item.ProfitNet },
				{ "prowizja", item.Profit },
			};

			return data;
		}
	}
}
