/*
 * Shows sale-surplus refunds in a filtered, virtualized list, and offers commands to open the
 * linked contract, print a report and export it. OnInitialize obtains the events service.
 * BuildItems then uses that service to create a data loader sorted by date and id, and wraps the
 * loader in a VirtualizingCollection whose summary is requested from the same service. Print and
 * export both use the report title "Kasa - zwroty nadwyżek ze sprzedaży".
 */
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model.Events;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using System.Collections.Generic;
using System.Windows.Input;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class RefundsViewModel : FilteredListViewModel<RefundsFilterModel, RefundView>
    {
        #region Members

        private IEventsService _contractService;
        /// <summary>
        /// The loader is replaced each time BuildItems runs, and the summary lambda reads the
        /// filter from whichever loader is current.
        /// </summary>
        private IDataViewLoader _eventsLoader;

        #endregion

        #region FilteredViewModel

        /// <summary>
        /// Print and export are enabled only while the list contains items, and Enter opens the
        /// selected row's contract.
        /// </summary>
        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            return mcBuilder
                .AddNewCommand(new DelegateCommand(OnShowContractDetails, CanShowContractDetails), Resources.CMD_CONTRACTS_SHOW, Resources.CMD_CONTRACTS_SHOW_TOOLTIP, imageFileName: "show.png", key: Key.Enter)

                .AddNewCommand(new DelegateCommand(OnPrint, ContainsItems), Resources.CMD_PAYMENTS_PRINT, Resources.CMD_PAYMENTS_PRINT_TOOLTIP, grouName: "327", imageFileName: "print.png", key: Key.F5)
                .AddNewCommand(new DelegateCommand(OnExport, ContainsItems), Resources.CMD_PAYMENTS_EXPORT, Resources.CMD_PAYMENTS_EXPORT_TOOLTIP, grouName: "328", imageFileName: "export.png", key: Key.F8)
                .ToList();
        }

        protected override IList<RefundView> BuildItems()
        {
            _eventsLoader = _contractService.GetDataLoader(typeof(RefundView));
            // Id follows Date so that rows sharing a date keep a fixed order between page loads.
            _eventsLoader.SetSort(new List<Order>
            {
                Order.Asc("Date"),
                Order.Asc("Id")
            });
            return new VirtualizingCollection<RefundView>(_eventsLoader, new VirtualizingCollection<RefundView>.Summary(() =>
            {
                // The filter is read when the summary is requested rather than when the collection
                // is built, so the totals follow the filter applied at that moment.
                var criteria = _eventsLoader.GetFilter();
                return _contractService.GetRefundSummary(criteria);
            }), 100);
        }

        protected override void OnInitialize()
        {
            // BuildItems dereferences this service, so it is assigned before the base
            // initialization runs.
            _contractService = ServiceLocator.GetService<IEventsService>();
            base.OnInitialize();
        }

        #endregion

        #region Commands

        public bool CanShowContractDetails()
        {
            // A refund can lack a contract, and OnShowContractDetails reads IdContract.Value
            // without checking it, which relies on this guard.
            return SelectedItem != null && SelectedItem.IdContract.HasValue;
        }

        public void OnShowContractDetails()
        {
            new ContractViewer().ShowContract(SelectedItem.IdContract.Value);
        }

        public void OnPrint()
        {
            ReportViewer.DoPrintout(
                "Czy na pewno chcesz wydrukować raport zwrotów nadwyżek?",
                viewer => viewer
                    .AddTableCodes(new RefundViewCodes().GetTableCodes(Items), Filter.CriterionDescription)
                    .Generate("Kasa - zwroty nadwyżek ze sprzedaży")
            );
        }

        public void OnExport()
        {
            DoExport("Kasa - zwroty nadwyżek ze sprzedaży");
        }

        #endregion
    }
}
