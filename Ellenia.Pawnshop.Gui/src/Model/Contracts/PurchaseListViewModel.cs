/*
 * The purchase tab of a contract picking list, showing the contracts of the parent's customer. The
 * filter is given the customer and the closed statuses before the first load. The items come
 * through a VirtualizingCollection over the events service's purchase print-view loader, sorted by
 * contract number. Selecting a contract row enables the parent's save, and Space toggles the row's
 * mark. The switch and search properties write straight into the shared filter and reload only
 * while the purchase page is the one selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    /// <summary>
    /// The purchase page of the dialog choosing another contract of the same customer; the
    /// counterpart of LoanListViewModel, whose filter it shares.
    /// </summary>
    public class PurchaseListViewModel : FilteredListViewModel<LoanListFilterViewModel, PurchasePrintView>
    {
        private readonly IEventsService _contractService;
        private readonly ContractListViewModel _parent;

        public PurchaseListViewModel(ContractListViewModel parent)
        {
            _parent = parent;
            _contractService = ServiceLocator.GetService<IEventsService>();
            Initialize();
        }

        protected override void OnInitialize()
        {
            // These are set before base.OnInitialize, so the very first load is already restricted
            // to this customer.
            Filter.IdCustomer = _parent.IdCustomer;
            // A purchase is closed when redeemed, taken over or cancelled.
            Filter.ClosedStatuses = new[] { PurchaseStatus.Redeemed, PurchaseStatus.Sold, PurchaseStatus.Claimed };
            base.OnInitialize();
        }

        protected override IList<PurchasePrintView> BuildItems()
        {
            // The status builder is static on PurchasePrintView and is set again on each build
            // with the current overdue days, so every row shows its status with that setting.
            PurchasePrintView.StatusBuilder = new PurchaseStatusBuilder(Global.Settings.OverdueDays);
            var loader = _contractService.GetContractPrintViewLoader(ContractType.Purchase);
            loader.SetSort(Order.Asc("ContractNo"));
            // The 1000 is passed as given to VirtualizingCollection.
            return new VirtualizingCollection<PurchasePrintView>(loader, 1000);
        }

        protected override void OnSelectedItemChanged()
        {
            base.OnSelectedItemChanged();
            // Save is enabled only when a real contract row is selected.
            _parent.SaveEnabled = IsContractRow;
        }

        protected override void OnPreviewKey(Key key, ModifierKeys modifierKeys)
        {
            // Space marks or unmarks the selected contract row. Any other key, or Space with no
            // contract row selected, goes to the base handling.
            if (key == Key.Space && IsContractRow)
                SelectedItem.InvertMark();
            else
                base.OnPreviewKey(key, modifierKeys);
        }

        public void Refresh()
        {
            RefreshItems();
        }

        #region Properties

        // The loan page passes its switches on here; the list reloads only while its page is
        // the selected one.
        public bool OnlyExpired
        {
            get { return Filter.OnlyExpired; }
            set
            {
                // Each setter reloads only when the value actually changes, which avoids repeated
                // notifications and reloads.
                if (value != OnlyExpired)
                {
                    Filter.OnlyExpired = value;
                    OnPropertyChanged(() => OnlyExpired);
                    if (IsActivetPage)
                        OnApplyFilter();
                }
            }
        }

        public bool SkipClosed
        {
            get { return Filter.SkipClosed; }
            set
            {
                if (value != SkipClosed)
                {
                    Filter.SkipClosed = value;
                    OnPropertyChanged(() => SkipClosed);
                    if (IsActivetPage)
                        OnApplyFilter();
                }
            }
        }

        public bool WithThings
        {
            get { return Filter.WithThings; }
            set
            {
                if (value != WithThings)
                {
                    Filter.WithThings = value;
                    OnPropertyChanged(() => WithThings);
                    if (IsActivetPage)
                        OnApplyFilter();
                }
            }
        }

        public string ContractSearch
        {
            get { return Filter.ContractSearch; }
            set
            {
                if (value != ContractSearch)
                {
                    Filter.ContractSearch = value;
                    OnPropertyChanged(() => ContractSearch);
                    // Typing in the search box does not reload on each keystroke; instead
                    // OnApplyFilter is started through StartWithDelay with 200.
                    if (IsActivetPage)
                        new Action(OnApplyFilter).StartWithDelay(200);
                }
            }
        }

        /// <summary>
        /// A selected row with Id 0 does not count as a contract.
        /// </summary>
        public bool IsContractRow { get { return IsSelectedItem() && SelectedItem.Id != 0; } }
        public bool IsActivetPage { get { return _parent.SelectedPage == ContractListViewModel.PURCHASE_PAGE; } }

        #endregion Properties
    }
}
