/*
 * Pawnshop version of the customer list model: it sets up the detail panels shown for a customer
 * and prints the selected customer's data as a report, but only after a personal-data access
 * check.
 */
using System.Collections.Generic;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Core.Gui.Properties;

namespace Ellenia.Pawnshop.Gui.Model.Customers
{
	public class CustomersViewModel : Core.Gui.Model.CustomersViewModel
	{
		public CustomersViewModel(bool hasLoans) : base(hasLoans, () => Global.Settings)
		{
			// The base receives these panels in this order; the first three are given this model
			// as their parent, while the last two are built without one.
			Details = new List<ICustomerDetailsViewModel>
				{
					new CustomerLoansViewModel(this),
					new CustomerPurchasesViewModel(this),
					new CustomerSalesViewModel(this),
					new CustomerDetailsViewModel(),
					new CustomerSourceOfIncomeViewModel()
				};
		}

		public override void OnPrintItem()
		{
			// Printing ends with a message when access to the selected customer's personal data is
			// denied, so no report is built or confirmed.
			if (!PersonalDataAccess.IsAuthorized(SelectedItem.Id))
			{
				MessageBox.ShowMessage(Resources.CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA, true);
				return;
			}

			ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować dane wybranego klienta?",
									viewer => viewer.AddPlainCodes(new CustomerCodes().GetItemCodes(SelectedItem), null).Generate("Klienci - dane klienta"));
		}
	}
}
