/*
 * Maps an event log entry to report fields under the "ope" prefix, with the date formatted as
 * year-month-day hours and minutes.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Service.Model.Reports
{
	public class EventLogCodes : Codes<EventsLog>
	{
		public EventLogCodes()
			: base("ope")
		{ }

		protected override IDictionary<string, object> GetCodes(EventsLog item)
		{
			return new Dictionary<string, object>
			{
				{ "data", item.Date.ToString("yyyy-MM-dd HH:mm")},
				{ "opis", item.Description},
				{ "typ", item.Type },
				{ "uzt", item.UserSymbol },
				{ "ile", item.Id }
			};
		}
	}
}
