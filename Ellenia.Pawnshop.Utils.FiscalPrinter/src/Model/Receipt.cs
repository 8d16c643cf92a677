using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Core.Gui.FiscalPrinter
{
    public class Receipt
    {
        public Receipt(IEnumerable<ReceiptItem> items, int pos, string user, string contractNo, string nip, PaymentType paymentType)
        {
            // Copied to a list once, so Total never enumerates the source again and later changes
            // to the source are not seen.
            Items = items.ToList();
            Pos = pos;
            User = user;
            ContractNo = contractNo;
            Nip = nip;
            PaymentType = paymentType;
        }

        public IEnumerable<ReceiptItem> Items { get; private set; }
        public int Pos { get; private set; }
        public string User { get; private set; }
        public string ContractNo { get; private set; }
        public string Nip { get; private set; }
        public PaymentType PaymentType { get; private set; }

        public decimal Total
        {
            // Summed on each read, so an empty receipt gives 0.
            get { return Items.Sum(x => x.Total); }
        }
    }
}
