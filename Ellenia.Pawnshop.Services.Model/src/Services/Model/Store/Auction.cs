/*
 * Serializable auction record with an id, symbol and description.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model.Store
{
    [Serializable]
    public class Auction
    {
        public int Id { get; set; }

        public string Symbol { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Null while Id is 0; otherwise, for example, "A1 - Gold".
        /// </summary>
        public string FullDescription => Id != 0 ? $"{Symbol} - {Description}" : null;
    }
}
