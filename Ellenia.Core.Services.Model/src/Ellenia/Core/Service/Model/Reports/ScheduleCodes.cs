/*
 * Maps a schedule entry to report fields under the "ter" prefix; nr_umowy_dl is null without a
 * contract number, else its full form with company symbol.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Service.Model.Reports
{
	public class ScheduleCodes : Codes<ScheduleView>
	{
		public ScheduleCodes()
			: base("ter")
		{ }

		protected override IDictionary<string, object> GetCodes(ScheduleView item)
		{
			return new Dictionary<string, object>
			{
				{ "akcja", item.ActionDate },
				{ "data", item.Date },
				{ "nr_umowy", item.ContractNo },
				{ "nr_umowy_dl", item.ContractNo?.ToFullString() },
				{ "opis", item.Description }
			};
		}

	}
}
