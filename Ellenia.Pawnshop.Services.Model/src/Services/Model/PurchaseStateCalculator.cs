/*
 * Replays a purchase's events up to a date to build a PurchaseState. Sale and modification
 * purchases accrue profit on the purchase amount. Withdraw purchases track an advance plus
 * withdrawal and overdue charges, and settle them from recorded payments. Calculate walks the
 * events in list order: a Purchase sets rates and the accrual period, while payments, restarting
 * terms and alienations accrue charges that CalculateProfit prices and Settle pays. A cancelled
 * flag stops accrual, but sales and store receipts still add to SaleAmount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model
{
    public class PurchaseStateCalculator
    {
        // vychislyaet sostoyanie zaloga na kakuyu-to datu

        public PurchaseState Calculate(DateTime date, IList<Event> purchaseEvents)
        {
            // Period bounds and daily rates, stored as fractions, are replaced by each Purchase
            // event and by each charge-restarting term.
            var periodBegin = DateTime.MinValue;
            var periodEnd = DateTime.MaxValue;
            decimal profit = 0;
            decimal overdueProfit = 0;
            Purchase purchase = null;
            Config.WithdrawalRates withdrawalRates = null;
            int withdrawalShift = 0;
            var state = new PurchaseState();
            bool cancelled = false;

            // NotAllIncluded is set when non-Contact events exist after the date. With no event on
            // or before the date, the state comes back empty.
            var events = purchaseEvents.Where(x => x.Date <= date && !(x is Contact)).ToList();
            state.NotAllIncluded = purchaseEvents.Count(x => !(x is Contact)) > events.Count;
            var lastEvent = events.LastOrDefault();
            if (lastEvent != null)
            {
                // Appends a payment carrying only the date, so charges accrue up to it. This is
                // skipped when the last event already falls on that date and is a payment or a
                // charge-restarting term.
                if (!(lastEvent is PurchasePayment) && !((lastEvent as RepurchaseTerm)?.RestartCharges ?? false) || lastEvent.Date != date)
                    events.Add(new PurchasePayment
                    {
                        Date = date
                    });

                // Numbers charge-restarting terms from zero.
                var nAnex = 0;
                foreach (var ev in events)
                {
                    if (ev.Date > date)
                        break;
                    // A payment, term or alienation dereferences purchase, so a Purchase event
                    // must come before them.
                    if (ev is Purchase)
                    {
                        purchase = ev as Purchase;
                        periodBegin = purchase.Date;
                        periodEnd = purchase.StartRedemptionDate ?? DateTime.MaxValue;
                        profit = 0.01M * purchase.RedemptionProfitDailyRate ?? default(decimal);
                        overdueProfit = 0.01M * purchase.RedemptionOverdueProfitDailyRate ?? default(decimal);
                        withdrawalRates = purchase.WithdrawalRates;
                        withdrawalShift = purchase.WithdrawalOverdueShift;

                        // Starting profit is amount times RedemptionProfitRate percent; daily
                        // profit is added per event. Example: 1000 at 5 gives 50.
                        if (purchase != null && purchase.Type.IsOneOf(PurchaseType.Sale, PurchaseType.Modification))
                        {
                            state.PurchaseAmount = purchase.Amount;
                            state.CurrentProfit = purchase.Amount * 0.01M * purchase.RedemptionProfitRate ?? 0;
                        }
                        else if (purchase?.Type == PurchaseType.Withdraw)
                        {
                            // Regular withdrawals owe the advance plus an opening charge at
                            // RedemptionProfitRate percent. Fixed ones owe the advance and take
                            // their flat item from the rate table by Days.
                            if (purchase.ChargeKind == WithdrawalChargeKind.Regular)
                            {
                                state.Advance.AddDue(purchase.Amount);
                                state.Withdrawal.MinCharges = purchase.RedemptionMinProfit ?? 0;
                                state.Withdrawal.AddDue(purchase.Amount * 0.01M * purchase.RedemptionProfitRate ?? 0);
                                state.WithdrawalItem = new Config.WithdrawalItem { Value = purchase.RedemptionProfit.Value };
                            }
                            else if (purchase.ChargeKind == WithdrawalChargeKind.Fix)
                            {
                                state.FinalPayment = purchase.FinalPayment;
                                state.Advance.AddDue(purchase.Amount);
                                state.WithdrawalItem = purchase.WithdrawalRates.GetItem(purchase.Days ?? 0);
                            }
                        }
                        else
                        {
                            state.PurchaseAmount = purchase.Amount;
                        }
                    }
                    else
                    {
                        // Once cancelled, payments, terms and alienations are skipped; only the
                        // Sale and StoreReceiptItem checks below still run.
                        if (!cancelled)
                        {
                            if (ev is PurchasePayment || ev is RepurchaseTerm || ev is Alienation)
                            {
                                // CalculatePeriod returns total and overdue day counts from
                                // periodBegin, the event date and periodEnd.
                                var days = LoanStateCalculator.CalculatePeriod(periodBegin, ev.Date, periodEnd);
                                if (purchase.Type.IsOneOf(PurchaseType.Sale, PurchaseType.Modification))
                                {
                                    state.CurrentProfit += CalculateProfit(days, purchase.Amount, profit, overdueProfit);
                                }
                                else if (purchase.Type == PurchaseType.Withdraw)
                                {
                                    var term = ev as RepurchaseTerm;
                                    // Withdraw charges accrue on every payment and alienation. On
                                    // a term they accrue only when it restarts charges and has no
                                    // IdRelatedPayment.
                                    if (term?.RestartCharges != false && term?.IdRelatedPayment == null)
                                    {
                                        // Regular days earn the daily rate on the advance still
                                        // owed. Overdue days past the shift earn the overdue rate.
                                        if (purchase.ChargeKind == WithdrawalChargeKind.Regular)
                                        {
                                            state.Withdrawal.AddDue(CalculateProfit(days, state.Advance.ToPay, profit, decimal.Zero));
                                            state.WithdrawalOverdue.AddDue(CalculateProfit(days, state.Advance.ToPay, decimal.Zero, overdueProfit, withdrawalShift));
                                        }
                                        else
                                        {
                                            // When the table has an item for the total days, its
                                            // flat value is added plus overdue charges. Without
                                            // one, every day costs the overdue rate, and the shift
                                            // cuts only overdue days.
                                            var item = withdrawalRates?.GetItem(days.TotalDays);
                                            if (item != null)
                                            {
                                                state.Withdrawal.AddDue(item.Value);
                                                state.WithdrawalOverdue.AddDue(CalculateProfit(days, state.Advance.ToPay, decimal.Zero, overdueProfit, withdrawalShift));
                                            }
                                            else
                                            {
                                                state.WithdrawalOverdue.AddDue(CalculateProfit(days, state.Advance.ToPay, overdueProfit, overdueProfit, withdrawalShift));
                                            }
                                        }
                                    }
                                }

                                if (ev is PurchasePayment)
                                {
                                    var p = ev as PurchasePayment;
                                    // Money goes to the advance, then withdrawal charges, then
                                    // overdue charges. What overdue cannot absorb becomes Overpay,
                                    // while advance surplus is not carried on.
                                    if (p.TotalGross > 0)
                                    {
                                        Settle(p.Advance, state.Advance);
                                        var gross = Settle(p.WithdrawalGross, state.Withdrawal);
                                        state.Overpay += Settle(gross, state.WithdrawalOverdue);
                                    }
                                    if (p.IsCancelation)
                                        cancelled = true;
                                }
                                else if (ev is RepurchaseTerm)
                                {
                                    var term = ev as RepurchaseTerm;
                                    if (!term.RestartCharges)
                                        continue;
                                    // Numbers the term on the event object itself and opens a new
                                    // period up to its due date with the term's overdue rate and
                                    // table. The regular profit rate stays as the purchase set it.
                                    term.AnexNo = nAnex++;
                                    periodBegin = term.Date;
                                    periodEnd = term.DueDate;
                                    overdueProfit = 0.01M * term.ProfitDailyRate;
                                    withdrawalRates = term.WithdrawalRates;
                                }
                                else if (ev is Alienation)
                                {
                                    // The withdraw purchase is then valued at its things'
                                    // AlienationValue sum, and accrual stops.
                                    if (purchase.Type == PurchaseType.Withdraw)
                                        state.PurchaseAmount = purchase.Things.Sum(x => x.AlienationValue);
                                    cancelled = true;
                                }
                                // Skips the Sale and StoreReceiptItem checks, which cannot match
                                // these event types.
                                continue;
                            }
                        }

                        // Adds gross value and stops accrual unless Turn is true; a true Turn
                        // clears the flag instead.
                        if (ev is Sale)
                        {
                            var sale = ev as Sale;
                            if (state.SaleAmount != null)
                                state.SaleAmount += sale.GrossValue;
                            else
                                state.SaleAmount = sale.GrossValue;
                            // когда после события продажи вернули вещь, расчётный обнуляется, но последующие продажи необходимо учитывать
                            cancelled = !(sale.Turn ?? false);
                        }
                        else if (ev is StoreReceiptItem)
                        {
                            // Adds quantity times amount and stops accrual.
                            var item = ev as StoreReceiptItem;
                            if (state.SaleAmount != null)
                                state.SaleAmount += item.Quantity * item.Amount;
                            else
                                state.SaleAmount = item.Quantity * item.Amount;
                            cancelled = true;
                        }
                    }
                }
                // Sale and modification profit is rounded and then raised to at least
                // RedemptionMinProfit.
                if (purchase != null && purchase.Type.IsOneOf(PurchaseType.Sale, PurchaseType.Modification))
                    // обрезаем до копеек
                    state.CurrentProfit = Math.Max(purchase.RedemptionMinProfit ?? 0, Math.Round(state.CurrentProfit ?? 0, 2, MidpointRounding.AwayFromZero));
            }
            return state;
        }

        /// <summary>
        /// Pays the smaller of toSettle and ToPay, not below zero, and returns the unused part,
        /// also not below zero. Example: 100 against 60 due pays 60 and returns 40.
        /// </summary>
        decimal Settle(decimal toSettle, Settlement settlement)
        {
            var toRepay = Math.Max(0, Math.Min(toSettle, settlement.ToPay));
            settlement.Paid += toRepay;
            toSettle = Math.Max(0, toSettle - toRepay);
            return toSettle;
        }

        /// <summary>
        /// Overdue days less overdueShift, not below zero, are priced at overdueRate and the other
        /// days at rate, all on amount. Example: 10 days with 3 overdue, shift 1, amount 1000,
        /// rates 0.005 and 0.01 give 20 + 35 = 55.00.
        /// </summary>
        decimal CalculateProfit(LoanStateCalculator.Days days, decimal amount, decimal rate, decimal overdueRate, int overdueShift = 0)
        {
             decimal profit = default(decimal);

             if (days.OverdueDays > 0)
                profit += Math.Max(0, days.OverdueDays - overdueShift) * amount * overdueRate;
             if (days.TotalDays - days.OverdueDays > 0)
                profit += (days.TotalDays - days.OverdueDays) * amount * rate;

             return Math.Round(profit, 2, MidpointRounding.AwayFromZero);
        }
    }
}
