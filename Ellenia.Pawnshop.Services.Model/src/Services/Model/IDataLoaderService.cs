using System;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Obsługa loadera.
    /// </summary>
    public interface IDataLoaderService
    {
        /// <summary>
        /// Pobiera lokalny loader.
        /// </summary>
        IDataViewLoader GetDataLoader(Type type);
    }
}
