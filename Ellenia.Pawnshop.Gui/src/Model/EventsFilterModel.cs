using System;
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// Filter of the cash register (EventsViewModel): the daily report (ReportType 0) shows one
    /// day, the period report (1) the days from FromDate to ToDate. The events loader reads the
    /// IdCompany and Date criteria back to find the balance before the first row.
    /// </summary>
    public class EventsFilterModel : PeriodFilterModel
    {
        private int _reportType;
        private DateTime? _date;

        public EventsFilterModel()
        {
            ReportType = 0;
            Date = DateTime.Today;
        }

        /// <summary>0 the daily report, 1 the period report.</summary>
        public int ReportType
        {
            get { return _reportType; }
            set { SetProperty(ref _reportType, value, () => ReportType); }
        }

        public IDictionary<int, string> ReportTypes
        {
            get { return new Dictionary<int, string> { { 0, "raport dzienny" }, { 1, "raport okresowy" } }; }
        }

        /// <summary>The day of the daily report.</summary>
        public DateTime? Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value, () => Date); }
        }

        public override IList<ICriterion> BuildCriterions()
        {
            if (ReportType != 0)
                return base.BuildCriterions();

            // The daily report skips the period bounds of the base and keeps the point's.
            var point = new Ellenia.Core.Gui.Model.Common.PointFilterModel();
            var criterions = point.BuildCriterions();
            CriterionDescription = point.CriterionDescription;
            var day = (Date ?? DateTime.Today).Date;
            criterions.Add(Expression.Ge("Date", day));
            criterions.Add(Expression.Lt("Date", day.AddDays(1)));
            CriterionDescription += string.Format("  Dzień: {0}", day.ToShortDateString());
            return criterions;
        }

        public override void ClearCriterions()
        {
            base.ClearCriterions();
            Date = DateTime.Today;
        }
    }
}
