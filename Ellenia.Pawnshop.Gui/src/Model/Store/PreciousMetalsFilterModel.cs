/*
 * Filters the precious-metals listing, adding to the point filter a list of excluded Ids and a
 * choice between the current state and the state on a date. Each assignment to Type resets Date to
 * today, including the one made in the constructor. BuildCriterions adds a NOT IN criterion on Id
 * and appends the date to the criterion description.
 */
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Services.Model.Criteria;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	public class PreciousMetalsFilterModel : PointFilterModel
	{
		private int[] _excludes;
		private int _type;
		private DateTime? _date;

		public PreciousMetalsFilterModel()
		{
			this.Type = (int)Services.Model.PreciousMetalsView.PreciousMetalsStatusType.Current;
		}

		public int[] Excludes
		{
			get { return _excludes; }
			set { this.SetProperty(ref _excludes, value, () => this.Excludes); }
		}

		public int Type
		{
			get { return _type; }
			set 
			{
				this.SetProperty(ref _type, value, () => this.Type);
				// Date is reset on every assignment to Type, whatever the new value.
				this.Date = DateTime.Today;
			}
		}

		public IDictionary<int, string> Types
		{
			get
			{
				// A new dictionary is built on each read. It maps the two status types to their
				// display labels.
				return new Dictionary<int, string>
				{
					{ (int)Services.Model.PreciousMetalsView.PreciousMetalsStatusType.Current, "Stan aktualny" },
					{ (int)Services.Model.PreciousMetalsView.PreciousMetalsStatusType.OnDate, "Stan na dzień" },
				};
			}
		}

		public DateTime? Date
		{
			get { return _date; }
			set { this.SetProperty(ref _date, value, () => this.Date); }
		}

		public override IList<ICriterion> BuildCriterions()
		{
			var result = base.BuildCriterions();

			if (Excludes != null)
			{
				// Rows whose Id appears in Excludes are filtered out. When Excludes is null, no
				// exclusion is applied.
				result.Add(Ellenia.Core.Services.Model.Criteria.Expression.Not(Ellenia.Core.Services.Model.Criteria.Expression.In("Id", Excludes)));
			}

			// When Date is null, today's date is shown in the description.
			CriterionDescription += string.Format("  Stan na dzień: {0:d}", Date ?? DateTime.Today);

			return result;
		}
	}
}
