/*
 * Shows a customer's source-of-income data next to up to five captions taken from the customized
 * descriptions setting. The captions are read once, when the model is built, and each is made to
 * end with a colon. A blank caption hides its field, and when all five are blank
 * ConfigureParameters becomes true.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Customers;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class CustomerSourceOfIncomeViewModel : ViewModel
    {
        private readonly ICustomerService _customerService;

        private Customer _customer;

        public CustomerSourceOfIncomeViewModel()
        {
            _customerService = ServiceLocator.GetService<ICustomerService>();

            LoadParameters();
        }

        public void SetCustomer(int idCustomer)
        {
            Customer = _customerService.GetCustomer(idCustomer);
        }

        public Customer Customer
        {
            get { return _customer; }
            set { SetProperty(ref _customer, value, () => Customer); }
        }

        public string Parameter1 { get; set; }
        public bool Parameter1Visible => !string.IsNullOrWhiteSpace(Parameter1);

        public string Parameter2 { get; set; }
        public bool Parameter2Visible => !string.IsNullOrWhiteSpace(Parameter2);
        public string Parameter3 { get; set; }
        public bool Parameter3Visible => !string.IsNullOrWhiteSpace(Parameter3);
        public string Parameter4 { get; set; }
        public bool Parameter4Visible => !string.IsNullOrWhiteSpace(Parameter4);
        public string Parameter5 { get; set; }
        public bool Parameter5Visible => !string.IsNullOrWhiteSpace(Parameter5);

        /// <summary>
        /// True only when no caption is set, so the view can offer configuration instead of showing
        /// empty fields.
        /// </summary>
        public bool ConfigureParameters
        {
            get { return !Parameter1Visible && !Parameter2Visible && !Parameter3Visible && !Parameter4Visible && !Parameter5Visible; }
        }

        private void LoadParameters()
        {
            var p = Global.Settings.CustomizedDescriptions;

            Parameter1 = GetParam(p, 0);
            Parameter2 = GetParam(p, 1);
            Parameter3 = GetParam(p, 2);
            Parameter4 = GetParam(p, 3);
            Parameter5 = GetParam(p, 4);
        }

        /// <summary>
        /// Returns null for a missing array or an index past its end. A non-blank caption without a
        /// trailing colon gets one: for {"Employer", "Pay:"}, index 0 gives "Employer:", index 1
        /// gives "Pay:" and index 2 gives null. Blank or whitespace text is returned unchanged, so
        /// its Visible flag stays false.
        /// </summary>
        private static string GetParam(string[] p, int index)
        {
            if (p == null || p.Length <= index)
            {
                return null;
            }

            var param = p[index];

            if (!string.IsNullOrWhiteSpace(param) && !param.EndsWith(":"))
            {
                param += ":";
            }

            return param;
        }
    }
}
