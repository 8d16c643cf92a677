/*
 * Gives a module view model without a list the same filter and apply/reset commands. Applying
 * builds criteria from Filter and passes them to the RefreshItems hook, which subclasses override
 * to load their data.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Gui.Helpers;

namespace Ellenia.Core.Gui.Model.Base
{
    public class FilteredViewModel<TFilter> : ModuleViewModel where TFilter : FilterModel, new()
    {
        public FilteredViewModel()
        {
            ApplyFilter = new DelegateCommand(OnApplyFilter);
            ResetFilter = new DelegateCommand(OnResetFilter);
            ResetAndApplyFilter = new DelegateCommand(OnResetAndApplyFilter);

            Filter = new TFilter();
        }

        public TFilter Filter { get; set; }

        #region Filter, Reset, ResetAndFilter
        public DelegateCommand ApplyFilter { get; set; }
        public void OnApplyFilter()
        {
            IList<ICriterion> filters = Filter.BuildCriterions();
            // The base RefreshItems does nothing, so without an override applying the filter only
            // refreshes command states.
            RefreshItems(filters);
            RefreshCommandsState();
        }

        public DelegateCommand ResetFilter { get; set; }
        public void OnResetFilter()
        {
            Filter.ClearCriterions();
        }

        public DelegateCommand ResetAndApplyFilter { get; set; }
        public void OnResetAndApplyFilter()
        {
            Filter.ClearCriterions();
            OnApplyFilter();
        }

        public void RefreshData() 
        {
            // Goes through the command object, the same path the Apply button takes, with a null
            // parameter.
            ApplyFilter.Execute(null);            
        }
        #endregion

        protected virtual void RefreshItems(IList<ICriterion> filters)
        {
        }
    }
}
