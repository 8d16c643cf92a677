/*
 * Data source contract. SetDataType sets the item type; sort orders and filters are set singly or
 * as lists and can be read back. Items come as a count, as a full list, as a start–end range, or
 * as one item by id.
 */
using Ellenia.Core.Services.Model.Criteria;
using System;
using System.Collections.Generic;

namespace Ellenia.Core.Services.Model
{
    public interface IDataViewLoader
    {
        void SetDataType(Type type);

        int GetDataCount();

        IList<T> GetDataItems<T>() where T : class;

        IList<T> GetDataItems<T>(int start, int end) where T : class;

        T GetDataItem<T>(int id) where T : class;

        void SetSort(Order column);

        void SetSort(IList<Order> columns);

        IList<Order> GetSort();

        void SetFilter(ICriterion filter);

        void SetFilter(IList<ICriterion> filters);

        IList<ICriterion> GetFilter();
    }
}
