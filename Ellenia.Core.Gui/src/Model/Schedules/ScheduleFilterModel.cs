/*
 * Filter model for open schedule entries, built on top of the point filter in PointFilterModel. It
 * holds status, contract number and description inputs. BuildCriterions turns them into query
 * criteria and appends a readable summary to CriterionDescription. The constructor sets the status
 * to 1, while ClearCriterions resets it to 0, which adds no date criterion.
 */
namespace Ellenia.Core.Gui.Model.Schedules
{
    using System.Collections.Generic;

    using Ellenia.Core.Gui.Model.Common;
    using Ellenia.Core.Services.Model.Criteria;

    using System = global::System;

    public class ScheduleFilterModel : PointFilterModel
    {
        #region Fields

        private int _status;
        private string _contractNo;
        private string _description;

        #endregion Fields

        #region Constructors

        public ScheduleFilterModel()
        {
            this.Status = 1;
        }

        #endregion Constructors

        #region Properties

        public int Status
        {
            get { return this._status; }
            set { this.SetProperty(ref this._status, value, () => this.Status); }
        }

        public string ContractNo
        {
            get { return this._contractNo; }
            set { this.SetProperty(ref this._contractNo, value, () => this.ContractNo); }
        }

        public string Description
        {
            get { return this._description; }
            set { this.SetProperty(ref this._description, value, () => this.Description); }
        }

        /// <summary>
        /// Maps status codes to labels for the selection list and the summary. A new dictionary is
        /// built on every read, and key 0 has an empty label.
        /// </summary>
        public System.Collections.Generic.Dictionary<int, string> Statuses
        {
            get
            {
                return new Dictionary<int, string> {
                    { 0, "" },
                    { 1, "Zaplanowane na dziś" },
                    { 2, "Tylko zaległe" }, 
                    { 3, "Tylko przyszłe" }
                };
            }
        }

        #endregion Properties

        #region Methods

        public override IList<ICriterion> BuildCriterions()
        {
            // The base list is built first, so its point criteria and CriterionDescription text
            // are kept and extended here. Closed = false limits every query to open entries.
            IList<ICriterion> criterions = base.BuildCriterions();

            criterions.Add(Expression.Eq("Closed", false));

            if (!string.IsNullOrEmpty(this.Description))
            {
                criterions.Add(Expression.MultiLike("Description", this.Description));
                this.CriterionDescription += string.Format("  Opis: {0}", this.Description);
            }

            if (!string.IsNullOrEmpty(this.ContractNo))
            {
                // The contract number is wrapped in Number together with the "%" string from
                // GetPrefix and matched with Like.
                string prefix = GetPrefix();
                criterions.Add(Expression.Like("ContractNo", new Services.Model.Number(this.ContractNo, prefix)));
                this.CriterionDescription += string.Format("  Numer umowy: {0}", this.ContractNo);
            }

            // Dates are compared with today at midnight. Status 1 keeps ActionDate before
            // tomorrow, which covers today plus overdue entries. Status 2 keeps only entries
            // before today, and status 3 keeps tomorrow onward. Status 0 adds nothing.
            switch (this.Status)
            {
                case 1: criterions.Add(Expression.Lt("ActionDate", System.DateTime.Today.AddDays(1))); break;

                case 2: criterions.Add(Expression.Lt("ActionDate", System.DateTime.Today)); break;

                case 3: criterions.Add(Expression.Ge("ActionDate", System.DateTime.Today.AddDays(1))); break;
            }

            // Only a non-zero status appears in the summary, shown by its label from Statuses.
            if (this.Status > 0)
            {
                this.CriterionDescription += string.Format("  Status: {0}", this.Statuses[this.Status]);
            }

            return criterions;
        }

        /// <summary>
        /// Status goes to 0, not the constructor's 1, so a cleared filter shows all open entries
        /// regardless of date.
        /// </summary>
        public override void ClearCriterions()
        {
            this.Status = 0;
            this.ContractNo = null;
            this.Description = null;
            base.ClearCriterions();
        }

        string GetPrefix()
        {
            return "%";
        }
        #endregion Methods
    }
}
