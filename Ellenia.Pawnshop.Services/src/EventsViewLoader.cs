/*
 * Pages EventView rows for a list and adds a computed summary row at the end. LoadCount adds one
 * to the base count when there are rows, so paging keeps a slot for that summary row. LoadItems
 * takes the base page and turns each non-balance row's Balance into a running total. For the first
 * such row it starts from a sum queried from the database. When the requested range reaches the
 * end, it appends a row of filtered sums counted from the last Balance record. LoadItems reads
 * _count, so LoadCount must run before it.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model.Events;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using ICriterion = Ellenia.Core.Services.Model.Criteria.ICriterion;
using Order = Ellenia.Core.Services.Model.Criteria.Order;
using SimpleExpression = Ellenia.Core.Services.Model.Criteria.SimpleExpression;

#endregion

namespace Ellenia.Pawnshop.Services
{
	[Serializable]
	public class EventsViewLoader : DataViewLoader
	{
		/// <summary>
		/// Row count including the summary slot, set by LoadCount and read by LoadItems to tell
		/// whether the page reaches the end.
		/// </summary>
		private int _count;

		public EventsViewLoader(ISessionFactory sessionFactory) : base(typeof(EventView), sessionFactory)
		{
			// сортировка по-умолчанию
			SetSort(new List<Order>{ Order.Asc("Date"), Order.Asc("Id") });
		}

		protected override int LoadCount()
		{
			_count = base.LoadCount();

			// счетчик + 1, чтобы загрузить итоговую строку
			if (_count > 0)
			{
				// Example: 10 matching events give 11, so index 10 is the summary row; zero stays
				// zero, so an empty view gets no summary row.
				_count ++;
			}

			return _count;
		}

		protected override IList<T> LoadItems<T>(int start, int end)
		{
			IList<T> items = base.LoadItems<T>(start, end);

			// id последнего баланса
			int? balanceId = null;

			// дата последнего баланса
			DateTime? balanceDate = null;

			// id последней записи
			var id = 0;

			// id компании
			var idCompany = FilterCompanyId();

			// дата последней записи
			var date = FilterDate();

			// баланс последней записи
			decimal? lastBalance = null;

			foreach (T item in items)
			{
				var eventView = item as EventView;

				// Balance rows keep their stored Balance and become the start point for the
				// summary. Other rows add the previous row's total, for example 100 plus 20 gives
				// 120. Only the first non-balance row before any carried value queries GetBalance.
				if (eventView.IsBalance)
				{
					balanceId = eventView.Id;
					balanceDate = eventView.Date;
				}
				else
				{
					// чтобы не задвоить итоговый баланс
					eventView.Balance = eventView.Balance + (lastBalance ?? GetBalance(eventView));
				}

				lastBalance = eventView.Balance;
				// Tracking the last row lets GetLastBalance look only before it. On an empty page
				// the filter's company and date stay, and id stays 0, so no Id bound is applied.
				idCompany = eventView.IdCompany;
				id = eventView.Id;
				date = eventView.Date;
			}

			// если последняя запись - итоговая строка
			if (end == -1 || end >= _count)
			{
				// если еще нет последнего баланса для кампании, то ищем его
				if (balanceId == null)
				{
					Model.Events.Balance lastBalanceRecord = GetLastBalance(idCompany, id, date);

					balanceId = lastBalanceRecord?.Id;
					balanceDate = lastBalanceRecord?.Date;
				}

				// The summary sums the filtered events whose Id and Date are both at or after the
				// last balance record; with no balance record, all filtered events.
				EventView lastRecord = GetEventsSummary(balanceId, balanceDate);

				// устанавливаем баланс
				lastRecord.NextBalance = lastBalance;

				items.Add(lastRecord as T);
			}

			return items;
		}

		/// <summary>
		/// Returns the company's Balance record with the highest Id, or null if none, optionally
		/// limited to dates on or before date and Ids below idEvent. An idEvent of 0 adds no Id
		/// bound.
		/// </summary>
		private Model.Events.Balance GetLastBalance(int idCompany, int idEvent, DateTime? date)
		{
			using (ISession session = SessionFactory.OpenSession())
			{
				ICriteria criteria = session.CreateCriteria(typeof(Model.Events.Balance));
				criteria.Add(Restrictions.Eq("IdCompany", idCompany));

				if (date != null)
				{
					criteria.Add(Restrictions.Le("Date", date));
				}

				if (idEvent > 0)
				{
					criteria.Add(Restrictions.Lt("Id", idEvent));
				}

				criteria.AddOrder(NHibernate.Criterion.Order.Desc("Id"));
				criteria.SetMaxResults(1);

				return criteria.UniqueResult<Model.Events.Balance>();
			}
		}

		/// <summary>
		/// Returns the total before this row. It finds the latest earlier Balance record, then sums
		/// Balance over the company's events from that record up to this row, excluding the row
		/// itself. An event counts as earlier when it has a smaller Id on the same or an earlier
		/// date, or any earlier date.
		/// </summary>
		private decimal GetBalance(EventView eventView)
		{
			using (ISession session = SessionFactory.OpenSession())
			{
				// вначале находим последний баланс
				ICriteria criteria = session.CreateCriteria(typeof(Model.Events.Balance));
				criteria.Add(Restrictions.Eq("IdCompany", eventView.IdCompany));
				criteria.Add(Restrictions.Le("Date", eventView.Date));
				criteria.Add(Restrictions.Lt("Id", eventView.Id));
				criteria.AddOrder(NHibernate.Criterion.Order.Desc("Id"));
				criteria.SetMaxResults(1);

				Model.Events.Balance result = criteria.UniqueResult<Model.Events.Balance>();

				// потом все записи начиная с последнего баланса
				criteria = session.CreateCriteria(typeof(Model.Events.Event));

				if (result != null)
				{
					criteria.Add(Restrictions.Ge("Id", result.Id));
					criteria.Add(Restrictions.Ge("Date", result.Date));
				}

				criteria.Add(Restrictions.Eq("IdCompany", eventView.IdCompany));
				criteria.Add(Restrictions.Or(Restrictions.And(Restrictions.Lt("Id", eventView.Id), Restrictions.Le("Date", eventView.Date)), Restrictions.Lt("Date", eventView.Date)));
				criteria.SetProjection(Projections.Sum("Balance"));

				return criteria.UniqueResult<decimal>();
			}
		}

		private EventView GetEventsSummary(int? lastBalanceId, DateTime? lastBalanceDate)
		{
			using (ISession session = SessionFactory.OpenSession())
			{
				ICriteria criteria = session.CreateCriteria(typeof(EventView));

				foreach (ICriterion criterion in GetFilter())
				{
					criteria.Add(CriteriaBuilder.Create(criterion));
				}

				if (lastBalanceId != null)
				{
					criteria.Add(Restrictions.Ge("Id", lastBalanceId.Value));
				}

				if (lastBalanceDate != null)
				{
					criteria.Add(Restrictions.Ge("Date", lastBalanceDate.Value));
				}

				criteria.SetProjection(Projections.ProjectionList().Add(Projections.Sum("Loans"), "Loans").Add(Projections.Sum("Purchases"), "Purchases").Add(Projections.Sum("Supplements"), "Supplements").Add(Projections.Sum("Expenses"), "Expenses").Add(Projections.Sum("Sales"), "Sales").Add(Projections.Sum("Payments"), "Payments").Add(Projections.Sum("PaymentCosts"), "PaymentCosts").Add(Projections.Sum("Refunds"), "Refunds"));
				// AliasToBean copies each sum alias onto the EventView property of the same name.
				// SQL sums over no rows come back null, hence the zero defaults below.
				criteria.SetResultTransformer(Transformers.AliasToBean(typeof (EventView)));

				EventView result = criteria.UniqueResult<EventView>();

				if (result.Loans == null)
				{
					result.Loans = 0;
				}

				if (result.Purchases == null)
				{
					result.Purchases = 0;
				}

				if (result.Supplements == null)
				{
					result.Supplements = 0;
				}

				if (result.Expenses == null)
				{
					result.Expenses = 0;
				}

				if (result.Sales == null)
				{
					result.Sales = 0;
				}

				if (result.Payments == null)
				{
					result.Payments = 0;
				}

				if (result.PaymentCosts == null)
				{
					result.PaymentCosts = 0;
				}

				if (result.Refunds == null)
				{
					result.Refunds = 0;
				}

				// This text in the description marks the row as the summary row.
				result.RegDescription = "Ł Ą C Z N I E:";

				return result;
			}
		}

		private int FilterCompanyId()
		{
			// Uses the first simple expression on IdCompany in the current filter, or 0 if there
			// is none.
			return GetFilter().OfType<SimpleExpression>().Where(x => x.PropertyName == "IdCompany").Select(x => Convert.ToInt32(x.Value)).FirstOrDefault();
		}

		private DateTime? FilterDate()
		{
			// Uses the first simple expression on Date in the current filter, or null if there is
			// none.
			return GetFilter().OfType<SimpleExpression>().Where(x => x.PropertyName == "Date").Select(x => (DateTime?)Convert.ToDateTime(x.Value)).FirstOrDefault();
		}
	}
}
