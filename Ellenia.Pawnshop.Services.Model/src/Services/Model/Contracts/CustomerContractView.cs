/*
 * Holds one row tying a contract to a company and a customer, with its type, numeric subtype and
 * numeric status.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class CustomerContractView
    {
        public int Id { get; set; }

        public int IdCompany { get; set; }

        public int IdCustomer { get; set; }

        public ContractType ContractType { get; set; }

        public int ContractSubType { get; set; }

        public int Status { get; set; }
    }
}
