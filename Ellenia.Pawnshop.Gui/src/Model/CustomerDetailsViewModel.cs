/*
 * Holds one customer for a details view. SetCustomer loads it by id through the customer service,
 * and the Customer setter raises change notification so bound controls refresh.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Customers;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class CustomerDetailsViewModel : ViewModel
    {
        private readonly ICustomerService _customerService;

        private Customer _customer;

        public CustomerDetailsViewModel()
        {
            _customerService = ServiceLocator.GetService<ICustomerService>();
        }

        /// <summary>
        /// Fetches by id on each call, and whatever the service returns becomes Customer.
        /// </summary>
        public void SetCustomer(int idCustomer)
        {
            Customer = _customerService.GetCustomer(idCustomer);
        }

        public Customer Customer
        {
            get { return _customer; }
            set { SetProperty(ref _customer, value, () => Customer); }
        }
    }
}
