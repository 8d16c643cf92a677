/*
 * Customer list screen with add, edit, delete, print and export commands over a virtualized list.
 * BuildItems creates the data loader and keeps it in a field, and OnPrint later reads all of its
 * rows from that field. Each change made through a dialog or a deletion is followed by
 * RefreshItems, so the list reloads.
 */
namespace Ellenia.Pawnshop.Gui.Model
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Input;

	using Ellenia.Core.Gui.Model.Base;
	using Ellenia.Pawnshop.Gui.Collections;
	using Ellenia.Pawnshop.Gui.Properties;
	using Ellenia.Pawnshop.Gui.Reports;
	using Ellenia.Pawnshop.Services.Model;
	using Ellenia.Pawnshop.Services.Model.Customers;
	using Ellenia.Pawnshop.Services.Model.Customers.Header;
	using Ellenia.Pawnshop.Utils;

	public class CustomersOthersViewModel : FilteredListViewModel<CustomersFilterModel, CustomerView>
	{
		private ICustomerService _customerService;

		/// <summary>
		/// Set by BuildItems and reused by OnPrint, so printing depends on the list having been
		/// built.
		/// </summary>
		private IDataViewLoader _customerLoader;

		public CustomersOthersViewModel()
		{
			_customerService = ServiceLocator.GetService<ICustomerService>();
		}

		/// <summary>
		/// Edit and delete are enabled only while an item is selected, and print and export only
		/// while the list has items. Each command carries a string code and a shortcut key.
		/// </summary>
		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
		{
			return mcBuilder
				.AddNewCommand(
					new DelegateCommand(OnAddNewCustomer),
					Resources.CMD_CUSTOMERS_ADD, Resources.CMD_CUSTOMERS_ADD_TOOLTIP, "160", Key.Insert)
				.AddNewCommand(
					new DelegateCommand(OnEditCustomer, IsSelectedItem),
					Resources.CMD_CUSTOMERS_EDIT, Resources.CMD_CUSTOMERS_EDIT_TOOLTIP, "160", Key.Return)
				.AddNewCommand(
					new DelegateCommand(OnDeleteCustomer, IsSelectedItem),
					Resources.CMD_CUSTOMERS_DEL, Resources.CMD_CUSTOMERS_DEL_TOOLTIP, "170", Key.Delete)
				.AddNewCommand(
					new DelegateCommand(OnPrint, ContainsItems), 
					Resources.CMD_CUSTOMERS_PRINT, Resources.CMD_CUSTOMERS_PRINT_TOOLTIP, "180", Key.F4)
				.AddNewCommand(
					new DelegateCommand(OnExport, ContainsItems),
					Resources.CMD_CUSTOMERS_EXPORT, Resources.CMD_CUSTOMERS_EXPORT_TOOLTIP, "190", Key.F5)
				.ToList();
		}

		protected override IList<CustomerView> BuildItems()
		{
			// HasLoans is forced to false on every rebuild, overriding whatever the filter held.
			Filter.HasLoans = false;

			_customerLoader = _customerService.GetDataLoader(typeof(CustomerView));
			return new VirtualizingCollection<CustomerView>(_customerLoader);
		}

		public void OnAddNewCustomer()
		{
			// The list reloads only when the dialog reports success, both here and when editing.
			if (new CustomerUpdateViewModel().Show())
			{
				RefreshItems();
			}
		}

		public void OnEditCustomer()
		{
			Customer customer = _customerService.GetCustomer(SelectedItem.Id);

			if (new CustomerUpdateViewModel(customer).Show())
			{
				RefreshItems();
			}
		}

		public void OnDeleteCustomer()
		{
			// The service is asked first whether deletion is allowed; if it is not, a message is
			// shown and no confirmation follows.
			bool isValid = _customerService.CanDeleteCustomer(SelectedItem.Id);

			if (!isValid)
			{
				MessageBox.ShowMessage("Nie można usunąć osoby. Wybrana osoba posiada zarejestrowane umowy lub faktury sprzedaży.", false);
				return;
			}

			// Deletion and the refresh happen only after the user confirms.
			bool result = MessageBox.ShowQuestion("Czy na pewno chcesz usunąć dane wybranej osoby?", false, false);

			if (result)
			{
				_customerService.DeleteCustomer(SelectedItem.Id);
				RefreshItems();
			}
		}

		public void OnPrint()
		{
			try
			{
				bool result = MessageBox.ShowQuestion("Czy na pewno chcesz wydrukować listę klientów?", false, false);

				if (!result)
				{
					return;
				}

				// Report rows come from the loader, not from the displayed collection. Any failure
				// while fetching or generating lands in the catch and is shown as an error.
				IList<CustomerView> items = _customerLoader.GetDataItems<CustomerView>();

				new ReportViewer()
					.AddPlainCodes(new GlobalCodes().GetItemCodes(Global.Pawnshop))
					.AddTableCodes(new CustomerCodes().GetTableCodes(items, false), Filter.CriterionDescription)
					.Generate("Klienci - inne osoby")
					.Show();
			}
			catch (Exception ex)
			{
				MessageBox.ShowError("Błąd podczas generowania raportu", ex);
			}
		}

		public void OnExport()
		{
			DoExport("Klienci - inne osoby");
		}
	}
}
