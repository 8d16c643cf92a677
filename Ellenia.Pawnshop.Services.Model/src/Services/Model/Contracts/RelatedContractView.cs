/*
 * Holds a contract row with an optional related contract id, its number, type, subtype and its
 * status with the date of that status.
 */
using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class RelatedContractView
    {
        public int Id { get; set; }        

        public int? IdRelatedContract { get; set; }

        public int IdCompany { get; set; }

        public DateTime Date { get; set; }
    
        public Number ContractNo { get; set; }

        public ContractType ContractType { get; set; }

        public int ContractSubType { get; set; }

        public int Status { get; set; }

        public DateTime StatusDate { get; set; }
    }
}
