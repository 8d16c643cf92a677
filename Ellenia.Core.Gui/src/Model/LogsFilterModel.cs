/*
 * Filter for the events log. It covers a date range that defaults to the first of the current
 * month through today, a user picked from a list, and operation text. BuildCriterions adds one
 * criterion for each set field and appends a readable label to CriterionDescription.
 * ClearCriterions resets every field to null rather than back to the defaults.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Core.Gui.Model
{
    public class LogsFilterModel : PointFilterModel
    {
        private DateTime? _fromDate;
        private DateTime? _toDate;
        private string _userSymbol;
        private string _operation;

        public LogsFilterModel()
        {
            FromDate = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            ToDate = DateTime.Today;

            // The service's list is changed in place: an empty entry at index 0 stands for any
            // user, and BuildCriterions skips an empty UserSymbol.
            var users = ServiceLocator.GetService<ICoreConfigurationService>().GetUserSymbols();
            users.Insert(0, "");
            Users = users;
        }

        public IList<string> Users { get; set; }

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

        public string UserSymbol
        {
            get { return _userSymbol; }
            set { SetProperty(ref _userSymbol, value, () => UserSymbol); }
        }

        public string Operation
        {
            get { return _operation; }
            set { SetProperty(ref _operation, value, () => Operation); }
        }

        public override IList<ICriterion> BuildCriterions()
        {
            var result = base.BuildCriterions();

            if (FromDate.HasValue)
            {
                result.Add(Expression.Ge("Date", FromDate.Value));
                // Each part is appended to whatever the base left in the description, prefixed
                // with two spaces.
                CriterionDescription = string.Concat(CriterionDescription, "  Od daty: ", FromDate.Value.ToShortDateString());
            }
            if (ToDate.HasValue)
            {
                // Using less than the next midnight makes ToDate include the whole day; for day D
                // the bound is Date < D+1 00:00.
                result.Add(Expression.Lt("Date", ToDate.Value.AddDays(1)));
                CriterionDescription = string.Concat(CriterionDescription, "  Do daty: ", ToDate.Value.ToShortDateString());
            }
            if (!string.IsNullOrEmpty(UserSymbol))
            {
                result.Add(Expression.Eq("UserSymbol", UserSymbol));
                CriterionDescription = string.Concat(CriterionDescription, "  Użytkownik: ", UserSymbol);
            }
            if (!string.IsNullOrEmpty(Operation))
            {
                result.Add(Expression.MultiLike("Description", Operation));
                CriterionDescription = string.Concat(CriterionDescription, "  Opis operacji: ", Operation);
            }

            return result;
        }

        public override void ClearCriterions()
        {
            // After clearing, both dates are null, so no date criterion is added until the user
            // sets them again.
            base.ClearCriterions();

            UserSymbol = null;
            FromDate = null;
            ToDate = null;
            Operation = null;
        }
    }
}
