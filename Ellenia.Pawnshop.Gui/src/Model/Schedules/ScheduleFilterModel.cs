/*
 * Filter for open schedule entries that turns the user's choices into query criteria plus a
 * readable summary in CriterionDescription. It always restricts results to entries with Closed
 * false. Description and contract number are added only when they are filled in. Status picks a
 * date window on ActionDate: 1 means due today or overdue, 2 overdue only, 3 future only, and 0 no
 * date limit. A new filter starts at 1, but ClearCriterions sets 0.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model.Schedules {
    public class ScheduleFilterModel : PawnshopFilterModel {
        private int _status;
        private string _contractNo;
        private string _description;
        public ScheduleFilterModel() {
            // Starts on the "today" view; ClearCriterions sets 0 instead, which removes the date
            // limit entirely.
            Status = 1;
        }
        public int Status {
            get { return _status; }
            set { SetProperty(ref _status, value, ()=>Status); }
        }
        public string ContractNo {
            get { return _contractNo; }
            set { SetProperty(ref _contractNo, value, () => ContractNo); }
        }
        public string Description {
            get { return _description; }
            set { SetProperty(ref _description, value, () => Description); }
        }
        /// <summary>
        /// A new dictionary is built on each read; its keys match the cases in BuildCriterions, and
        /// key 0 has an empty label.
        /// </summary>
        public Dictionary<int, string> Statuses {
            get { return new Dictionary<int, string> { { 0, "" }, { 1, "Zaplanowane na dziś" }, { 2, "Tylko zaległe" }, { 3, "Tylko przyszłe" }}; }
        }
        public override IList<ICriterion> BuildCriterions()
        {
            var criterionList = base.BuildCriterions();

            criterionList.Add(Core.Services.Model.Criteria.Expression.Eq("Closed", false));
            if (!string.IsNullOrEmpty(Description))
            {
                criterionList.Add(Core.Services.Model.Criteria.Expression.MultiLike("Description", Description));
                CriterionDescription += string.Format("  Opis: {0}", Description);
            }

            if (!string.IsNullOrEmpty(ContractNo))
            {
                // The contract number is wrapped in a Number together with the prefix from
                // GetPrefix.
                criterionList.Add(Core.Services.Model.Criteria.Expression.Like("ContractNo", new Number(ContractNo, GetPrefix())));
                CriterionDescription += string.Format("  Numer umowy: {0}", ContractNo);
            }

            switch (Status)
            {
                // Case 1 selects ActionDate before tomorrow's midnight, e.g. on the 10th
                // everything before the 11th 00:00, which includes overdue entries as well as
                // today's.
                case 1: criterionList.Add(Core.Services.Model.Criteria.Expression.Lt("ActionDate", DateTime.Today.AddDays(1))); break;
                // Case 2 selects entries before today's midnight, i.e. overdue only.
                case 2: criterionList.Add(Core.Services.Model.Criteria.Expression.Lt("ActionDate", DateTime.Today)); break;
                // Case 3 selects entries from tomorrow's midnight on.
                case 3: criterionList.Add(Core.Services.Model.Criteria.Expression.Ge("ActionDate", DateTime.Today.AddDays(1))); break;
            }

            // Status 0 adds neither a criterion nor summary text.
            if(Status > 0)
            {
                CriterionDescription += string.Format("  Status: {0}", Statuses[Status]);
            }

            return criterionList;
        }

        public override void ClearCriterions() {
            // Each field is reset before the base class clears its own criteria.
            Status = 0;
            ContractNo = null;
            Description = null;
            base.ClearCriterions();
        }

        private string GetPrefix() {
            return "%";
        }

    }
}
