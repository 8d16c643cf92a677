/*
 * Lets a service hand out an IDataViewLoader for a given data type.
 */
using Ellenia.Core.Services.Model.Criteria;
using System;

namespace Ellenia.Core.Services.Model
{
    public interface IDataLoaderService
    {
        IDataViewLoader GetDataLoader(Type type);
    }
}
