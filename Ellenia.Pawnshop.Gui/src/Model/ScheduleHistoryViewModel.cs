/*
 * Pawnshop version of the history of executed tasks. Showing details opens the contract of the
 * selected item. Printing first asks for confirmation, then builds a table report of the current
 * items, headed by the filter's description.
 */
using Ellenia.Core.Gui.Model;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Helpers;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class ScheduleHistoryViewModel : Core.Gui.Model.ScheduleHistoryViewModel
    {
        public override void OnShowDetails()
        {
            // Needs a selected item with a contract id, because Value throws when IdContract is
            // null.
            new ContractViewer().ShowContract(SelectedItem.IdContract.Value);
        }

        public override void OnPrintSchedule()
        {
            Core.Gui.Reports.ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę wykonanych zadań?",
                viewer =>
                {
                    viewer.AddTableCodes(new Core.Service.Model.Reports.ScheduleCodes().GetTableCodes(Items), Filter.CriterionDescription)
                        .Generate("Terminarz - historia zadań wykonanych");
                });
        }
    }
}
