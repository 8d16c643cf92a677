/*
 * Serializable store definition whose Type selects STANDARD or PRECIOUS_METALS and which holds a
 * list of ThingCategory entries.
 */
using System;
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model.Store
{
    [Serializable]
    public class ThingStore
    {
        public const int STANDARD = 1;
        public const int PRECIOUS_METALS = 2;

        public ThingStore()
        {
            Categories = new List<ThingCategory>();
        }

        public int Id { get; set; }

        public string Symbol { get; set; }

        public string Description { get; set; }

        public int Type { get; set; }

        public string FullDescription => Symbol + " - " + Description;

        /// <summary>
        /// True only for Type 1; PRECIOUS_METALS and any other value give false.
        /// </summary>
        public bool IsStandard => Type == STANDARD;

        public IList<ThingCategory> Categories { get; set; }

        /// <summary>
        /// Passes this store to the new category but does not add the category to Categories.
        /// </summary>
        public ThingCategory NewCategory()
        {
            return new ThingCategory(this);
        }
    }
}
