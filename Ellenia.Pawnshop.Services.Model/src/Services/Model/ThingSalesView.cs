/*
 * Serializable quantity and amount totals for the thing identified by IdThing.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class ThingSalesView
    {
        public int IdThing { get; set; }

        public decimal Quantity { get; set; }

        public decimal Amount { get; set; }
    }
}
