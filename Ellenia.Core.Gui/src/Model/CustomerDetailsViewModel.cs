/*
 * Two parts work together here. A filter model restricts a list to one customer and keeps that
 * customer when the other criteria are cleared. A details panel view model loads a customer by id
 * and exposes it wrapped through PersonalDataAccess.AuthorizedAccess. The panel is always visible,
 * hides its filter button and returns null for its commands.
 */
using System.Collections.ObjectModel;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Core.Gui.Model
{
    public class CustomerDetailsFilterModel : PointFilterModel
    {
        public CustomerDetailsFilterModel()
        {
            // Starts at 0, not null, so by default a criterion IdCustomer = 0 is added.
            // ClearCriterions keeps the customer.
            IdCustomer = 0;
        }

        public int? IdCustomer { get; set; }

        public override System.Collections.Generic.IList<ICriterion> BuildCriterions()
        {
            // Builds on the base criteria. A null IdCustomer adds nothing, while 0 adds IdCustomer
            // = 0.
            var result = base.BuildCriterions();
            if (IdCustomer.HasValue)
                result.Add(Expression.Eq("IdCustomer", IdCustomer.Value));

            return result;
        }

        public override void ClearCriterions()
        {
            // Read before the base call and written back after it, so IdCustomer ends with its
            // prior value whatever the base clear does.
            var idCustomer = IdCustomer;
            base.ClearCriterions();
            IdCustomer = idCustomer;
        }
    }

    public class CustomerDetailsViewModel : ViewModel
        , ICustomerDetailsViewModel
    {
        private readonly ICoreCustomerService _customerService;
        
        public CustomerDetailsViewModel()
        {
            _customerService = ServiceLocator.GetService<ICoreCustomerService>();
        }

        public void SetCustomer(int idCustomer)
        {
            var customer = _customerService.GetCustomer(idCustomer);
            // An unknown id yields a null Customer, and AuthorizedAccess is not called.
            Customer = customer == null ? null : PersonalDataAccess.AuthorizedAccess(customer);
        }

        #region ICustomerDetailsViewModel Members

        public string Title
        {
            get { return Resources.CUSTOMER_DETAILS; }
        }

        public bool Visible
        {
            get { return true; }
        }
        
        
        public bool FilterButtonVisible
        {
            get { return false;}
        }
        
        public void OnFilterVisibleChanged()
        {
            
        }

        private Customer _customer;
        public Customer Customer
        {
            get { return _customer; } 
            set { SetProperty(ref _customer, value, () => Customer); }
        }

        public ObservableCollection<ModuleCommand> Commands
        {
            // Returns null rather than an empty collection, so callers must handle null.
            get { return null; }
        }

        #endregion
    }
}
