using System;
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>
    /// Takeover of a contract's things: a forfeited pledge or a purchase moved to sale.
    /// </summary>
    [Serializable]
    public class Alienation : Event
    {
        public Alienation()
        {
            Things = new List<Thing>();
        }

        public decimal? FinalPayment { get; set; }
        public string Remarks { get; set; }
        public IList<Thing> Things { get; set; }

        public string ThingsDescAlienation => Thing.DescAlienation(Things);

        public override string Operation => "Przejęcie";
    }
}
