/*
 * Customer list whose rows come on demand from the customer service's data loader, restricted by
 * the current filter's criteria.
 */
namespace Ellenia.Pawnshop.Gui.Model
{
	using System.Collections.Generic;

	using Ellenia.Core.Gui.Model.Base;
	using Ellenia.Pawnshop.Gui.Collections;
	using Ellenia.Pawnshop.Services.Model;
	using Ellenia.Pawnshop.Utils;

	public class CustomerSummaryViewModel : FilteredListViewModel<CustomerDetailsFilterModel, object>
	{
		private ICustomerService _customerService;

		public CustomerSummaryViewModel()
		{
			_customerService = ServiceLocator.GetService<ICustomerService>();
		}

		protected override IList<object> BuildItems()
		{
			// The filter is set on the loader before the collection wraps it, so the collection
			// reads from an already filtered loader.
			IDataViewLoader customerLoader = _customerService.GetDataLoader(typeof(object));
			customerLoader.SetFilter(Filter.BuildCriterions());
			return new VirtualizingCollection<object>(customerLoader);
		}
	}
}
