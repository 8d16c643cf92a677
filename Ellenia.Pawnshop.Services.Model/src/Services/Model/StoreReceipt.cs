using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Store issue document: things given out of a store (sold, moved to another point, handed to
    /// the police), one <see cref="StoreReceiptItem"/> each.
    /// </summary>
    [Serializable]
    public class StoreReceipt
    {
        public StoreReceipt()
        {
            Items = new List<StoreReceiptItem>();
        }

        public int Id { get; set; }
        public int IdCompany { get; set; }
        public int IdStore { get; set; }
        public string UserSymbol { get; set; }
        public Number ReceiptNo { get; set; }
        public DateTime Date { get; set; }
        public int DocType { get; set; }
        public string Description { get; set; }
        public string ExternalNo { get; set; }
        public string FromPoint { get; set; }
        public string ToPoint { get; set; }
        public int? IdDestinationPoint { get; set; }
        public string PoliceUnit { get; set; }
        public string Policeman { get; set; }
        public string PoliceContact { get; set; }
        public decimal Total { get; set; }
        public IList<StoreReceiptItem> Items { get; set; }

        public string ThingsDescSales => string.Join("\n", Items.Select(x => $"- {x.Thing.Description} - {Contracts.Thing.GetQuantityDesc(x.Thing.Unit, x.Quantity)} o łącznej wartości {x.Quantity * x.Amount:N2} zł"));
        public string ThingsDescAlienation => Contracts.Thing.DescAlienation(Items.Select(x => x.Thing));

        /// <summary>
        /// A new item of this receipt; the caller adds it to <see cref="Items"/>.
        /// </summary>
        public StoreReceiptItem NewItem() => new StoreReceiptItem(this);
    }
}
