using System;
using System.Collections.Generic;

using Ellenia.Pawnshop.Services.Model.Criteria;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Types of criteria used by the filtering code.
    /// </summary>
    public enum CrtieriaType
    {
        FilterCount,
        FilterWhere,
    }
	
    /// <summary>
    /// Obsługa wyszukiwania i sortowania.
    /// </summary>
    public interface IDataViewLoader
    {
        /// <summary>
        /// Ustawia typ danych dla danego loadera.
        /// </summary>
        void SetDataType(Type type);

        /// <summary>
        /// Pobiera ilość rekordów.
        /// </summary>
        int GetDataCount();

        /// <summary>
        /// Returns every record that matches the current filter and sort.
        /// </summary>
        IList<T> GetDataItems<T>() where T : class;

        /// <summary>
        /// Returns a slice of the filtered, sorted data. Whether end is inclusive or exclusive is
        /// up to the implementation.
        /// </summary>
        IList<T> GetDataItems<T>(int start, int end) where T : class;

        /// <summary>
        /// Ustawia sortowanie po kolumnie.
        /// </summary>
        /// <param name="column">Nazwa kolumny.</param>
        void SetSort(Order column);

        /// <summary>
        /// Ustawia sortowanie po kluczach.
        /// </summary>
        void SetSort(IList<Order> columns);

        /// <summary>
        /// Pobiera obecne parametry sortowania.
        /// </summary>
        IList<Order> GetSort();

        /// <summary>
        /// Ustawia filtr.
        /// </summary>
        void SetFilter(ICriterion filter);

        /// <summary>
        /// Ustawia filtry.
        /// </summary>
        void SetFilter(IList<ICriterion> filters);

        /// <summary>
        /// Pobiera obecne parametry filtrowania.
        /// </summary>
        IList<ICriterion> GetFilter();

        /// <summary>
        /// Pobiera dane do widoku.
        /// </summary>
        T GetDataItem<T>(int id) where T : class;
    }
}
