/*
 * Filter for closed schedule entries that builds query criteria and a readable summary in
 * CriterionDescription. It always restricts results to entries with Closed true. Description,
 * FromDate and ToDate each add a criterion and a summary part only when set. The date range
 * applies to Date: the From bound is inclusive, and ToDate takes in its whole day.
 */
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Services.Model;
using System;
using System.Collections.Generic;

namespace Ellenia.Pawnshop.Gui.Model.Schedules
{
    public class ScheduleHistoryFilterModel : PawnshopFilterModel
    {
        private DateTime? _fromDate;
        private DateTime? _toDate;
        private string _description;

        public DateTime? FromDate
        {
            get { return _fromDate; }
            set { SetProperty(ref _fromDate, value, () => FromDate); }
        }
        public DateTime? ToDate
        {
            get { return _toDate; }
            set { SetProperty(ref _toDate, value, () => ToDate); }
        }
        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value, () => Description); }
        }

        public override IList<ICriterion> BuildCriterions()
        {
            var criterionList = base.BuildCriterions();

            criterionList.Add(Core.Services.Model.Criteria.Expression.Eq("Closed", true));
            if (!string.IsNullOrEmpty(Description))
            {
                criterionList.Add(Core.Services.Model.Criteria.Expression.MultiLike("Description", Description));
                CriterionDescription += string.Format("  Opis: {0}", Description);
            }

            if (FromDate.HasValue)
            {
                // Inclusive lower bound from FromDate.
                criterionList.Add(Core.Services.Model.Criteria.Expression.Ge("Date", FromDate.Value));
                CriterionDescription += string.Format("  Od daty: {0}", FromDate.Value.ToShortDateString());
            }

            if (ToDate.HasValue)
            {
                // Uses before the next midnight so the whole ToDate day is included, e.g. ToDate
                // the 5th matches a Date of the 5th at 23:59 but not the 6th at 00:00.
                criterionList.Add(Core.Services.Model.Criteria.Expression.Lt("Date", ToDate.Value.AddDays(1)));
                // The summary shows the date the user picked, not the shifted bound used in the
                // query.
                CriterionDescription += string.Format("  Do daty: {0}", ToDate.Value.ToShortDateString());
            }

            return criterionList;
        }

        public override void ClearCriterions()
        {
            // Clearing all three fields leaves only the Closed criterion from this class.
            FromDate = null;
            ToDate = null;
            Description = null;
            base.ClearCriterions();
        }

    }
}
