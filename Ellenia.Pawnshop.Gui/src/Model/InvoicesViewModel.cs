using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model.Events;
using Ellenia.Pawnshop.Gui.Model.Settlement;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// The sales register (module "Sprzedaż"): invoices and receipts of the point
    /// (IEventsService.GetDataLoader(InvoiceView) with GetInvoicesSummary as the last row), the
    /// items of the selected one (InvoiceItemsViewModel, IStoreService.GetInvoiceItems), its sale
    /// document, the printed list, the CSV export and the JPK_FA file (IEventsService.GetInvoices).
    /// </summary>
    public class InvoicesViewModel : FilteredListViewModel<InvoicesFilterModel, InvoiceView>
    {
        private readonly IEventsService _eventsService;

        public InvoicesViewModel()
        {
            _eventsService = ServiceLocator.GetService<IEventsService>();
            ItemsModel = new InvoiceItemsViewModel(this);
        }

        /// <summary>The items of the selected invoice.</summary>
        public InvoiceItemsViewModel ItemsModel { get; private set; }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnShow, CanShow), Resources.CMD_INVOICE_SHOW, Resources.CMD_INVOICE_SHOW_TOOLTIP, "329", "show.png", Key.Return)
                .AddNewCommand(new DelegateCommand(OnPrint, ContainsItems), Resources.CMD_INVOICE_PRINT, Resources.CMD_INVOICE_PRINT_TOOLTIP, "329", "print.png", Key.F5)
                .AddNewCommand(new DelegateCommand(OnExport, ContainsItems), Resources.CMD_INVOICE_EXPORT_CSV, Resources.CMD_INVOICE_EXPORT_CSV_TOOLTIP, "329", "export.png", Key.F8)
                .AddNewCommand(new DelegateCommand(OnExportJpkFa), Resources.CMD_INVOICE_EXPORT_JPK_FA, Resources.CMD_INVOICE_EXPORT_JPK_FA_TOOLTIP, "329", "export.png")
                .ToList();
        }

        protected override IList<InvoiceView> BuildItems()
        {
            var loader = _eventsService.GetDataLoader(typeof(InvoiceView));
            loader.SetSort(new List<Order> { Order.Asc("Date"), Order.Asc("Id") });
            return new VirtualizingCollection<InvoiceView>(loader, () => _eventsService.GetInvoicesSummary(Filter.BuildCriterions()), 100);
        }

        protected override void OnSelectedItemChanged()
        {
            base.OnSelectedItemChanged();
            if (ItemsModel != null)
                ItemsModel.SetItems(SelectedItem?.Id ?? 0);
        }

        /// <summary>The summary row has no id.</summary>
        private bool CanShow()
        {
            return SelectedItem != null && SelectedItem.Id != 0;
        }

        /// <summary>The document saved with the sale (its first sale's event).</summary>
        private void OnShow()
        {
            var invoice = _eventsService.GetInvoice(SelectedItem.Id);
            var sale = invoice?.Sales?.FirstOrDefault();
            if (sale != null)
                new ContractViewer().ShowDocument(sale.Id, 1);
        }

        private void OnPrint()
        {
            ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować rejestr sprzedaży?", viewer =>
                viewer.AddTableCodes(new InvoiceViewCodes().GetTableCodes(Items, true), Filter.CriterionDescription)
                    .Generate(ReportNames.EVENTS_INVOICES));
        }

        private void OnExport()
        {
            DoExport(ReportNames.EVENTS_INVOICES);
        }

        /// <summary>
        /// The period and kind of documents are asked for (JpkFaViewModel); the invoices of the
        /// point in that period are written as the JPK_FA file in the exports folder.
        /// </summary>
        private void OnExportJpkFa()
        {
            var model = new JpkFaViewModel();
            if (!model.Show())
                return;

            var from = model.FromDate.Value.Date;
            var to = model.ToDate.Value.Date;
            var filter = new List<ICriterion>
            {
                Expression.Eq("IdCompany", Global.IdCompany),
                Expression.Ge("Date", from),
                Expression.Lt("Date", to.AddDays(1))
            };
            // "Faktura" (2) and "Faktura (z NIP)" (4) keep the invoices and their corrections
            // (DocType 0 and 2), leaving the receipts out; 4 keeps those with the buyer's NIP.
            if (model.DocType != 0)
                filter.Add(Expression.In("DocType", new[] { 0, 2 }));

            DoExport("JPK_FA", ".xml", (file, xslt) =>
            {
                var invoices = _eventsService.GetInvoices(filter, new List<Order> { Order.Asc("Date") });
                if (model.DocType == 4)
                    invoices = invoices.Where(x => !string.IsNullOrEmpty(x.Customer?.Nip)).ToList();
                JpkFaSerializer.Build(invoices, from, to, Global.Pawnshop.Nip, Global.Pawnshop.Name).Save(file);
            });
        }
    }
}
