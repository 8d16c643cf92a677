/*
 * Filter model for closed schedule entries. BuildCriterions extends the base criteria with Closed
 * = true, an optional description match and an optional date range, and appends each filter it
 * uses to CriterionDescription. ClearCriterions nulls the three inputs, then lets the base clear
 * its own.
 */
namespace Ellenia.Core.Gui.Model.Schedules
{
    using System;
    using System.Collections.Generic;

    using Ellenia.Core.Gui.Model.Common;
    using Ellenia.Core.Services.Model.Criteria;

    public class ScheduleHistoryFilterModel : PointFilterModel
    {
        #region Fields

        private DateTime? _fromDate;
        private DateTime? _toDate;
        private string _description;

        #endregion Fields

        #region Properties

        public DateTime? FromDate
        {
            get { return this._fromDate; }
            set { this.SetProperty(ref this._fromDate, value, () => this.FromDate); }
        }

        public DateTime? ToDate
        {
            get { return this._toDate; }
            set { this.SetProperty(ref this._toDate, value, () => this.ToDate); }
        }

        public string Description
        {
            get { return this._description; }
            set { this.SetProperty(ref this._description, value, () => this.Description); }
        }

        #endregion Properties

        #region Methods

        public override IList<ICriterion> BuildCriterions()
        {
            IList<ICriterion> criterions = base.BuildCriterions();

            // Closed = true is always added, so this filter never returns open entries.
            criterions.Add(Expression.Eq("Closed", true));

            if (!string.IsNullOrEmpty(this.Description))
            {
                criterions.Add(Expression.MultiLike("Description", this.Description));
                this.CriterionDescription += string.Format("  Opis: {0}", this.Description);
            }

            if (this.FromDate.HasValue)
            {
                // FromDate is inclusive, because the comparison is Ge.
                criterions.Add(Expression.Ge("Date", this.FromDate.Value));
                this.CriterionDescription += string.Format("  Od daty: {0}", this.FromDate.Value.ToShortDateString());
            }

            if (this.ToDate.HasValue)
            {
                // Adding one day and using Lt makes ToDate cover its whole day. A ToDate at
                // midnight of day D keeps any Date up to, but not including, midnight of D+1. If
                // ToDate carries a time of day, the cut-off shifts by that time too.
                criterions.Add(Expression.Lt("Date", this.ToDate.Value.AddDays(1)));
                this.CriterionDescription += string.Format("  Do daty: {0}", this.ToDate.Value.ToShortDateString());
            }

            return criterions;
        }

        public override void ClearCriterions()
        {
            this.FromDate = null;
            this.ToDate = null;
            this.Description = null;
            base.ClearCriterions();
        }

        #endregion Methods
    }
}
