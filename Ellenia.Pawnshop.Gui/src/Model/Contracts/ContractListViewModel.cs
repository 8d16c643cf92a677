/*
 * Dialog model that lets the user pick a contract from two tabbed lists, loans and purchases,
 * built for one customer and contract id. The constructor creates both list view-models and hands
 * them this dialog. Show selects the starting page, which refreshes that list and sets whether
 * Save is enabled, and then displays the dialog. OnSaving refuses to close while the active list's
 * selection is not a contract row, so callers read SelectedPage and that list's SelectedItem only
 * after Show returns true.
 */
using System;

using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public class ContractListViewModel : DialogModel
    {
        /// <summary>
        /// Page indices; any SelectedPage other than LOAN_PAGE is treated as the purchase page.
        /// </summary>
        public const Int32 LOAN_PAGE = 0;
        public const Int32 PURCHASE_PAGE = 1;

        private Int32 _selectedPage;

        private PurchaseListViewModel _purchaseList;
        private LoanListViewModel _loanList;

        public Int32 IdContract { get; set; }
        public Int32 IdCustomer { get; set; }

        public Boolean Show(Int32 page)
        {
            SelectedPage = page;
            return base.Show();
        }

        /// <summary>
        /// An active list without a contract row selected blocks closing with Save.
        /// </summary>
        protected override Boolean OnSaving()
        {
            if (LoanList.IsActivetPage)
            {
                if (!LoanList.IsContractRow)
                {
                    return false;
                }
            }

            if (PurchaseList.IsActivetPage)
            {
                if (!PurchaseList.IsContractRow)
                {
                    return false;
                }
            }

            return base.OnSaving();
        }

        public ContractListViewModel(Int32 idCustomer, Int32 idContract)
            : base(new ContractListView())
        {
            SaveText = "Pokaż";
            // Save stays disabled until a page switch finds a selected item.
            SaveEnabled = false;

            IdCustomer = idCustomer;
            IdContract = idContract;

            // The ids are set before the lists are built, because both lists receive this dialog.
            PurchaseList = new PurchaseListViewModel(this);
            LoanList = new LoanListViewModel(this);
        }

        public Int32 SelectedPage
        {
            get
            {
                return _selectedPage;
            }
            set
            {
                SetProperty(ref _selectedPage, value, () => SelectedPage);
                // Switching pages updates Save from the new page's selection and refreshes that
                // list.
                switch (SelectedPage)
                {
                    case LOAN_PAGE:
                        SaveEnabled = LoanList.SelectedItem != null;
                        LoanList.Refresh();
                        break;
                    default:
                        SaveEnabled = PurchaseList.SelectedItem != null;
                        PurchaseList.Refresh();
                        break;
                }
            }
        }

        public PurchaseListViewModel PurchaseList
        {
            get
            {
                return _purchaseList;
            }
            set
            {
                SetProperty(ref _purchaseList, value, () => PurchaseList);
            }
        }

        public LoanListViewModel LoanList
        {
            get
            {
                return _loanList;
            }
            set
            {
                SetProperty(ref _loanList, value, () => LoanList);
            }
        }
    }
}
