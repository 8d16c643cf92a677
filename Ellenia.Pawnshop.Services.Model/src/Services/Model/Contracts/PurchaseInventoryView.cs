/*
 * Holds an inventory row for a purchase. Customer and address reads go through
 * PersonalDataAccess.AuthorizedAccess with IdCustomer.
 */
using System;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class PurchaseInventoryView
    {
        public int ContractId { get; set; }

        public DateTime? Date { get; set; }

        public Number ContractNo { get; set; }

        public string Symbol { get; set; }

        public string FullNumber
        {
            get { return ContractNo == null ? null : ContractNo.ToFullString(Symbol); }
        }

        public int IdCustomer { get; set; }

        private string _customer;
        public string Customer
        {
            get
            {
                // A null name stays null. Any other name is returned only through
                // AuthorizedAccess.
                var customer = _customer;
                return customer == null ? null : PersonalDataAccess.AuthorizedAccess(customer, IdCustomer);
            }
            set { _customer = value; }
        }

        private string _address;
        public string Address
        {
            get
            {
                // Same rule as Customer, applied to the stored address.
                var address = _address;
                return address == null ? null : PersonalDataAccess.AuthorizedAccess(address, IdCustomer);
            }
            set { _address = value; }
        }

        public string CustomerAndAddress
        {
            // Uses the authorized getters. The address is appended on a new line only when it is
            // neither null nor empty.
            get { return !String.IsNullOrEmpty(Address) ? Customer + "\n" + Address : Customer; }
        }

        public decimal Amount { get; set; }

        public string Things { get; set; }
    }
}
