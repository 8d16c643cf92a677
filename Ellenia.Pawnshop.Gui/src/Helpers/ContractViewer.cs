/*
 * Opens a contract's detail screen or attached document from a contract id, either called directly
 * or triggered by a scanned barcode. AttachContractBarcodeReader subscribes a handler to the
 * configured reader that parses the scanned text into a number, resolves it to a contract id for
 * the current company and passes it to ShowContract. ShowContract opens the loan or purchase
 * details module depending on the contract type, and otherwise falls back to ShowDocument. Every
 * lookup goes through the events service obtained in the constructor.
 */
using System;
using System.Linq;
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Helpers
{
    public class ContractViewer
    {
        private readonly IEventsService _contractService;

        public ContractViewer()
        {
            _contractService = ServiceLocator.GetService<IEventsService>();
        }

        public bool AttachContractBarcodeReader()
        {
            // If no reader is found for the configured COM name, no handler is attached and the
            // method returns false.
            var reader = BarcodeReader.Get(((CoreSettings)Ellenia.Pawnshop.Gui.Model.Global.Settings).BarCodeCOMName);

            if (reader == null)
                return false;

            reader.DataReceived += (s, e) =>
            {
                // Scans are ignored while the store inventory view is active and barcodes for
                // things are enabled.
                if (MainWindowModel.Current.Modules.CurrentModule.CurrentOption.Model is StoreInventoryViewModel &&
                        Model.Global.Settings.BarCodeForThings)
                    return;

                // Scans are also ignored whenever the window count is not exactly one, or the
                // scanned data is blank.
                if (System.Windows.Application.Current.Windows.Count != 1
                    || string.IsNullOrWhiteSpace(e.Data))
                    return;

                // Data that does not parse gives null and the scan is dropped; a lookup result of
                // zero or less also opens nothing.
                var num = Number.ParseExact(e.Data);

                if (num == null)
                    return;

                var id = _contractService.GetContractId(num, Ellenia.Pawnshop.Gui.Model.Global.IdCompany);

                if (id > 0)
                    ShowContract(id);
            };

            return true;
        }

        public void ShowContract(int idContract)
        {
            var contracts = _contractService.GetRelatedContracts(idContract, Ellenia.Pawnshop.Gui.Model.Global.Pawnshop.Id);
            // When ShowRelatedForScanBarcode is set, the type comes from the first related
            // contract; otherwise it comes from the entry whose Id matches. Either way, the view
            // below is opened with the original idContract.
            var relatedContract = Ellenia.Pawnshop.Gui.Model.Global.Settings.ShowRelatedForScanBarcode
                ? contracts.FirstOrDefault()
                : contracts.FirstOrDefault(x => x.Id == idContract);

            if (relatedContract == null)
                return;

            if (relatedContract.ContractType == Services.Model.Contracts.ContractType.Loan)
            {
                ShowLoanContract(idContract);
                return;
            }
            if (relatedContract.ContractType == Services.Model.Contracts.ContractType.Purchase)
            {
                ShowPurchaseContract(idContract);
                return;
            }

            ShowDocument(idContract);
        }

        public void ShowLoanContract(int idContract)
        {
            // A null module from ShowModule is reported to the user as a missing permission.
            var module = MainWindowModel.Current.Modules.ShowModule<LoanDetailsViewModel>(x => x.FilterById(idContract));

            if (module == null)
                MessageBox.ShowMessage(Resources.MENU_NO_PERMISSION, true);
        }

        public void ShowPurchaseContract(int idContract)
        {
            var module = MainWindowModel.Current.Modules.ShowModule<PurchaseDetailsViewModel>(x => x.FilterById(idContract));

            if (module == null)
                MessageBox.ShowMessage(Resources.MENU_NO_PERMISSION, true);

        }

        public void ShowDocument(int idContract, int type = 1)
        {
            // The result maps document ids to names, and its Keys supply the chosen id; type
            // defaults to 1.
            var names = _contractService.GetEventDocumentNames(type, idContract);

            if (names.Count == 0)
            {
                MessageBox.ShowMessage(Resources.DOCUMENT_NOT_ATTACHED, false);
                return;
            }

            // A single document opens directly; with several, the id comes from a list dialog, and
            // any result of zero or less stops here.
            var id = names.Count == 1
                ? names.Keys.First()
                : new Ellenia.Core.Gui.Model.DocumentsListViewModel().Show(names);

            if (id <= 0)
                return;

            var doc = _contractService.GetEventDocument(id);

            if (doc == null)
            {
                MessageBox.ShowMessage(Resources.DOCUMENT_NOT_FOUND, false);
                return;
            }

            // The document's title, type and raw data are handed to a report viewer for display.
            new ReportViewer().File(doc.Title, doc.Type, doc.Data).Show(false, null);
        }
    }
}
