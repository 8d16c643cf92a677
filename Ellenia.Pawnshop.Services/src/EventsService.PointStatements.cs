/*
 * Builds pawnshop reports for each accounting point: a snapshot at a date of open contracts, cash
 * and stock value, statistics over a date range, employee settlement totals, and a filtered
 * invoice list. GetPointsState and GetPointsStats loop over the companies returned for the
 * requested point ids. They build one row per company from summary helpers and StoreService data,
 * add each row into a total row with PointId 0, and append that total row last.
 * GetEmployeeSetlement and GetInvoices query through a session opened from SessionFactory and
 * disposed before returning. Each method runs its work inside HandleException with an error
 * message.
 */
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using AliasToBeanResultTransformer = NHibernate.Transform.AliasToBeanResultTransformer;
using ICriterion = Ellenia.Core.Services.Model.Criteria.ICriterion;
using Expression = Ellenia.Core.Services.Model.Criteria.Expression;
using Order = Ellenia.Core.Services.Model.Criteria.Order;

namespace Ellenia.Pawnshop.Services
{
    /// <summary>
    /// Supports statements
    /// </summary>
    public partial class EventsService : BaseManager, IEventsService, IDataLoaderService
    {
        #region IDataLoaderService Members

        /// <summary>
        /// Returns one AccountingPointStateView per company for the given date, followed by a total
        /// row. Open purchases and open loans are split into current, status 2 and prolonged
        /// groups, then summed across the two contract kinds.
        /// </summary>
        public IList<AccountingPointStateView> GetPointsState(DateTime date, int[] points)
        {
            // Service execution
            return HandleException(
                 delegate
                 {
                     var result = new List<AccountingPointStateView>();

                     ConfigurationService service = new ConfigurationService();

                     StoreService storeService = new StoreService();

                     // A missing setting yields -1, so the gold filter below matches only items
                     // whose category or parent equals -1.
                     int goldCategory = service.GetSetting((int)StoreStateCategory.Gold)?.IntValue ?? -1;

                     int silverCategory = service.GetSetting((int)StoreStateCategory.Silver)?.IntValue ?? -1;

                     var companies = service.GetCompanies(points);

                     // The total row starts with PointId 0 and gains each company row through the
                     // view type's addition operator in the loop.
                     var group = new AccountingPointStateView { PointId = 0, PointSymbol = "RAZEM" };

                     foreach(var company in companies)
                     {
                         // Prolonged purchases get the key 9, so they are counted apart from plain
                         // purchases, and every other status keeps its own value. For example,
                         // three Purchase rows with one prolonged give a Purchase group of two and
                         // a group 9 of one; each group sums Count and Amount.
                         var readyToSale = GetCurrentPurchases(date, company.Id)
                             .GroupBy(x => (x.Status == ContractState.Purchase && x.Prolonged ? 9 : x.Status),
                                (k, v) => new { Status = k, Count = v.Sum(p => p.Count), Value = v.Sum(p => p.Amount) }).ToList();

                         // FirstOrDefault gives null when no row had that key, which is why the
                         // initializer below checks each group for null and uses 0.
                         var readyToSaleCurrent = readyToSale.Where(x => x.Status == ContractState.Purchase).FirstOrDefault();
                         // The group with status 2 feeds the Overdue fields of the row.
                         var readyToSaleToday = readyToSale.Where(x => x.Status == 2).FirstOrDefault();
                         var readyToSaleProlonged = readyToSale.Where(x => x.Status == 9).FirstOrDefault();

                         // Loans are grouped the same way as purchases, with prolonged loans moved
                         // to key 9.
                         var loans = GetCurrentLoans(date, company.Id)
                                .GroupBy(x => (x.Status == ContractState.Loan && x.Prolonged ? 9 : x.Status),
                                (k, v) => new { Status = k, Count = v.Sum(p => p.Count), Value = v.Sum(p => p.Amount) }).ToList();

                         var loanCurrent = loans.Where(x => x.Status == ContractState.Loan).FirstOrDefault();
                         var loanToday = loans.Where(x => x.Status == 2).FirstOrDefault();
                         var loanProlonged = loans.Where(x => x.Status == 9).FirstOrDefault();

                         // GetBalance supplies the cash state of this company at the date.
                         var balance = GetBalance(date, company.Id);

                         var inventory = storeService.GetInventoryView(date, company.Id);

                         var inventoryValue = inventory.Sum(x => x.EstimatedTotalValue);

                         // An item counts as gold when its own category or its direct parent
                         // category is the configured gold category; deeper descendants are not
                         // matched.
                         var gInventory = inventory.Where(x => (x.Category == goldCategory || x.CategoryParent == goldCategory)).Sum(x => x.EstimatedTotalValue);

                         var sInventory = inventory.Where(x => (x.Category == silverCategory || x.CategoryParent == silverCategory)).Sum(x => x.EstimatedTotalValue);


                         // StoreOthersValue is what remains after gold and silver: an inventory
                         // total of 1000 with 600 gold and 150 silver gives 250.
                         var current = new AccountingPointStateView
                         {
                             PointId = company.Id,
                             PointSymbol = company.Symbol,
                             PointAddress = company.Address.ToString(),
                             
                             CurrentCount = (readyToSaleCurrent == null ? 0 : readyToSaleCurrent.Count) + (loanCurrent == null ? 0 : loanCurrent.Count),
                             CurrentValue = (readyToSaleCurrent == null ? 0 : readyToSaleCurrent.Value) + (loanCurrent == null ? 0 : loanCurrent.Value),
                             
                             OverdueCount = (readyToSaleToday == null ? 0 : readyToSaleToday.Count) + (loanToday == null ? 0 : loanToday.Count),
                             OverdueValue = (readyToSaleToday == null ? 0 : readyToSaleToday.Value) + (loanToday == null ? 0 : loanToday.Value),

                             ProlongedCount = (readyToSaleProlonged == null ? 0 : readyToSaleProlonged.Count) + (loanProlonged == null ? 0 : loanProlonged.Count),
                             ProlongedValue = (readyToSaleProlonged == null ? 0 : readyToSaleProlonged.Value) + (loanProlonged == null ? 0 : loanProlonged.Value),

                             CashState = balance,
                             StoreGoldValue = gInventory,
                             StoreSilverValue = sInventory,
                             StoreOthersValue = inventoryValue - gInventory - sInventory

                         };

                         result.Add(current);

                         // Accumulating here, after the row is added to the result, keeps the
                         // total row equal to the sum of all company rows.
                         group += current;
                     }

                     // The total row is appended after all company rows, so it is always last,
                     // even when no companies are returned.
                     result.Add(group);

                     return result;    
                 },
                 "Błąd podczas pobierania danych");
        }

