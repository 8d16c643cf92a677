/*
 * Adds a filter object and apply/reset commands to a list view model, so refreshing the list
 * queries the virtualizing collection with the filter's criteria rather than with none.
 */
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Gui.Helpers;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;

namespace Ellenia.Core.Gui.Model.Base
{
    public class FilteredListViewModel<TFilter, TListItem> : ListViewModel<TListItem> where TFilter : FilterModel, new()
    {
        public FilteredListViewModel()
        {
            ApplyFilter = new DelegateCommand(OnApplyFilter);
            ResetFilter = new DelegateCommand(OnResetFilter);
            ResetAndApplyFilter = new DelegateCommand(OnResetAndApplyFilter);

            // The new() constraint on TFilter lets the filter be created here, so Filter starts
            // non-null.
            Filter = new TFilter();
        }

        public TFilter Filter { get; set; }
        #region Filter, Reset, ResetAndFilter

        public DelegateCommand ApplyFilter { get; set; }
        public void OnApplyFilter()
        {
            RefreshItems();
        }

        public DelegateCommand ResetFilter { get; set; }
        public void OnResetFilter()
        {
            // Only clears the filter's fields; the rows stay as they are until ApplyFilter or
            // ResetAndApplyFilter runs.
            Filter.ClearCriterions();
        }

        public DelegateCommand ResetAndApplyFilter { get; set; }
        public void OnResetAndApplyFilter()
        {
            Filter.ClearCriterions();
            OnApplyFilter();
        }

        #endregion

        protected override void RefreshItems()
        {
            using (new OverrideCursor(Cursors.Wait))
            {
                // The selection is cleared before requerying because the selected row may be
                // absent from the new result; command states refresh only for a virtualizing
                // collection, but the count text is renotified either way.
                SelectedItem = default(TListItem);
                IVirtualizingCollection<TListItem> items = Items as IVirtualizingCollection<TListItem>;
                if (items != null)
                {
                    items.Where(Filter.BuildCriterions());
                    RefreshCommandsState();
                }

                OnPropertyChanged(() => CountDesc); 
            }
        }
    }
}
