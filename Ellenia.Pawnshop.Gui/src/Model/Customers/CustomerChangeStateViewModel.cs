/*
 * Changes the status of one customer. Show(int) loads the customer, copies its status into the
 * editable Status property and opens the dialog. Saving sends only the customer id and the chosen
 * status to the customer service.
 */
using System.Windows;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Customers;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Customers;

namespace Ellenia.Pawnshop.Gui.Model.Customers {
    public class CustomerChangeStateViewModel : DialogModel<Customer> {
        private ICustomerService _customerService;

        private int _status;

        public CustomerChangeStateViewModel()
            : base(new CustomerChangeStateView()) {
            _customerService = ServiceLocator.GetService<ICustomerService>();
        }

        public bool Show(int customerId) {
            // Item must be loaded here before the dialog opens, because OnSaving reads Item.Id.
            Item = _customerService.GetCustomer(customerId);

            Status = Item.Status;
            return Show();
        }

        public int Status {
            get { return _status; }
            set { SetProperty(ref _status, value, () => Status); }
        }

        protected override bool OnSaving() {
            _customerService.ChangeCustomerState(Item.Id, Status);

            return base.OnSaving();
        }

    }
}
