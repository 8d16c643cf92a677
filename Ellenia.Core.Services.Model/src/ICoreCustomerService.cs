/*
 * Customer service contract. It saves, fetches, deletes or anonymises customers and looks up
 * customer ids by name together with PESEL and document number, or with one identifier. It also
 * checks whether a deletion is allowed, detects another customer with the same NIP or PESEL,
 * changes status, imports in bulk and searches by NIP through BIRSearchCustomer.
 */
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Customers;
using System.Collections.Generic;

namespace Ellenia.Core.Services.Model
{
    public interface ICoreCustomerService : IDataLoaderService
    {
        int UpdateCustomer(Customer item);

        int GetGiodoId(int customerId);

        Customer GetCustomer(int customerId);

        IList<int> GetCustomerIds(string name, string pesel, string docNumber);

        IList<int> GetCustomerIds(string name, string identifier);

        void DeleteCustomer(int customerId);

        void AnonimizeCustomer(int customerId);

        bool CanDeleteCustomer(int customerId);

        void DeleteUnusedCustomers();

        bool ExistAnotherCustomerWithNumber(int customerId, string nip, string pesel);

        void ChangeCustomerState(int customerId, int status);

        void ImportData(IList<Customer> data);

        Customer BIRSearchCustomer(string nip);
    }
}