        /// <summary>
        /// Returns one AccountingPointStatView per company for the period, followed by a total row.
        /// It combines new contracts, prolongations and cancellations of purchases and loans,
        /// together with sales profit from the store history split into gold, silver and others.
        /// </summary>
        public IList<AccountingPointStatView> GetPointsStats(DateTime from, DateTime to, int[] points)
        {
            // Service execution
            return HandleException(
                 delegate
                 {
                     // Moving to midnight of the next day makes the end date inclusive under the
                     // Lt filter: an end of 15:30 on a day becomes the start of the following day,
                     // so all events of that day are counted.
                     to = to.Date.AddDays(1);

                     var result = new List<AccountingPointStatView>();

                     ConfigurationService service = new ConfigurationService();

                     StoreService storeService = new StoreService();

                     int goldCategory = service.GetSetting((int)StoreStateCategory.Gold)?.IntValue ?? -1;

                     int silverCategory = service.GetSetting((int)StoreStateCategory.Silver)?.IntValue ?? -1;

                     var companies = service.GetCompanies(points);

                     var group = new AccountingPointStatView { PointId = 0, PointSymbol = "RAZEM" };

                     foreach (var company in companies)
                     {
                         // The company and date restrictions are shared by every summary call.
                         // Concat and ToArray build new sequences, so adding the extra Eq criteria
                         // below never changes this list between calls.
                         List<ICriterion> filter = new ICriterion[] 
                         {
                             Expression.Eq("IdCompany", company.Id), 
                             Expression.Ge("Date", from),
                             Expression.Lt("Date", to)
                         }.ToList();

                         var purchases = GetPurchaseSummary(filter.ToArray());

                         var loans = GetLoansSummary(filter.ToArray());

                         // Purchase payments flagged as cancellations feed the Canceled fields.
                         var purchasePaymentsCancel = GetPurchasePaymentsSummary(filter.Concat( new Eq[] 
                             { 
                                 Expression.Eq("IsCancelation", true),
                             }).ToList());

                         // Purchase payments not flagged as cancellations are treated as
                         // prolongations.
                         var purchasePaymentsProlonged = GetPurchasePaymentsSummary(filter.Concat( new Eq[] 
                             { 
                                 Expression.Eq("IsCancelation", false), 
                             }).ToList());

                         // Loan payments that are not prolongations are treated as closings and
                         // counted with the purchase cancellations.
                         var loanPaymentsClose = GetPaymentsSummary(filter.Concat( new Eq[] 
                             {  
                                 Expression.Eq("IsProlongate", false),                                    
                             }).ToList());

                         var loanPaymentsProlonged = GetPaymentsSummary(filter.Concat( new Eq[] 
                             {  
                                 Expression.Eq("IsProlongate", true),                                    
                             }).ToList());

                         // The store history uses the same adjusted exclusive end date as the
                         // contract summaries.
                         var inventory = storeService.GetStoreHistory(company.Id, from, to);

                        // Grouping on the constant key 1 collapses all matching items into a
                        // single group holding the purchase and profit sums. With no matching
                        // items FirstOrDefault returns null, and the initializer turns that into
                        // 0.
                        var gold = inventory.Where(x => (x.Category == goldCategory || x.CategoryParent == goldCategory))
                             .GroupBy(x => 1,
                                (k, x) => new 
                                { 
                                    Purchase = x.Sum(p => p.AlienationTotalValue),
                                    Profit = x.Sum(p => p.Profit)
                                }).FirstOrDefault();

                         var silver = inventory.Where(x => (x.Category == silverCategory || x.CategoryParent == silverCategory))
                             .GroupBy(x => 1,
                                (k, x) => new 
                                { 
                                    Purchase = x.Sum(p => p.AlienationTotalValue),
                                    Profit = x.Sum(p => p.Profit)
                                }).FirstOrDefault();

                         // The same single-group sum over all items gives the totals from which
                         // the gold and silver parts are subtracted.
                         var all = inventory.GroupBy(x => 1,
                                (k, x) => new 
                                { 
                                    Purchase = x.Sum(p => p.AlienationTotalValue),
                                    Profit = x.Sum(p => p.Profit)
                                }).FirstOrDefault();

                         // Purchase and loan summaries are added field by field. Prolongation
                         // profit comes from WithdrawalGross for purchases and TotalCosts for
                         // loans.
                         var current = new AccountingPointStatView
                         {
                             PointId = company.Id,
                             PointSymbol = company.Symbol,
                             PointAddress = company.Address.ToString(),

                             ContractCount = purchases.Count + loans.Count,
                             ContractValue = purchases.Amount + loans.Amount,

                             ProlongedCount = purchasePaymentsProlonged.Count + loanPaymentsProlonged.Count,
                             ProlongedValue = purchasePaymentsProlonged.ProlongateAmount + loanPaymentsProlonged.ProlongateAmount,
                             ProlongedReturns = purchasePaymentsProlonged.Advance + loanPaymentsProlonged.Loan,
                             ProlongedProfit = purchasePaymentsProlonged.WithdrawalGross + loanPaymentsProlonged.TotalCosts,

                             CanceledCount = purchasePaymentsCancel.Count + loanPaymentsClose.Count,
                             CanceledValue = purchasePaymentsCancel.Total + loanPaymentsClose.Total ,
                             CanceledProfit = purchasePaymentsCancel.WithdrawalGross + loanPaymentsClose.TotalCosts,

                             StoreGoldPurchaseValue = gold?.Purchase ?? 0,
                             StoreGoldProfitValue = gold?.Profit ?? 0,

                             StoreSilverPurchaseValue = silver?.Purchase ?? 0,
                             StoreSilverProfitValue = silver?.Profit ?? 0,

                             StoreOthersPurchaseValue = (all?.Purchase ?? 0) - (gold?.Purchase ?? 0) - (silver?.Purchase ?? 0),
                             StoreOthersProfitValue = (all?.Profit ?? 0) - (gold?.Profit ?? 0) - (silver?.Profit ?? 0)

                         };

                         result.Add(current);

                         // Each company row is added into the total row, which is appended last.
                         group += current;
                     }

                     result.Add(group);

                     return result;
                 },
                 "Błąd podczas pobierania danych");
        }

