/*
 * Shows loan contracts as a filtered list that belongs to a ContractListViewModel parent. Rows
 * come from the events service as LoanPrintView items, sorted by contract number and loaded lazily
 * through a VirtualizingCollection in blocks of 1000. Each filter property writes to Filter,
 * copies the same value to the parent's PurchaseList so both lists share it, and re-runs the
 * filter only while the parent shows page 0. Pressing Space marks or unmarks a contract row and
 * adds its amounts to, or takes them from, the second-to-last item.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using System.Windows.Input;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public class LoanListViewModel : FilteredListViewModel<LoanListFilterViewModel, LoanPrintView>
    {
        private readonly Pawnshop.Services.Model.IEventsService _contractService;
        private readonly ContractListViewModel _parent;

        /// <summary>
        /// Both fields are assigned before Initialize is called, because OnInitialize reads
        /// _parent.
        /// </summary>
        public LoanListViewModel(ContractListViewModel parent)
        {
            _parent = parent;
            _contractService = ServiceLocator.GetService<Pawnshop.Services.Model.IEventsService>();
            Initialize();
        }

        protected override void OnInitialize()
        {
            // The customer filter is copied from the parent once, at initialization, before the
            // base builds and loads the list.
            Filter.IdCustomer = _parent.IdCustomer;
            base.OnInitialize();
        }

        protected override IList<LoanPrintView> BuildItems()
        {
            // StatusBuilder is static, so each rebuild replaces the builder for every
            // LoanPrintView with one made from the current overdue-days setting.
            LoanPrintView.StatusBuilder = new LoanStatusBuilder(Global.Settings.OverdueDays);
            var loader = _contractService.GetContractPrintViewLoader(ContractType.Loan);
            loader.SetSort(Order.Asc("ContractNo"));
            return new VirtualizingCollection<LoanPrintView>(loader, 1000);
        }

        protected override void OnSelectedItemChanged()
        {
            base.OnSelectedItemChanged();
            // Saving is enabled only while a selected row has a non-zero Id.
            _parent.SaveEnabled = IsContractRow;
        }

        protected override void OnPreviewKey(Key key, ModifierKeys modifierKeys)
        {
            if (key == Key.Space && IsContractRow)
            {
                SelectedItem.InvertMark();

                // The mark has already been flipped, so Mark == 0 below means the row was just
                // unmarked. The item second from the end receives the sums, and only when there
                // are more than two items; with 3 items that is Items[1].
                var total = Items.Count > 2 ? Items[Items.Count - 2] : null;

                if (total != null)
                    if (SelectedItem.Mark == 0)
                    {
                        // Null amounts count as 0, so a row with TotalCosts null and TotalAmount
                        // 500 lowers only TotalAmount, by 500.
                        total.TotalCosts -= SelectedItem.TotalCosts.GetValueOrDefault();
                        total.TotalAmount -= SelectedItem.TotalAmount.GetValueOrDefault();
                    }
                    else
                    {
                        total.TotalCosts += SelectedItem.TotalCosts.GetValueOrDefault();
                        total.TotalAmount += SelectedItem.TotalAmount.GetValueOrDefault();
                    }
            }
            else
                base.OnPreviewKey(key, modifierKeys);
        }

        public void Refresh()
        {
            RefreshItems();
        }

        #region Properties

        public bool OnlyExpired
        {
            get { return Filter.OnlyExpired; }
            set
            {
                if (value != OnlyExpired)
                {
                    Filter.OnlyExpired = value;
                    OnPropertyChanged(() => OnlyExpired);
                    // The purchase list gets the same value, and this list re-filters only when
                    // its page, index 0, is the selected one.
                    _parent.PurchaseList.OnlyExpired = value;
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
                    _parent.PurchaseList.SkipClosed = value;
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
                    _parent.PurchaseList.WithThings = value;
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
                    _parent.PurchaseList.ContractSearch = value;
                    if (IsActivetPage)
                        new Action(OnApplyFilter).StartWithDelay(200);
                }
            }
        }

        /// <summary>
        /// An item with Id 0 is not treated as a contract row, so Space marking and enabling save
        /// are refused for it.
        /// </summary>
        public bool IsContractRow { get { return IsSelectedItem() && SelectedItem.Id != 0; } }
        public bool IsActivetPage { get { return _parent.SelectedPage == 0; } }

        #endregion Properties
    }
}
