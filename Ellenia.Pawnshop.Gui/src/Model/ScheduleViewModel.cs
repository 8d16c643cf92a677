/*
 * Pawnshop version of the planned-task schedule. Showing details opens the linked contract when
 * the selected item has one. Otherwise the item's action id chooses which module to open, and the
 * item's Filter is passed to that module's filter method. Any failure on this path is shown as a
 * message about missing permissions. Printing asks for confirmation, then renders the current
 * items as a table titled for planned tasks, together with the filter description.
 */
using System;
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Model.Customers;

namespace Ellenia.Pawnshop.Gui.Model
{
    /// <summary>
    /// Model widoku dla panelu terminarza.
    /// </summary>
    public class ScheduleViewModel : Core.Gui.Model.ScheduleViewModel
    {
        public override void OnShowDetails()
        {
            try
            {
                // The contract id takes priority, so an item that has both a contract id and an
                // action id opens only the contract.
                if (SelectedItem.IdContract.HasValue)
                {
                    new Helpers.ContractViewer().ShowContract(SelectedItem.IdContract.Value);
                }
                else if (SelectedItem.ActionId.HasValue)
                {
                    // Two action ids lead to the loans module with different filter methods, and
                    // any action id not listed falls to the default branch and opens nothing.
                    switch (SelectedItem.ActionId.Value)
                    {
                        case 105:
                            MainWindowModel.Current.Modules.ShowModule<Customers.CustomersViewModel>(x => x.FilterByPesel(SelectedItem.Filter));
                            break;

                        case 101:
                            MainWindowModel.Current.Modules.ShowModule<LoansViewModel>(x => x.FilterByDueDate(SelectedItem.Filter));
                            break;

                        case 102:
                            MainWindowModel.Current.Modules.ShowModule<PurchasesViewModel>(x => x.FilterByRedemptionDate(SelectedItem.Filter));
                            break;

                        case 106:
                            MainWindowModel.Current.Modules.ShowModule<LoansViewModel>(x => x.FilterByRefundDate(SelectedItem.Filter));
                            break;

                        case 103:
                            MainWindowModel.Current.Modules.ShowModule<AccountingViewModel>(x => x.FilterPccByDate(SelectedItem.Filter));
                            break;

                        case 107:
                            // Unlike the other cases, this one passes no value from the item's
                            // Filter to the module.
                            MainWindowModel.Current.Modules.ShowModule<StoreViewModel>(x => x.FilterByStatus());
                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception raised inside the try block ends up here, whatever its cause,
                // including a null selected item. Each one gets the same permission message, with
                // the exception attached.
                MessageBox.ShowError("Nie można wyświetlić modułu. Sprawdź czy masz do niego uprawnienia!", ex);
            }
        }

        public override void OnPrintSchedule()
        {
            Core.Gui.Reports.ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę planowanych zadań?",
                viewer =>
                {
                    // Items and Filter come from the base schedule view, and ScheduleCodes turns
                    // the items into table codes for the report.
                    viewer.AddTableCodes(new Core.Service.Model.Reports.ScheduleCodes().GetTableCodes(Items), Filter.CriterionDescription)
                        .Generate("Terminarz - zadania zaplanowane");
                });
        }
    }
}
