using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    /// <summary>
    /// Store intake document: goods taken into a store from outside or from another point.
    /// </summary>
    [Serializable]
    public class Internal : Contract
    {
        public Internal()
        {
            ContractType = ContractType.Internal;
        }

        public decimal Amount { get; set; }
        public int IdStore { get; set; }
        public int DocType { get; set; }
        public string ExternalNo { get; set; }
        public string FromPoint { get; set; }
        public int? IdReceipt { get; set; }
    }
}
