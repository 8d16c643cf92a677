/*
 * Declares a serializable class with no fields, exposing only an empty parameterless constructor.
 */
using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{ 
    /// <summary>
    /// Фотография
    /// </summary>
    [Serializable]
    public class Picture
    {
        /// <summary>
        /// Sets nothing, since the class holds no state.
        /// </summary>
        public Picture()
        {

        }
    }

}
