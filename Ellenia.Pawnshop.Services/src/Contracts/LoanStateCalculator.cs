/*
 * Rebuilds a pawn loan's balances as of a given day by replaying its events in list order.
 * Calculate seeds rates and principal from a Loan event, accrues interest and charges for the days
 * between each pair of consecutive events, and then applies that event's effect: settling a
 * payment, switching terms on a prolongation, or adding a fixed cost. The private helpers read the
 * principal from the shared _state field, so each accrual uses the balance left after the events
 * before it.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Contracts
{
    public class LoanStateCalculator
    {
        private Ellenia.Pawnshop.Services.Model.Settings _settings;
        /// <summary>
        /// Replaced by each call to Calculate and returned to the caller, so one instance holds
        /// only the most recent result.
        /// </summary>
        private LoanState _state;

        public LoanStateCalculator(Ellenia.Pawnshop.Services.Model.Settings settings)
        {
            _settings = settings;
        }

        public LoanState Calculate(System.DateTime date, IList<Event> loanEvents)
        {
            // Dropping the time of day keeps the cut-off and the appended closing payment on whole
            // days.
            date = date.Date;
            _state = new LoanState();

            var includedEvents = loanEvents.Where(x => x.Date <= date).ToList();
            _state.NotAllIncluded = loanEvents.Count > includedEvents.Count;

            var lastEvent = includedEvents.LastOrDefault();
            if (lastEvent != null)
            {
                // Appending an empty payment on the target day makes the loop accrue interest up
                // to that day even when no real payment falls on it.
                if (!(lastEvent is Payment) || lastEvent.Date != date)
                {
                    includedEvents.Add(new Payment { Date = date });
                }

                var charges = 0;
                var initialFee = 0;
                var initialFeeRate = 0m;
                var interest = 0m;
                var overdueInterest = 0m;
                var otherChargesProc = 0m;
                var otherChargesMin = 0m;
                var interestInFirstDay = false;
                var isAgreement = false; /* dohoda */
                var lastCalculationDate = System.DateTime.MaxValue;
                for (var i = 0; i < includedEvents.Count; i++)
                {
                    var current = includedEvents[i];
                    if (current.Date > date || current is Alienation || current is Sale)
                    { break; }

                    if (current is Loan)
                    {
                        var loan = current as Loan;
                        initialFee = loan.InitialFeeType;
                        initialFeeRate = loan.InitialFeeRate;
                        interest = loan.InterestRate;
                        overdueInterest = loan.OverdueInterestRate;
                        charges = loan.ChargesType;
                        otherChargesProc = loan.ChargesRate;
                        otherChargesMin = loan.ChargesMin;
                        interestInFirstDay = loan.InterestInFirstDay;
                        lastCalculationDate = loan.StartDueDate;
                        _state.Date = current.Date;
                        _state.Amount.Due = loan.Amount;
                        _state.InitialFee.Due = CalculateInitialFee(initialFee, initialFeeRate);
                        _state.Charges.MinCharges = otherChargesMin;
                        continue;
                    }

                    // Once a prolongation sets the agreement flag, no interest or charges accrue
                    // for any later event until another prolongation clears the flag.
                    if(!isAgreement)
                    {
                        // The period starts at the previous event's date. For the first event
                        // after the loan (i == 1), an interest-in-first-day loan starts one day
                        // earlier: a loan on the 1st with a payment on the 11th yields 11 days
                        // instead of 10.
                        var from = includedEvents[i - 1].Date.AddDays(interestInFirstDay && i == 1 ? -1 : 0);
                        var days = CalculatePeriod(from, current.Date, lastCalculationDate);

                        // Accrual happens before this event's own effect, so a payment made today
                        // lowers the principal only for later periods.
                        _state.Interest.AddDue(CalculateInterests(days, interest, overdueInterest));
                        _state.Charges.AddDue(CalculateOthersCharges(days, charges, otherChargesProc, initialFee, initialFeeRate, interest, overdueInterest));
                    }

                    if (current is Payment)
                    {
                        var payment = current as Payment;
                        // Gross amounts are applied in a fixed order: initial fee, interest,
                        // charges, fixed costs, then principal. Whatever a component cannot absorb
                        // is added to Overpaid.
                        _state.Overpaid += Settle(payment.InitialFeeGross, _state.InitialFee);
                        _state.Overpaid += Settle(payment.InterestGross, _state.Interest);
                        _state.Overpaid += Settle(payment.ChargesGross, _state.Charges);
                        _state.Overpaid += Settle(payment.FixedCostsGross, _state.FixedCosts);
						_state.Overpaid += Settle(payment.Loan, _state.Amount);
						_state.Overpaid += payment.AfterPayment;
                        if (payment.LastPayment)
                        {
                            _state.SetDue2Paid();
                            break;
                        }
                        continue;
                    }

                    if (current is Prolongate)
                    {
                        var p = current as Prolongate;
						_state.InitialFee.AddDue(p.InitialFee);
                        initialFee = p.InitialFeeType;
                        initialFeeRate = p.InitialFeeRate;
                        interest = p.InterestRate;
                        overdueInterest = p.OverdueInterestRate;
                        charges = p.ChargesType;
                        otherChargesProc = p.ChargesRate;
                        lastCalculationDate = p.DueDate;
                        isAgreement = p.IsAgreement;
                        continue;
                    }

                    if (current is Charge)
                    {
                        var p = current as Charge;
                        _state.FixedCosts.AddDue(p.ChargeAmount);
                        continue;
                    }
                }
            }

            return _state;
        }

        /// <summary>
        /// Type 0 treats the rate as a percentage of the principal due: 10000 at rate 2 gives
        /// 200.00. Any other type uses the rate as a flat amount.
        /// </summary>
        private decimal CalculateInitialFee(int initialFeeType, decimal initialFeeRate)
        {
            return initialFeeType == 0 ? System.Math.Round(_state.Amount.Due * 0.01m * initialFeeRate, 2) : initialFeeRate;
        }

        /// <summary>
        /// Type 0 charges a daily percentage of the outstanding principal. Type 1 charges a flat
        /// amount per day. Type 2 charges a daily percentage minus the initial fee and the
        /// regular-rate interest for all days, with no overdue split. Other types yield 0, and a
        /// negative result is clamped to 0.
        /// </summary>
        private decimal CalculateOthersCharges(Days days, int chargesType, decimal chargesRate, int initialFeeType, decimal initialFeeRate, decimal interestRate, decimal overdueInterestRate)
        {
            var base_ = _state.Amount.ToPay;
            var result = 0m;
            switch (chargesType)
            {
                case 0:
                    result = ((decimal)days.TotalDays) * base_ * 0.01m * chargesRate;
                    break;
                case 1:
                    result = ((decimal)days.TotalDays) * chargesRate;
                    break;
                case 2:
                    // Example: 10 days on 1000 at rate 0.5 gives 50. With a flat fee of 20 and
                    // interest of 10 (rate 0.1), 20.00 remains.
                    result = ((decimal)days.TotalDays) * base_ * 0.01m * chargesRate - CalculateInitialFee(initialFeeType, initialFeeRate) - CalculateInterests(new Days(days.TotalDays, 0), interestRate, overdueInterestRate);
                    break;
            }
            return System.Math.Max(0, System.Math.Round(result, 2));
        }

        /// <summary>
        /// Rates are percentages per day. Example: 10 days with 3 overdue on 1000 at rates 0.1 and
        /// 0.2 gives 3×2 + 7×1 = 13.00.
        /// </summary>
        private decimal CalculateInterests(Days days, decimal interestRate, decimal overdueInterestRate)
        {
            if (_state.Amount.ToPay == 0)
            { return 0; }

            var interest = 0m;
            if(days.OverdueDays > 0)
            { interest += days.OverdueDays * _state.Amount.ToPay * 0.01m * overdueInterestRate; }

            if (days.TotalDays - days.OverdueDays > 0)
            { interest += (days.TotalDays - days.OverdueDays) * _state.Amount.ToPay * 0.01m * interestRate; }

            return System.Math.Round(interest, 2);
        }

        /// <summary>
        /// Counts whole days from from to to, and how many of them fall after overdueDate. Example:
        /// 1st to 11th with due date 8th gives 10 total and 3 overdue. A due date on or before from
        /// makes every day overdue; a due date on or after to makes none overdue.
        /// </summary>
        private Days CalculatePeriod(System.DateTime from, System.DateTime to, System.DateTime overdueDate)
        {
            var total = (to - from).Days;
            var overdue = 0;

            if (overdueDate <= from)
            {
                overdue = total;
            }
            else if (overdueDate < to)
            {
                overdue = (to - overdueDate).Days;
            }

            return new Days(total, overdue);
        }

        public class Days
        {
            public Days(int total, int overdue)
            {
                TotalDays = total;
                OverdueDays = overdue;
            }
            public int TotalDays { get; set; }
            public int OverdueDays { get; set; }
        }

        /// <summary>
        /// Pays at most what the settlement still owes and returns the unused rest: 150 against 100
        /// owed pays 100 and returns 50. A negative input pays nothing and returns 0.
        /// </summary>
        private decimal Settle(decimal toSettle, Settlement settlement)
        {
            var paid = System.Math.Max(0, System.Math.Min(toSettle, settlement.ToPay));
            settlement.Paid += paid;
            toSettle = System.Math.Max(0, toSettle - paid);
            return toSettle;
        }
    }
}
