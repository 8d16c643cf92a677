/*
 * Holds a flat display row for a contract. Its derived values come only from the stored fields.
 */
using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class InternalView 
    {
        public int Id { get; set; }

        public int IdCompany { get; set; }

        public string Symbol { get; set; }

        public Number ContractNo { get; set; }

        /// <summary>
        /// Null when there is no contract number; otherwise the number formats itself, using
        /// Symbol.
        /// </summary>
        public string FullNumber
        {
            get { return ContractNo == null ? null : ContractNo.ToFullString(Symbol); }
        }

        public DateTime? Date { get; set; }        

        public int ContractSubType { get; set; }

        public bool Sold { get; set; }

        public string ExternalNo { get; set; }

        public string FromPoint { get; set; }
        
        public decimal NetValue { get; set; }

        public decimal GrossValue { get; set; }

        /// <summary>
        /// VAT is taken as the difference between gross and net, so 123 gross and 100 net give 23.
        /// The value is negative if net exceeds gross.
        /// </summary>
        public decimal VatValue
        {
            get { return GrossValue - NetValue; }
        }

        public int Count { get; set; }

        public string Things { get; set; }

        public int ThingType { get; set; }
    }
}
