/*
 * Replays a loan's dated events up to a chosen day and builds a LoanState from them. The Loan
 * event sets the terms. Each later event first accrues initial fee, interest, charges and late
 * fees for the days since the previous event, then applies its own effect: payments settle
 * amounts, prolongations reset terms, charges add fixed costs, and alienation or a closing payment
 * stop accrual. Sales and refunds only feed the sale summary. The state being built sits in a
 * field shared with the private helpers. Separate public helpers compute annuity installments,
 * schedule templates and annual percentage rates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model
{
	public class LoanStateCalculator
	{
		private readonly Settings _settings;
		/// <summary>
		/// State of the current Calculate call; the interest, charges and fee helpers and
		/// CheckMaxValues read and change it, so they only make sense while Calculate runs.
		/// </summary>
		private LoanState _state;

		public LoanStateCalculator(Settings settings)
		{
			_settings = settings;
		}

		public LoanState Calculate(DateTime date, IList<Event> loanEvents)
		{
			// Times are dropped so that any event on the requested day counts as included.
			date = date.Date;
			_state = new LoanState();

			var to = date;
			// Contact events are ignored entirely. Later-dated events are left out, and
			// NotAllIncluded records that some were.
			var events = loanEvents.Where(x => x.Date <= date && !(x is Contact)).ToList();
			_state.NotAllIncluded = loanEvents.Count(x => !(x is Contact)) > events.Count;
			var lastEvent = events.LastOrDefault();

			if (lastEvent != null)
			{
				// Appends an empty Payment on the requested day unless a Payment already ends the
				// list on that day, so the last accrual period ends exactly there.
				if (!(lastEvent is Payment) || lastEvent.Date != date)
				{
					events.Add(new Payment {Date = date});
				}

				int chargesType = 0, initialFeeType = 0, latePaymentFeeType = 0;
				decimal initialFeeRate = 0, interestRate = 0, overdueInterestRate = 0, chargesRate = 0, chargesMin = 0, latePaymentFeeRate = 0, afterSaleVatRate = 0;
				decimal initialFeeToAccount = 0;
				var interestInFirstDay = false;
				var nonInterestCostsDeliveredOnSale = false;
				IList<Installment> installments = null;
				LoanLimits limits = null;
				var isNewRegulations = false;
				var initialFeeProportional = false;

				for (var i = 0; i < events.Count; i++)
				{
					var @event = events[i];

					if (@event.Date > date)
					{
						break;
					}

					if (@event is Sale)
					{
						var sale = @event as Sale;
						_state.Sale.SaleAmount += sale.GrossValue;
						_state.Sale.SaleAmountNet += sale.NetValue;
						continue;
					}

					if (@event is Refund)
					{
						var refund = @event as Refund;
						_state.Sale.RefundedAmount += refund.Amount;
						// Grosses the refund up by the after-sale rate to get its fee: amount 77
						// at rate 23 gives 77 / 0.77 - 77 = 23.00.
						_state.Sale.RefundedFee += Math.Round(refund.Amount / (1 - (new decimal(1, 0, 0, false, 2)) * afterSaleVatRate) - refund.Amount, 2, MidpointRounding.AwayFromZero);
						continue;
					}

					if (@event is Loan)
					{
						var loan = @event as Loan;
						initialFeeType = loan.InitialFeeType;
						initialFeeRate = loan.InitialFeeRate;

						interestRate = loan.InterestRate;
						overdueInterestRate = loan.OverdueInterestRate;

						chargesType = loan.ChargesType;
						chargesRate = loan.ChargesRate;
						chargesMin = loan.ChargesMin;

						interestInFirstDay = loan.InterestInFirstDay;

						latePaymentFeeType = loan.PawnsLatePaymentFeeType ?? 0;
						latePaymentFeeRate = loan.PawnsLatePaymentFee ?? 0;
						afterSaleVatRate = loan.PawnsAfterSaleFee ?? 0;

						installments = loan.Installments;
						limits = loan.Limits;

						isNewRegulations = loan.Type == LoanType.Pawns && loan.NewRegulations;

						initialFeeProportional = loan.InitialFeeProportional;

						_state.Date = @event.Date;
						_state.StartDate = @event.Date;
						_state.DueDate = loan.DueDate;
						// Overdue starts at the first scheduled installment when a schedule
						// exists, otherwise at the loan's StartDueDate.
						_state.OverdueDate = installments?.FirstOrDefault()?.Date ?? loan.StartDueDate;

						_state.Amount.Due = loan.Amount;
						_state.Charges.MinCharges = chargesMin;

						// Amount.Due must be set first because a percentage fee is taken from it.
						// A proportional fee is held back and booked as a share at the next
						// accrual; otherwise it is due at once.
						if (initialFeeProportional)
						{
							initialFeeToAccount = CalculateInitialFee(initialFeeType, initialFeeRate);
						}
						else
						{
							_state.InitialFee.Due = CalculateInitialFee(initialFeeType, initialFeeRate);
						}

						continue;
					}

					// Needs a preceding event, so the first included event must be a Loan (or a
					// Sale or Refund) for this line to be reached with i of at least 1.
					var lastPaymentDate = events[i - 1].Date;
					// With interest from the first day, the first period after the loan starts one
					// day earlier: a loan on day 1 paid on day 11 gives 11 days, not 10.
					var period = CalculatePeriod(lastPaymentDate.AddDays(interestInFirstDay && i == 1 ? -1 : 0), @event.Date, _state.OverdueDate);

					// Accrual stops after a closing payment, an alienation or a prolongation
					// agreement.
					if (!nonInterestCostsDeliveredOnSale)
					{
						if (initialFeeToAccount != decimal.Zero)
						{
							var days = (_state.OverdueDate - _state.StartDate).Days;
							if (interestInFirstDay)
							{
								days++;
							}
							// The held fee is scaled by this period's non-overdue days over the
							// term: a 30-day term, 10 such days and a fee of 60 book 20.00. It is
							// then cleared, so it is booked once per Loan or Prolongate.
							var initialFeeShare = initialFeeProportional ? days == 0 ? 0 : ((decimal)period.NonOverdueDays / days) : new decimal(10, 0, 0, false, 1);
							_state.InitialFee.AddDue(Math.Round(initialFeeShare * initialFeeToAccount, 2, MidpointRounding.AwayFromZero));
							initialFeeToAccount = 0;
						}

						// Under the new regulations, interest and charges accrue only on
						// non-overdue days.
						var nonOverdueOnlyPeriod = isNewRegulations
							? new Days(period.NonOverdueDays, 0)
							: period;

						_state.Interest.AddDue(CalculateInterests(nonOverdueOnlyPeriod, interestRate, overdueInterestRate));
						_state.Charges.AddDue(CalculateOthersCharges(nonOverdueOnlyPeriod, chargesType, chargesRate, _state.InitialFee.Due, interestRate, overdueInterestRate));

                        
						if (latePaymentFeeRate > 0 && period.OverdueDays > 0)
						{
                            // The late fee is capped twice: by the limit percentage of the total
                            // without late fees, minus what has already accrued, and by the rate
                            // on the total to pay. That rate applies once for type 0 and per
                            // overdue day otherwise.
                            decimal calculatedLatePaymentFee = new decimal(1, 0, 0, false, 2) * (limits.PawnsLatePaymentFee ?? 0) * _state.TotalWithoutLatePaymentFee.ToPay;
					        decimal toPay = Math.Round(calculatedLatePaymentFee - _state.LatePaymentFee.Due, 2, MidpointRounding.AwayFromZero);

                            _state.LatePaymentFee.AddDue(Math.Min(toPay, Math.Round(new decimal(1, 0, 0, false, 2) * latePaymentFeeRate * _state.Total.ToPay * (latePaymentFeeType == 0 ? 1 : period.OverdueDays), 2, MidpointRounding.AwayFromZero)));

							// Type 0 is a one-off fee: zeroing the rate keeps later periods from
							// charging it again.
							if (latePaymentFeeType == 0)
							{
								latePaymentFeeRate = 0;
							}
						}
					}



					if (@event is Payment)
					{
						var payment = @event as Payment;

						// A template's lump sum is split in a fixed order: initial fee, interest,
						// charges, fixed costs, late fee, then capital. For example, 150 against a
						// fee of 20 and interest of 50 leaves 80 for capital, capped at the
						// capital still owed.
						if (payment.IsTemplate)
						{
							var loan = payment.Loan;
							payment.InitialFeeNet = Math.Min(loan, _state.InitialFee.ToPay);
							loan -= payment.InitialFeeNet;

							payment.InterestNet = Math.Min(loan, _state.Interest.ToPay);
							loan -= payment.InterestNet;

							payment.ChargesNet = Math.Min(loan, _state.Charges.ToPay);
							loan -= payment.ChargesNet;

							payment.FixedCostsNet = Math.Min(loan, _state.FixedCosts.ToPay);
							loan -= payment.FixedCostsNet;

							payment.LatePaymentFeeNet = Math.Min(loan, _state.LatePaymentFee.ToPay);
							loan -= payment.LatePaymentFeeNet;

							payment.Loan = Math.Min(loan, _state.Amount.ToPay);
						}

						if (payment.TotalGross > decimal.Zero)
						{
							if (payment.IsSaleSettlement)
							{
								_state.Sale.RepaidLoan += payment.TotalGross;
							}

							// Loan records the capital before this payment, because settling
							// happens below.
							_state.Installments.Add(
								new Installment
								{
									Number = _state.Installments.Count + 1,
									Date = payment.Date,
									Days = period.TotalDays,
									Loan = _state.Amount.ToPay,
									InterestInstallment = payment.TotalCosts,
									CapitalInstallment = payment.Loan
								});
						}

						_state.Overpaid += Settle(payment.InitialFeeGross, _state.InitialFee);
						_state.Overpaid += Settle(payment.InterestGross, _state.Interest);
						_state.Overpaid += Settle(payment.ChargesGross, _state.Charges);
						_state.Overpaid += Settle(payment.FixedCostsGross, _state.FixedCosts);
						_state.Overpaid += Settle(payment.LatePaymentFeeGross, _state.LatePaymentFee);
						_state.Overpaid += Settle(payment.Loan, _state.Amount);
						_state.Overpaid += payment.AfterPayment;

						// After each payment, overdue moves to the first installment that the paid
						// capital does not cover yet.
						if (installments != null && installments.Any())
						{
							var nearest = GetNextInstallmentOverdueInfo(installments, _state.Amount.Paid);
							_state.OverdueDate = nearest.Item1;
							_state.Overdue = nearest.Item2;
						}

						// A final payment sets the end date for the limit check. With
						// Due2PaidOnClosing, it marks everything paid and ignores later events.
						if (payment.LastPayment)
						{
							to = @event.Date.Date;
							nonInterestCostsDeliveredOnSale = true;

							if (_settings.Due2PaidOnClosing)
							{
								_state.SetDue2Paid();
								break;
							}
						}
					}
					else if (@event is Prolongate)
					{
						var prolongate = @event as Prolongate;
						if (initialFeeProportional)
						{
							initialFeeToAccount = prolongate.InitialFee;
						}
						else
						{
							_state.InitialFee.AddDue(prolongate.InitialFee);
						}

						// A prolongation replaces the rates and restarts the term from its date to
						// its new due date. Overdue interest stays at zero under the new
						// regulations.
						initialFeeType = prolongate.InitialFeeType;
						initialFeeRate = prolongate.InitialFeeRate;
						interestRate = prolongate.InterestRate;
						overdueInterestRate = isNewRegulations ? 0 : prolongate.OverdueInterestRate;
						chargesType = prolongate.ChargesType;
						chargesRate = prolongate.ChargesRate;

						_state.StartDate = prolongate.Date;
						_state.OverdueDate = prolongate.DueDate;
						nonInterestCostsDeliveredOnSale = prolongate.IsAgreement;
					}
					else if (@event is Charge)
					{
						var charge = @event as Charge;
						_state.FixedCosts.AddDue(charge.ChargeAmount);
					}
					else if (@event is Alienation)
					{
						// Alienation stops accrual and, unless settings keep it for the surplus,
						// drops the accrued late fee.
						nonInterestCostsDeliveredOnSale = true;
						if (!_settings.IncludeLatePaymentFeeForSurplus)
						{
							_state.LatePaymentFee.Due = decimal.Zero;
						}
					}
				}

				if (isNewRegulations)
				{
					var amount = _settings.CalculateSurplusFromSaleNet == AmountType.Gross
						? _state.Sale.SaleAmount
						: _state.Sale.SaleAmountNet;

					// The surplus is sale proceeds above what is owed and already repaid, never
					// negative: 1000 - 700 - 100 gives 200, and at rate 23 its fee is 46.00.
					_state.Sale.SurplusAmount = Math.Max(0, amount - _state.Total.ToPay - _state.Sale.RepaidLoan);
					_state.Sale.SurplusFee = Math.Round(new decimal(1, 0, 0, false, 2) * afterSaleVatRate * _state.Sale.SurplusAmount, 2, MidpointRounding.AwayFromZero);
				}

				// The end date is the requested day, or the date of the final payment when there
				// was one.
				CheckMaxValues(to, limits, interestInFirstDay);
			}

			return _state;
		}

		/// <summary>
		/// Walks the schedule and adds up capital installments until the running total passes the
		/// paid capital. With installments of 100, 100 and 100 and 150 paid, it returns the second
		/// date and 50 overdue. When everything is covered, it returns DateTime.MaxValue and 0.
		/// </summary>
		private Tuple<DateTime, decimal> GetNextInstallmentOverdueInfo(IList<Installment> installments, decimal amount)
		{
			decimal paid = 0;

			foreach (var installment in installments)
			{
				paid += installment.CapitalInstallment;
				if (paid > amount)
				{
					return new Tuple<DateTime, decimal>(installment.Date, paid - amount);
				}
			}

			return new Tuple<DateTime, decimal>(DateTime.MaxValue, 0);
		}

		/// <summary>
		/// Type 0 is a percentage of Amount.Due (0.01 * rate); any other type takes the rate as a
		/// flat amount. Rounded to cents.
		/// </summary>
		private decimal CalculateInitialFee(int initialFeeType, decimal initialFeeRate)
		{
			return Math.Round(initialFeeType == 0 ? _state.Amount.Due * new decimal(1, 0, 0, false, 2) * initialFeeRate : initialFeeRate, 2, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Type 0 charges a daily percentage of outstanding capital, and type 1 a flat amount per
		/// day. Type 2 takes a daily total-cost percentage minus the initial fee and interest over
		/// all days. Other types yield 0, and the result is never below 0.
		/// </summary>
		private decimal CalculateOthersCharges(Days days, int chargesType, decimal chargesRate, decimal initialFeeAmount, decimal interestRate, decimal overdueInterestRate)
		{
			var dueAmount = _state.Amount.ToPay;
			decimal result = 0;

			switch (chargesType)
			{
				case 0:
					result = days.TotalDays * dueAmount * new decimal(1, 0, 0, false, 2) * chargesRate;
					break;
				case 1:
					result = days.TotalDays * chargesRate;
					break;
				case 2:
					result = days.TotalDays * dueAmount * new decimal(1, 0, 0, false, 2) * chargesRate - initialFeeAmount - CalculateInterests(new Days(days.TotalDays, 0), interestRate, overdueInterestRate);
					break;
			}

			return Math.Max(0, Math.Round(result, 2, MidpointRounding.AwayFromZero));
		}

		/// <summary>
		/// Overdue days accrue the overdue rate on the overdue amount, or on all outstanding
		/// capital when no overdue amount is set. The remaining days use the normal rate on capital
		/// minus that amount. Example: 1000 outstanding, 200 overdue, 10 days with 3 overdue gives
		/// 3 days on 200 and 7 on 800.
		/// </summary>
		private decimal CalculateInterests(Days days, decimal interestRate, decimal overdueInterestRate)
		{
			var dueAmount = _state.Amount.ToPay;

			if (dueAmount == decimal.Zero)
			{
				return decimal.Zero;
			}

			decimal result = 0;

			if (days.OverdueDays > 0)
			{
				dueAmount -= _state.Overdue ?? 0;
				var calculableAmount = _state.Overdue ?? dueAmount;
				result += days.OverdueDays * calculableAmount * new decimal(1, 0, 0, false, 2) * overdueInterestRate;
			}

			if (days.TotalDays - days.OverdueDays > 0)
			{
				result += (days.TotalDays - days.OverdueDays) * dueAmount * new decimal(1, 0, 0, false, 2) * interestRate;
			}

			return Math.Round(result, 2, MidpointRounding.AwayFromZero);
		}

		/// <summary>
		/// Splits a period into total and overdue days; NonOverdueDays is their difference.
		/// </summary>
		public class Days
		{
			public Days(int total, int overdue)
			{
				TotalDays = total;
				OverdueDays = overdue;
			}

			public int TotalDays { get; set; }
			public int OverdueDays { get; set; }
			public int NonOverdueDays { get { return TotalDays - OverdueDays; } }
		}

		/// <summary>
		/// A period from day 1 to day 11 with overdue from day 6 gives 10 total days and 5 overdue.
		/// An overdue date on or before the start makes the whole period overdue.
		/// </summary>
		public static Days CalculatePeriod(DateTime from, DateTime to, DateTime overdueDate)
		{
			var totalDays = (to - from).Days;
			var overdueDays = 0;

			if (overdueDate <= from)
			{
				overdueDays = totalDays;
			}
			else if (overdueDate < to)
			{
				overdueDays = (to - overdueDate).Days;
			}

			return new Days(totalDays, overdueDays);
		}

		private decimal Settle(decimal toSettle, Settlement settlement)
		{
			settlement.Paid += toSettle;
			return 0;
		}

		/// <summary>
		/// Gives an annuity payment that is rounded up to a whole unit. The daily rate is scaled by
		/// days in the year to a monthly (12) or weekly (52.18) rate x, and the payment is P * x^n
		/// * (x - 1) / (x^n - 1). P is the capital plus the initial fee and first-period charges,
		/// which are never below ChargesMin. With a zero rate, P is split evenly.
		/// </summary>
		public decimal GetInstallment(Loan loan, int count, int countType, int dayOfDue)
		{
			decimal charge = 0;
			decimal r = 0;

			var initialFee = loan.InitialFeeType == 0
				? Math.Round(loan.Amount * new decimal(1, 0, 0, false, 2) * loan.InitialFeeRate, 2, MidpointRounding.AwayFromZero)
				: loan.InitialFeeRate;

			switch (loan.ChargesType)
			{
				case 0:
					r = loan.InterestRate + loan.ChargesRate;
					charge = initialFee + Math.Max(loan.ChargesMin, new decimal(1, 0, 0, false, 2) * r * (dayOfDue - loan.Date.Day) * loan.Amount);
					break;
				case 1:
					r = loan.InterestRate;
					charge = initialFee + Math.Max(loan.ChargesMin, loan.Days * loan.ChargesRate);
					break;
			}

			var payments = (double) (loan.Amount + charge);

			double installment;
			if (r == decimal.Zero)
			{
				installment = payments / count;
			}
			else
			{
				var x = 1 + 0.01 * (double) r * loan.Date.DaysInYear() / (countType == 0 ? 12 : 52.18);
				installment = payments * Math.Pow(x, count) * (x - 1) / (Math.Pow(x, count) - 1);
			}

			return (decimal) Math.Ceiling(installment);
		}

		/// <summary>
		/// Builds one template payment per installment: monthly on dayOfDue, or every 7 days. Each
		/// carries only the total, and Calculate splits it.
		/// </summary>
		public IList<Payment> GetPaymentTemplates(Loan loan, int count, int countType, int dayOfDue, decimal installment)
		{
			return Enumerable.Range(1, count).Select(i =>
			{
				DateTime day;

				if (countType == 0)
				{
					var onMonthDue = loan.Date.AddMonths(i);
					// Moves to dayOfDue within the month after AddMonths. The due day is limited by
					// the days in that month.
					day = onMonthDue.AddDays(Math.Min(DateTime.DaysInMonth(onMonthDue.Year, onMonthDue.Month), dayOfDue) - onMonthDue.Day);
				}
				else
				{
					day = loan.Date.AddDays(7 * i);
				}

				return new Payment
				{
					IsTemplate = true,
					Date = day,
					Loan = installment
				};
			}).ToList();
		}

		/// <summary>
		/// Annualises a single repayment as (payment / loan)^(daysInYear / days) - 1, in percent.
		/// Lending 1000 for 365 days and repaying 1100 gives 10.00. It returns 0 when nothing is
		/// charged or the period is not positive.
		/// </summary>
		public double CalculateRRSO(DateTime fromDate, DateTime toDate, decimal loan, decimal payment)
		{
			var daysInYear = (fromDate.Year % 4 == 0 && fromDate.Year % 100 != 0) || fromDate.Year % 400 == 0 ? 366 : 365;
			var daysQty = (int) ((toDate - fromDate).TotalDays);

			var charge = Math.Max(0, payment - loan);
			double result = 0;
			if (charge != decimal.Zero && daysQty > 0)
			{
				result = Math.Round(100 * (Math.Pow((double)payment / (double)loan, (double) daysInYear / (double) daysQty) - 1), 2, MidpointRounding.AwayFromZero);
			}

			return result;
		}

		/// <summary>
		/// Kind 0 compounds a derived periodic rate monthly (12 times) and any other kind weekly
		/// (52 times), giving a percentage to two places.
		/// </summary>
		public double CalculateRRSO(decimal loan, decimal payment, int instalments, int kind)
		{
			var charge = (double) (payment - loan);
			var count = kind == 0 ? 12 : 52;
			var sum = kind == 0 ? 12 * (95 * instalments + 9) * charge / ((1 + instalments) * 12 * instalments * (4 * (double) payment)) : (count * charge / (double) (instalments * loan));

			return Math.Round((Math.Pow(1 + sum / count, count) - 1) * 100, 2, MidpointRounding.AwayFromZero);
		}


		/// <summary>
		/// When a warning is enabled, compares non-interest costs with the legal cap. Fixed costs
		/// count only when the other-costs warning is enabled. Under a blockade, the excess is cut
		/// from charges first, then the initial fee, then fixed costs only if their own blockade is
		/// set. With a cap of 300, costs of 350 and charges of 30, charges become 0 and the initial
		/// fee loses 20.
		/// </summary>
		public void CheckMaxValues(DateTime date, LoanLimits limits, bool calculateInFirstDay)
		{
			if (_settings.MaxNonInterestCostsWarning != SalesWarning.NoWarning)
			{
				_state.MaxNonInterest = LoanState.MaxNonInterestCosts(_state.Amount.Due, _state.Date, _state.DueDate, date, limits, calculateInFirstDay);

				var actual = _state.GetNonInterestCosts(_settings.MaxOtherCostsWarning != SalesWarning.NoWarning);
				_state.MaxNonInterestExceeded = actual.Due > _state.MaxNonInterest;
				_state.MaxNonInterestLimited = _state.MaxNonInterestExceeded && _settings.MaxNonInterestCostsWarning == SalesWarning.Blocade;

				if (_state.MaxNonInterestLimited)
				{
					var surplus = actual.Due - _state.MaxNonInterest;
					var exceeded = Math.Min(_state.Charges.Due, surplus);
					_state.Charges.Due -= exceeded;
					surplus -= exceeded;

					if (surplus > decimal.Zero)
					{
						exceeded = Math.Min(_state.InitialFee.Due, surplus);
						_state.InitialFee.Due -= exceeded;
						surplus -= exceeded;

						if (surplus > decimal.Zero && _settings.MaxOtherCostsWarning == SalesWarning.Blocade)
						{
							exceeded = Math.Min(_state.FixedCosts.Due, surplus);
							_state.FixedCosts.Due -= exceeded;
						}
					}
				}
			}
		}
	}
}
