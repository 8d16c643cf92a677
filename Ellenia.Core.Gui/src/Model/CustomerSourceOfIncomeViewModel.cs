/*
 * View model for a customer details tab that shows one customer next to up to five configurable
 * field labels. The constructor resolves the customer service and reads the labels from
 * CoreSettings once, so they stay fixed for the life of the instance. SetCustomer then loads a
 * customer by id, and Customer raises change notification through SetProperty. Each label has a
 * matching visibility flag that is true only for a non-blank label, and ConfigureParameters is
 * true when all five labels are blank.
 */
using System;
using System.Collections.ObjectModel;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Core.Gui.Model
{
    public class CustomerSourceOfIncomeViewModel : ViewModel, ICustomerDetailsViewModel
    {
        #region services

        private readonly ICoreCustomerService _customerService;

        #endregion

        public CustomerSourceOfIncomeViewModel()
        {
            _customerService = ServiceLocator.GetService<ICoreCustomerService>();
            LoadParameters();
        }


        public void SetCustomer(int idCustomer)
        {
            // Shown as the details tab shows it: masked without access to the customer's data.
            var customer = _customerService.GetCustomer(idCustomer);
            // A missing customer leaves Customer null and skips the access wrapper entirely.
            Customer = customer == null ? null : PersonalDataAccess.AuthorizedAccess(customer);
        }

        private Customer _customer;
        public Customer Customer
        {
            get { return _customer; }
            set { SetProperty(ref _customer, value, () => Customer); }
        }

        /// <summary>
        /// The Parameter labels are plain auto-properties with no change notification, so they are
        /// meant to be set only during construction.
        /// </summary>
        public string Parameter1 { get; set; }
        public bool Parameter1Visible
        {
            get { return !string.IsNullOrWhiteSpace(Parameter1); }
        }
        public string Parameter2 { get; set; }
        public bool Parameter2Visible
        {
            get { return !string.IsNullOrWhiteSpace(Parameter2); }
        }
        public string Parameter3 { get; set; }
        public bool Parameter3Visible
        {
            get { return !string.IsNullOrWhiteSpace(Parameter3); }
        }
        public string Parameter4 { get; set; }
        public bool Parameter4Visible
        {
            get { return !string.IsNullOrWhiteSpace(Parameter4); }
        }
        public string Parameter5 { get; set; }
        public bool Parameter5Visible
        {
            get { return !string.IsNullOrWhiteSpace(Parameter5); }
        }

        /// <summary>
        /// True only when every one of the five labels is null, empty or whitespace, meaning no
        /// field has been given a name in settings.
        /// </summary>
        public bool ConfigureParameters
        {
            get { return !Parameter1Visible && !Parameter2Visible && !Parameter3Visible && !Parameter4Visible && !Parameter5Visible; }
        }

        /// <summary>
        /// Maps settings.CustomizedDescriptions[0..4] onto Parameter1..5 and ensures each non-blank
        /// label ends with a colon. For example, ["Employer", "Income:"] yields "Employer:",
        /// "Income:" and then null three times, because indexes 2 to 4 are past the array length. A
        /// blank entry is returned unchanged, so its Visible flag stays false.
        /// </summary>
        private void LoadParameters()
        {
            CoreSettings settings = ServiceLocator.GetService<CoreSettings>();

            var customizedDescriptions = settings.CustomizedDescriptions;

            Func<int, string> tryGetCustomizedDescription = (int index) =>
            {
                if (customizedDescriptions != null && customizedDescriptions.Length > index)
                {
                    var description = customizedDescriptions[index];
                    if (!string.IsNullOrWhiteSpace(description) && !description.EndsWith(":"))
                    {
                        description = description + ":";
                    }
                    return description;
                }
                return null;
            };

            Parameter1 = tryGetCustomizedDescription(0);
            Parameter2 = tryGetCustomizedDescription(1);
            Parameter3 = tryGetCustomizedDescription(2);
            Parameter4 = tryGetCustomizedDescription(3);
            Parameter5 = tryGetCustomizedDescription(4);
        }


        #region interface ICustomerDetailsViewModel

        public string Title
        {
            get { return Resources.CUSTOMER_OTHERS; }
        }

        public bool Visible
        {
            get { return true; }
        }

        public bool FilterButtonVisible
        {
            get { return false; }
        }

        public void OnFilterVisibleChanged()
        {
        }

        #endregion

        #region ModuleCommands

        public ObservableCollection<ModuleCommand> Commands
        {
            get
            {
                return null;
            }
        }

        #endregion
    }
}
