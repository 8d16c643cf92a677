/*
 * Extends the point filter with a reference date that starts as today. The date is appended to the
 * readable criterion description when criteria are built, and it is reset to today when criteria
 * are cleared.
 */
using System;
using System.Collections.Generic;

using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// Model widoku dla panelu wyszukiwania.
    /// </summary>
    public class CommitmentFilterModel : PointFilterModel
    {
        private DateTime _date;

        #region Public properties

        /// <summary>
        /// Data wyszukiwania.
        /// </summary>
        public DateTime Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value, () => Date); }
        }

        #endregion

        #region Constructors

        public CommitmentFilterModel()
        {
            Date = DateTime.Today;
        }

        #endregion

        #region Public methods

        public override IList<ICriterion> BuildCriterions()
        {
            // The returned base criteria are left unchanged, because the date adds no criterion to
            // the list and appears only in the description text.
            var r = base.BuildCriterions();
            // Adds two spaces, the label and the date in the current culture's short date format
            // to whatever description is already there.
            CriterionDescription += string.Format("  Stan na dzień: {0}", Date.ToShortDateString());
            return r;
        }

        public override void ClearCriterions()
        {
            base.ClearCriterions();
            // Resetting to today rather than to default(DateTime) brings back the same state the
            // constructor sets.
            Date = DateTime.Today;
        }

        #endregion
    }
}
