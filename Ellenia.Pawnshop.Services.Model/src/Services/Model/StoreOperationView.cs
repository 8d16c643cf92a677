/*
 * Serializable row that links one event to one thing, with contract, customer and date, plus the
 * type codes for contract, sale, alienation and repurchase and the thing's status. Equality and
 * hashing both use IdThing and IdEvent, so sets hold one row per thing and event.
 */
#region

using System;
using Ellenia.Core.Services.Model;

#endregion

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class StoreOperationView
    {
        public int IdEvent { get; set; }
        public int IdThing { get; set; }

        public int IdCompany { get; set; }
        public int IdContract { get; set; }
        public int IdCustomer { get; set; }

        public Number ContractNo { get; set; }
        public DateTime Date { get; set; }

        public int ContractType { get; set; }
        public int ContractSubType { get; set; }

        public int SaleType { get; set; }

        public int AlienationType { get; set; }

        public int RepurchaseType { get; set; }

        public int ThingStatus { get; set; }

        public override bool Equals(object obj)
        {
            StoreOperationView other = obj as StoreOperationView;

            return other != null && other.IdThing == IdThing && other.IdEvent == IdEvent;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.Get(IdThing, IdEvent);
        }
    }
}
