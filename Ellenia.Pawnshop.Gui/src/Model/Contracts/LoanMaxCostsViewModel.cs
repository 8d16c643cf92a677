/*
 * Dialog model that shows a MaxNonInterestCosts item in LoanMaxCostsView, with a command that
 * passes its string parameter to Process.Start. Show picks a display Mode from the contract date
 * before raising the dialog.
 */
namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    using System;
    using System.Diagnostics;
    using System.Windows.Input;
    using Ellenia.Core.Gui.Model.Base;
    using Ellenia.Pawnshop.Services.Model.Contracts;
    using Ellenia.Pawnshop.Gui.View.Contracts;
    using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

    public class LoanMaxCostsViewModel : DialogModel
    {
        public LoanMaxCostsViewModel()
            : base(new LoanMaxCostsView())
        {
            ShowArticleCommand = new DelegateCommand<string>(OnShowArticle);
        }

        public void Show(MaxNonInterestCosts item)
        {
            // Mode is 1 when ContractDate lies in the half-open range from StartCoronaDate
            // inclusive to EndCoronaDate exclusive, and 0 otherwise, so a date equal to
            // EndCoronaDate gives 0.
            Mode = item.ContractDate >= MaxNonInterestCosts.StartCoronaDate && item.ContractDate < MaxNonInterestCosts.EndCoronaDate ? 1 : 0;
            MaxNonInterestCosts = item;
            Show();
        }

        public ICommand ShowArticleCommand { get; set; }

        public int Mode { get; set; }

        public MaxNonInterestCosts MaxNonInterestCosts { get; set; }

        public void OnShowArticle(string parameter)
        {
            try
            {
                Process.Start(parameter);
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Wystąpił błąd podczas otwierania strony internetowej", ex);
            }
        }
    }
}
