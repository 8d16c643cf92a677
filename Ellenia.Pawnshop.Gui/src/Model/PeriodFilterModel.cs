/*
 * Holds an optional date range for a filter and turns it into criteria on the Date property, added
 * after the ones the base point filter builds. BuildCriterions adds a bound and a line of
 * description text only for each date that is set, while ClearCriterions clears the base criteria
 * and both dates.
 */
namespace Ellenia.Pawnshop.Gui.Model
{
    #region

    using System;
    using System.Collections.Generic;

    using Core.Gui.Model.Common;
    using Core.Services.Model.Criteria;

    using Expression = Ellenia.Core.Services.Model.Criteria.Expression;

    #endregion

    public class PeriodFilterModel : PointFilterModel
    {
        private DateTime? _fromDate;

        private DateTime? _toDate;

        /// <summary>
        /// A new filter starts with the range from the first of the current month through today.
        /// </summary>
        public PeriodFilterModel()
        {
            this.FromDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            this.ToDate = DateTime.Today;
        }

        public DateTime? FromDate
        {
            get
            {
                return this._fromDate;
            }

            set
            {
                this.SetProperty(ref this._fromDate, value, () => this.FromDate);
            }
        }

        public DateTime? ToDate
        {
            get
            {
                return this._toDate;
            }

            set
            {
                this.SetProperty(ref this._toDate, value, () => this.ToDate);
            }
        }

        public override IList<ICriterion> BuildCriterions()
        {
            var criterions = base.BuildCriterions();

            if (this.FromDate.HasValue)
            {
                criterions.Add(Expression.Ge("Date", this.FromDate.Value));
                // Appends to the description the base classes built in this call; FilterModel
                // clears it at the start of every call, so repeated calls do not pile up.
                this.CriterionDescription += string.Format("  Od daty: {0}", this.FromDate.Value.ToShortDateString());
            }

            if (this.ToDate.HasValue)
            {
                // The upper bound is exclusive at midnight after ToDate, so a ToDate of the 10th
                // keeps every time on the 10th and drops the 11th.
                criterions.Add(Expression.Lt("Date", this.ToDate.Value.AddDays(1)));
                this.CriterionDescription += string.Format("  Do daty: {0}", this.ToDate.Value.ToShortDateString());
            }

            return criterions;
        }

        public override void ClearCriterions()
        {
            base.ClearCriterions();
            this.FromDate = null;
            this.ToDate = null;
        }
    }
}
