using System;
using System.Collections.Generic;

using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;

using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Read-only statistics over contracts and cash. Counts come back as a label-to-count
    /// dictionary, grouped by state, weekday or hour for one contract type, and the per-day and
    /// per-month series take only criteria. GetCashCommitment is evaluated for one company on one
    /// date, and GetSalesByCategory accepts sort orders as well as criteria.
    /// </summary>
    public interface IStatisticsService : IDataLoaderService
    {
        /// <summary>
        /// Получает статистику по количеству договоров по статусам
        /// </summary>
        IDictionary<string, int> GetContractCountPerStates(ContractType type, IList<ICriterion> filter);

        /// <summary>
        /// Получает статистику по количеству договоров по дням недели
        /// </summary>
        IDictionary<string, int> GetContractCountPerDayOfWeek(ContractType type, IList<ICriterion> filter);

        /// <summary>
        /// Получает статистику по количеству договоров по часам
        /// </summary>
        IDictionary<string, int> GetContractCountPerHours(ContractType type, IList<ICriterion> filter);

        /// <summary>
        /// Получает статистику по выдачам и выкупов на дату
        /// </summary>
        IList<Statisticts> GetLoansPaymentsPerDay(IList<ICriterion> filter);

        /// <summary>
        /// Получает статистику выдачам и выкупов по месяцам
        /// </summary>
        IList<Statisticts> GetLoansPaymentsPerMonth(IList<ICriterion> filter);

        /// <summary>
        /// Получает статистику по продажам и покупкам на дату
        /// </summary>
        IList<Statisticts> GetPurchasesSalesPerDay(IList<ICriterion> filter);

        /// <summary>
        /// Получает статистику по продажам и покупкам по месяцам
        /// </summary>
        IList<Statisticts> GetPurchasesSalesPerMonth(IList<ICriterion> filter);

        /// <summary>
        /// Получает обязательства на дату
        /// </summary>
        Commitment GetCashCommitment(DateTime date, int idCompany);

        /// <summary>
        /// Получить список продаж мелочи в разрезе по категориям
        /// </summary>
        /// <param name="filter">Фильтр</param>
        /// <param name="order">Параметры сортировки</param>
        /// <returns>Список данных</returns>
        IList<SalesByCategory> GetSalesByCategory(IList<ICriterion> filter, IList<Order> order);
    }
}