        /// <summary>
        /// Returns settlement totals grouped by company and user symbol for the period, computed in
        /// the database by a projection over EmployeeSettlementView.
        /// </summary>
        public IList<EmployeeSettlementGroupedView> GetEmployeeSetlement(DateTime from, DateTime to, int[] points)
        {
            return HandleException(() =>
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        // The end date is made inclusive the same way as in GetPointsStats, and is
                        // paired with the Lt restriction below.
                        to = to.Date.AddDays(1);
                        
                        var crit = session.CreateCriteria(typeof(EmployeeSettlementView));

                        // A null points array leaves the company unrestricted, so every company is
                        // included.
                        if (points != null)
                        {
                            crit.Add(Restrictions.In("IdCompany", points));
                        }

                        crit.Add(Restrictions.Ge("Date", from));
                        crit.Add(Restrictions.Lt("Date", to));
                         
                        // Grouping by IdCompany and UserSymbol gives one row per user per company.
                        // Each Count on a property counts only the rows where that amount is not
                        // null, so for every kind of operation the count and the sum describe the
                        // same rows.
                        crit.SetProjection(
                            Projections.ProjectionList()
                                .Add(Projections.Group<EmployeeSettlementView>(x => x.IdCompany), "IdCompany")
                                .Add(Projections.Group<EmployeeSettlementView>(x => x.UserSymbol), "UserSymbol")

                                .Add(Projections.Count("LoanAmount"), "LoanCount")
                                .Add(Projections.Sum("LoanAmount"), "LoanAmount")

                                .Add(Projections.Count("PurchaseAmount"), "PurchaseCount")
                                .Add(Projections.Sum("PurchaseAmount"), "PurchaseAmount")

                                .Add(Projections.Count("InternalAmount"), "InternalCount")
                                .Add(Projections.Sum("InternalAmount"), "InternalAmount")

                                .Add(Projections.Count("LoanPaymentAmount"), "LoanPaymentCount")
                                .Add(Projections.Sum("LoanPaymentAmount"), "LoanPaymentAmount")

                                .Add(Projections.Count("PurchasePaymentAmount"), "PurchasePaymentCount")
                                .Add(Projections.Sum("PurchasePaymentAmount"), "PurchasePaymentAmount")

                                .Add(Projections.Count("LoanSaleAmount"), "LoanSaleCount")
                                .Add(Projections.Sum("LoanSaleAmount"), "LoanSaleAmount")

                                .Add(Projections.Count("PurchaseSaleAmount"), "PurchaseSaleCount")
                                .Add(Projections.Sum("PurchaseSaleAmount"), "PurchaseSaleAmount")

                                .Add(Projections.Count("InternalSaleAmount"), "InternalSaleCount")
                                .Add(Projections.Sum("InternalSaleAmount"), "InternalSaleAmount")
                         );

                        // The aliases given in the projection must match property names of
                        // EmployeeSettlementGroupedView for the transformer to fill them.
                        crit.SetResultTransformer(new AliasToBeanResultTransformer(typeof(EmployeeSettlementGroupedView)));    

                        return crit.List<EmployeeSettlementGroupedView>();
                    }
                }, "Błąd podczas pobierania danych");
        }

        #endregion 

        #region IEventsService Members

        /// <summary>
        /// Applies the given filter and sort to InvoiceView, then loads the full Invoice for each
        /// matching view, in the view's order, with its customer and parent attached. Both lists
        /// are enumerated, so they are expected to be non-null.
        /// </summary>
        public IList<Invoice> GetInvoices(IList<ICriterion> filter, IList<Order> sort)
        {
            // Service execution
            return HandleException(
                delegate
                {
                    using (var session = SessionFactory.OpenSession())
                    {
                        var criteria = session.CreateCriteria<InvoiceView>();

                        foreach (ICriterion cr in filter)
                        {
                            // Each generic criterion and order is translated into its NHibernate
                            // form by CriteriaBuilder.
                            criteria.Add(CriteriaBuilder.Create(cr));
                        }

                        foreach (Order o in sort)
                        {
                            criteria.AddOrder(CriteriaBuilder.Create(o));
                        }

                        var result = new List<Invoice>();

                        var views = criteria.List<InvoiceView>();

                        foreach (var v in views) 
                        {
                            // The view supplies only the matching ids and their order, and the
                            // full entity is read by id in the same session.
                            var i = session.Get<Invoice>(v.Id);

                            // Fetch customer
                            if (i.IdCustomer.HasValue)
                            {
                                // Customer and parent are read while the session is still open, so
                                // they are attached to the invoice before the session is disposed.
                                i.Customer = session.Get<Customer>(i.IdCustomer.Value);
                            }

                            if (i.IdParent.HasValue)
                            {
                                i.Parent = session.Get<Invoice>(i.IdParent);
                            }

                            result.Add(i);

                        }

                        // The list is returned from inside the using block, so the session is
                        // disposed only after every invoice and its related objects have been
                        // loaded.
                        return result;
                    }

                },
                "Błąd podczas odczytu danych faktur");
        }



        #endregion
    }
}
