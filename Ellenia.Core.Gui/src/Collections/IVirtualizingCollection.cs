/*
 * Declares a list that takes criteria and sorting, raises change notifications, and exposes its
 * data loader and summary flag.
 */
using Ellenia.Core.Services.Model;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Ellenia.Core.Gui.Collections
{
    public interface IVirtualizingCollection<T> : IList<T>, IList, ICriterionable, INotifyCollectionChanged, INotifyPropertyChanged
    {
        IDataViewLoader DataProvider { get; }
        bool HasSummary { get; }
    }
}
