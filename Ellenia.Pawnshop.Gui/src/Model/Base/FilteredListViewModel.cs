/*
 * Adds a filter object and three filter commands to the list view model. Applying the filter
 * builds criteria from the filter and runs them as a query on a virtualizing item collection.
 * Resetting only clears the filter; the combined command clears it and then queries again.
 * FilterModel is the base filter, which sets no restrictions.
 */
#region

using System.Collections.Generic;
using Ellenia.Pawnshop.Gui.Collections;
using Ellenia.Pawnshop.Services.Model.Criteria;

#endregion

namespace Ellenia.Pawnshop.Gui.Model.Base
{
	public class FilteredListViewModel<TFilter, TListItem> : ListViewModel<TListItem> where TFilter : FilterModel, new()
	{
		public FilteredListViewModel()
		{
			ApplyFilter = new DelegateCommand(OnApplyFilter);
			ResetFilter = new DelegateCommand(OnResetFilter);
			ResetAndApplyFilter = new DelegateCommand(OnResetAndApplyFilter);
			// The new() constraint lets the base always start with a non-null filter; a subclass
			// may still replace it through the setter.
			Filter = new TFilter();
		}

		public TFilter Filter { get; set; }

		#region ApplyFilter

		public DelegateCommand ApplyFilter { get; set; }

		public void OnApplyFilter()
		{
			RefreshItems();
		}

		#endregion

		#region ResetFilter

		public DelegateCommand ResetFilter { get; set; }

		public void OnResetFilter()
		{
			// Only the filter's criteria are cleared; the list keeps its previous results until
			// ApplyFilter or ResetAndApplyFilter runs a query.
			Filter.ClearCriterions();
		}

		#endregion

		#region ResetAndApplyFilter

		public DelegateCommand ResetAndApplyFilter { get; set; }

		public void OnResetAndApplyFilter()
		{
			Filter.ClearCriterions();
			OnApplyFilter();
		}

		#endregion

		/// <summary>
		/// Replaces the base refresh, which queries with no criteria. When Items is not a
		/// virtualizing collection, no query runs and only CountDesc is raised. Command state is
		/// refreshed only after a query.
		/// </summary>
		protected override void RefreshItems()
		{
			if (Items is IVirtualizingCollection<TListItem>)
			{
				IVirtualizingCollection<TListItem> collection = Items as IVirtualizingCollection<TListItem>;
				collection.Where(Filter.BuildCriterions());
				RefreshCommandsState();
			}
			OnPropertyChanged(() => CountDesc);
		}
	}

	public class FilterModel : ViewModel
	{
		/// <summary>
		/// An empty list means no restrictions; overrides return their own criteria and can rebuild
		/// CriterionDescription, since this runs on every refresh.
		/// </summary>
		public virtual IList<ICriterion> BuildCriterions()
		{
			CriterionDescription = string.Empty;
			return new List<ICriterion>();
		}

		public virtual void ClearCriterions()
		{
			CriterionDescription = string.Empty;
		}

		public string CriterionDescription { get; set; }
	}
}
