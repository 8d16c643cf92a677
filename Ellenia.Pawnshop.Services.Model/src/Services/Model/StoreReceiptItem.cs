/*
 * Event for one line of a StoreReceipt, carrying quantity, unit amount, thing and contract number,
 * with a readable summary.
 */
using System;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class StoreReceiptItem : Event
    {
        public StoreReceiptItem()
        {
            Quantity = 1;
        }

        public StoreReceiptItem(StoreReceipt receipt)
        {
            StoreReceipt = receipt;
            Quantity = 1;
        }

        public decimal Quantity { get; set; }

        public decimal Amount { get; set; }

        public StoreReceipt StoreReceipt { get; set; }

        public Thing Thing { get; set; }

        public Number ContractNo { get; set; }

        public override string Operation => "Wydanie magazynowe";

        public override string ToString()
        {
            // Uses the schema name when Schema is set, else Operation. The value is Quantity ×
            // Amount, for example 2 × 15.00 = 30.00, formatted as currency for the current
            // culture.
            return string.Format("{0} o wartości: {1:C}", Schema?.Name ?? Operation, Quantity * Amount);
        }
    }
}
