/*
 * Pages purchase print rows sorted by date then id and appends summary rows after the data.
 * LoadCount reports one extra row for a single record and two for more, and LoadItems adds a
 * zeroed labelled row when the page has more than one item, then the running sum row. Totals for
 * current purchases come from the event service's purchase history.
 */
using System;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using NHibernate;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services
{
    [Serializable]
    public class PurchasePrintViewLoader : DataViewLoader
    {
        private readonly IEventsService _eventService;

        public PurchasePrintViewLoader(ISessionFactory sessionFactory, IEventsService eventService) : base(typeof(PurchasePrintView), sessionFactory)
        {
            _eventService = eventService;
            SetSort(new[] { Order.Asc("Date"), Order.Asc("Id") });
        }

        protected override int LoadCount()
        {
            var count = base.LoadCount();
            if (count ==1) return count + 1;
            //jeżeli nic nie ma, da to 0
            if (count == 0) return 0;
            // Example: 5 records report 7 rows, the data plus two summary rows.
            return count + 2; //1 na sumę, 1 na wszystkie
        }

        protected override System.Collections.Generic.IList<T> LoadItems<T>(int start, int end)
        {
            var items = base.LoadItems<T>(start, end);
            var sum = new PurchasePrintView { TotalAmount = 0, RedemptionProfit = 0, TotalCosts = 0, SummaryDesc = @"Ł Ą C Z N I E:" };
            foreach (PurchasePrintView view in items.OfType<PurchasePrintView>())
            {
                view.Mark = 0;
                // Amount and redemption profit are summed for every row, with a null profit
                // counted as zero.
                sum.Amount = sum.Amount + view.Amount;
                sum.RedemptionProfit = sum.RedemptionProfit + view.RedemptionProfit.GetValueOrDefault();
                // Only current rows whose Type is not 1 get their totals replaced from purchase
                // history. Other rows keep their loaded totals and add nothing to the sum's
                // totals.
                if (view.Type != 1 && view.IsCurrent)
                {
                    var p = _eventService.GetPurchaseHistory(view.Id);
                    
                    view.TotalAmount = p.AmountToPay;
                    view.TotalCosts = p.ChargeToPay;
                    sum.TotalAmount = sum.TotalAmount + view.TotalAmount;
                    sum.TotalCosts = sum.TotalCosts + view.TotalCosts;
                }
            }

            if (items.Count > 1)
            {
                items.Add(new PurchasePrintView
                              {
                                  TotalAmount = 0,
                                  RedemptionProfit = 0,
                                  TotalCosts = 0,
                                  SummaryDesc = @"W Y B R A N E:"
                              } as T);

                
            }

            // The sum row is always appended last, after any labelled row.
            items.Add(sum as T);

            return items;
        }
    }
}
