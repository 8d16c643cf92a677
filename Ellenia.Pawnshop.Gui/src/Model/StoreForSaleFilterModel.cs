/*
 * Builds a store filter for items on sale. The constructor hands a reduced status dictionary to
 * the base filter and sets Status to 0. BuildCriterions appends fixed status and block conditions
 * to the base criteria list.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class StoreForSaleFilterModel : StoreFilterModel
    {
        public StoreForSaleFilterModel()
            : base(GetForSaleStatuses())
        { 
            Status = 0;
        }

        protected static IDictionary<int, string> GetForSaleStatuses()
        {  
            // ToDictionary copies Thing.Statuses without keys 4, 2, 6, 8 and 9, so the Add calls
            // below leave the shared table untouched; Add throws if a kept key already equals -1,
            // 12, 13 or 15.
            var retval = Thing.Statuses.Where( x => !new[] { 4, 2, 6, 8, 9 }.Contains(x.Key) )
                .ToDictionary(x => x.Key, y => y.Value);

            // dodajemy statusy wykraczajace poza status przedmiotu
            retval.Add(-1, "");
            retval.Add(12, "Wystawione na aukcji");
            retval.Add(13, "Nie wystawione na aukcji");
            // Key 15 is offered only when this margin setting is positive.
            if (Global.Settings.SalesObsoleteMargin > 0)
            {
                retval.Add(15, "Zalegające na magazynie");
            }
            return retval;
        }

        public override IList<ICriterion> BuildCriterions()
        {
            var retval = base.BuildCriterions();

            // Added regardless of which Status the user picked, on top of the base criteria.
            retval.Add(Expression.In("Status", new[] { 1, 3, 5 }));
            retval.Add(Expression.Eq("Block", false)); // pokazujemy tylko nieblokowane przedmioty

            return retval;
        }
    }
}
