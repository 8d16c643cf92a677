/*
 * Turns the loan list's filter switches into query criteria, on top of the customer-details filter
 * of the base class. Each switch setter goes through SetProperty so the bound view is notified.
 * BuildCriterions starts from the base list and appends conditions for each active switch.
 * ClearCriterions resets the switches but keeps the chosen customer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Core.Services.Model;
using Expression = Ellenia.Core.Services.Model.Criteria.Expression;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public class LoanListFilterViewModel : CustomerDetailsFilterModel
    {
        private bool _onlyExpired;
        private bool _skipClosed;
        private bool _withThings;
        private string _contractSearch;

        /// <summary>
        /// SkipClosed starts true only when the global DefaultFilterUnclosed setting is
        /// InOthersContract or InBothCases; any other value leaves it false.
        /// </summary>
        public LoanListFilterViewModel()
        {
            SkipClosed = new[]
            {
                DefaultFilterUnclosed.InOthersContract,
                DefaultFilterUnclosed.InBothCases,
            }.Contains(Global.Settings.DefaultFilterUnclosed);
        }

        public bool OnlyExpired
        {
            get { return _onlyExpired; }
            set { SetProperty(ref _onlyExpired, value, () => OnlyExpired); }
        }

        public bool SkipClosed
        {
            get { return _skipClosed; }
            set { SetProperty(ref _skipClosed, value, () => SkipClosed); }
        }

        /// <summary>The statuses "Pomiń zamknięte" drops where they are not a loan's (the purchases').</summary>
        public int[] ClosedStatuses { get; set; }

        public bool WithThings
        {
            get { return _withThings; }
            set { SetProperty(ref _withThings, value, () => WithThings); }
        }

        public string ContractSearch
        {
            get { return _contractSearch; }
            set { SetProperty(ref _contractSearch, value, () => ContractSearch); }
        }

        public override IList<ICriterion> BuildCriterions()
        {
            IList<ICriterion> criterions = base.BuildCriterions();

            if (OnlyExpired)
            {
                criterions.Add(Expression.Eq("Status", LoanStatus.Expired));
            }

            if (SkipClosed)
            {
                // A loan relies on status ordering: every status numerically below Closed counts as
                // not closed. A list with ClosedStatuses drops those instead.
                criterions.Add(ClosedStatuses == null ? Expression.Lt("Status", LoanStatus.Closed) : (ICriterion)Expression.Not(Expression.In("Status", ClosedStatuses)));
            }

            // WithThings adds two conditions: the record is not marked Sold, and its status is
            // neither ExecutionOfPledge nor SoldPledge.
            if (WithThings)
            {
                criterions.Add(Expression.Eq("Sold", false));
                criterions.Add(Expression.Not(
                    Expression.In("Status", new[] { LoanStatus.ExecutionOfPledge, LoanStatus.SoldPledge })));
            }

            // An empty or null search adds nothing. Otherwise one Or criterion matches the text
            // against Pawns through MultiLike, or matches ContractNo against what Number.Parse
            // returns for the same text; the parse's out value is discarded.
            if (!string.IsNullOrEmpty(ContractSearch))
            {
                criterions.Add(Expression.Or(Expression.MultiLike("Pawns", ContractSearch), Expression.Like("ContractNo", Number.Parse(ContractSearch, out _))));
            }

            return criterions;
        }

        public override void ClearCriterions()
        {
            // IdCustomer is saved before base.ClearCriterions and written back after it, so the
            // customer selection survives whatever the base reset does.
            var idCustomer = IdCustomer;
            base.ClearCriterions();
            IdCustomer = idCustomer;

            // SkipClosed goes to false here rather than to the settings-based value from the
            // constructor, and ClosedStatuses is left as it was.
            SkipClosed = false;
            OnlyExpired = false;
            WithThings = false;
            ContractSearch = null;
        }
    }
}
