/*
 * List model of the items of one invoice, owned by an InvoicesViewModel. The parent calls SetItems
 * with an invoice id to load rows from the store service, and the two commands open or print the
 * contract of the selected row. Command-state refreshes are forwarded to the parent so its
 * commands follow this list's selection.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Gui.Model.Settlement
{
	public class InvoiceItemsViewModel : ListViewModel<InvoiceItemView>
	{
		private readonly IStoreService _storeService;
		private readonly InvoicesViewModel _parentView;

		public InvoiceItemsViewModel(InvoicesViewModel parentView)
		{
			_parentView = parentView;
			_storeService = ServiceLocator.GetService<IStoreService>();
			Initialize();
		}

		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
		{
			// Both commands take IsSelectedItem as their second argument, and Return is bound to
			// the show command, so Enter on a row opens its contract.
			return mcBuilder
				.AddNewCommand(new DelegateCommand(OnShowContractDetails, IsSelectedItem), Resources.CMD_CONTRACTS_SHOW, Resources.CMD_CONTRACTS_SHOW_TOOLTIP, image: "show.png", key: Key.Return)
				.AddNewCommand(new DelegateCommand(OnPrintContract, IsSelectedItem), Resources.CMD_CONTRACTS_PRINT3, Resources.CMD_CONTRACTS_PRINT3_TOOLTIP, image: "print.png")
				.ToList();
		}

		public override void RefreshCommandsState()
		{
			base.RefreshCommandsState();
			// The parent may be null; when present its commands are refreshed together with this
			// list's.
			if (_parentView != null)
			{
				_parentView.RefreshCommandsState();
			}
		}

        private void OnShowContractDetails()
        {
            var viewer = new ContractViewer();
            viewer.ShowContract(SelectedItem.IDContract);
        }

        private void OnPrintContract()
        {
            var viewer = new ContractViewer();
            viewer.ShowDocument(SelectedItem.IDContract, 1);
        }

        public void SetItems(int invoiceId)
		{
			// An id of 0 gives an empty list without calling the store service.
			Items = invoiceId == 0 ? new List<InvoiceItemView>() : _storeService.GetInvoiceItems(invoiceId);
		}
	}
}
