/*
 * Runs a dialog that edits a customer's status. Show loads the customer and copies its status into
 * the editable Status property. OnSaving sends the chosen value to the service by customer Id and
 * then lets the base save finish.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Customers;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Customers;

namespace Ellenia.Core.Gui.Model.Customers
{
    public class CustomerChangeStateViewModel : DialogModel<Customer>
    {
        private readonly ICoreCustomerService _customerService;

        public CustomerChangeStateViewModel() : base(new CustomerChangeStateView())
        {
            _customerService = ServiceLocator.GetService<ICoreCustomerService>();
        }

        public bool Show(int customerId)
        {
            Item = _customerService.GetCustomer(customerId);
            // Seeds the editor with the current value; Item.Status itself is never changed here.
            Status = Item.Status;
            return Show();
        }

        private int _status;
        public int Status
        {
            get { return _status; }
            set { SetProperty(ref _status, value, () => Status); }
        }

        protected override bool OnSaving()
        {
            _customerService.ChangeCustomerState(Item.Id, Status);
            return base.OnSaving();
        }
    }
}
