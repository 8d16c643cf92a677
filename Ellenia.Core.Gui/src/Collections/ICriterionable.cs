/*
 * Declares how a collection accepts filter criteria and sort orders, each given singly or as a
 * list.
 */
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model.Criteria;
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace Ellenia.Core.Gui.Collections
{
    public interface ICriterionable
    {
        void Where(ICriterion criterion);
        void Where(IList<ICriterion> criterions);

        void OrderBy(Order column);
        void OrderBy(IList<Order> columns);
    }
}
