/*
 * Holds an inventory row for a loan. Customer and address text is stored as given, and each read
 * passes it, together with IdCustomer, through PersonalDataAccess.AuthorizedAccess.
 */
using System;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class LoanInventoryView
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
                // Null passes through unchanged. Any other value is returned only through
                // AuthorizedAccess for this customer, never raw.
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
                // The same rule as Customer: a null address stays null, and otherwise the
                // authorized result is returned.
                var address = _address;
                return address == null ? null : PersonalDataAccess.AuthorizedAccess(address, IdCustomer);
            }
            set { _address = value; }
        }

        public string CustomerAndAddress
        {
            // Built from the getters, so both parts are the authorized values. The address goes on
            // a second line, and is left out when it is null or empty.
            get { return !String.IsNullOrEmpty(Address) ? Customer + "\n" + Address : Customer; }
        }

        public decimal Amount { get; set; }

        public decimal AlienationAmount { get; set; }

        public string Things { get; set; }

        public string AlienationThings { get; set; }
    }
}
