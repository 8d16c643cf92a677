/*
 * Loads rows of the loan print view, sorted by date then id, and appends summary rows after them.
 * LoadCount adds one row for a single loan and two for more, to account for those rows. LoadItems
 * sums amounts and costs. For active and monit loans it also fills the amounts still to pay, using
 * the events service's loan history.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using NHibernate.Linq;
using NHibernate;

namespace Ellenia.Pawnshop.Services
{
    [Serializable]
    public class LoanPrintViewLoader : DataViewLoader
    {
        private readonly IEventsService _eventService;

        public LoanPrintViewLoader(ISessionFactory sessionFactory, IEventsService eventService)
            : base(typeof(LoanPrintView), sessionFactory)
        {
            _eventService = eventService;
            SetSort(new List<Order> { Order.Asc("Date"), Order.Asc("Id") });
        }

        protected override int LoadCount()
        {
            int count = base.LoadCount();
            // For example, 0 loans give 0 rows, 1 loan gives 2, and 5 loans give 7.
            switch (count)
            {
                case 0:
                    return 0;

                case 1:
                    return count + 1;

                default:
                    return count + 2;
            }
        }

        protected override IList<T> LoadItems<T>(int start, int end)
        {
            IList<T> list = base.LoadItems<T>(start, end);
            // Accumulates the totals of the loaded page and is always added as the last row.
            LoanPrintView total = new LoanPrintView
            {
                TotalAmount = 0,
                TotalCosts = 0,
                SummaryDesc = "Ł Ą C Z N I E:"
            };
            foreach (LoanPrintView item in list.OfType<LoanPrintView>())
            {
                item.Mark = 0;
                total.Amount += item.Amount;
                total.Costs += item.Costs;
                // Only active and monit loans query their history. The to-pay amounts of other
                // loans are not summed into the total.
                if (item.Status == ContractStatus.Active || item.Status == ContractStatus.Monit)
                {
                    LoanHistory history = _eventService.GetLoanHistory(item.Id);
                    item.TotalAmount = history.State.Amount.ToPay;
                    item.TotalCosts = history.State.TotalCosts.ToPay;
                    total.TotalAmount = total.TotalAmount + item.TotalAmount;
                    total.TotalCosts = total.TotalCosts + item.TotalCosts;
                }
            }
            // With more than one loaded item, an extra labelled row is added before the total row.
            if (list.Count > 1) list.Add(new LoanPrintView { TotalAmount = 0, TotalCosts = 0, SummaryDesc = "W Y B R A N E:" } as T);
            list.Add(total as T);



            return list;
        }
    }
}
