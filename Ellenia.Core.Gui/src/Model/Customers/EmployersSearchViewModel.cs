/*
 * Runs an employer picker over a lazily loaded EmployerView list built from a loader that the
 * customer service supplies. Each change of SearchText rebuilds the filter criteria and reapplies
 * them to the collection. The sort command forwards column and direction to the collection. Save
 * stays disabled until a row is selected, and the Default command routes through the same
 * SaveCommand.
 */
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Customers;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Services.Model.Customers;
using System.Collections.Generic;
using System.Windows.Input;

namespace Ellenia.Core.Gui.Model.Customers
{
    public class EmployersSearchViewModel : DialogModel
    {
        private readonly ICoreCustomerService _customerService;
        private readonly IDataViewLoader _dataViewLoader;

        public EmployersSearchViewModel() : base(new EmployersSearchView())
        {
            _customerService = ServiceLocator.GetService<ICoreCustomerService>();
            _dataViewLoader = _customerService.GetDataLoader(typeof(EmployerView));
            Items = new VirtualizingCollection<EmployerView>(_dataViewLoader, 100);

            // The save button is relabelled, and it is enabled only by OnSelectedItemChanged once
            // a row is selected.
            SaveText = "Wczytaj";
            SaveEnabled = false;

            // Turns the view's sort description (property and ascending flag) into an Order on the
            // collection.
            Sort = new DelegateCommand<Ellenia.Core.Gui.View.Base.ListSortDescription>(e => Items.OrderBy(new Order(e.Property, e.Asc)));
            Default = new DelegateCommand(OnDefault);

            // Runs with SearchText still null, so the first load has no criteria.
            ReloadData();
        }

        private string _searchText;
        public string SearchText
        {
            get { return _searchText; }
            set
            {
                SetProperty(ref _searchText, value, () => SearchText);
                // Every keystroke that changes the text refilters the list immediately.
                ReloadData();
            }
        }

        /// <summary>
        /// Blank or whitespace text yields an empty criteria list, which clears the filter.
        /// Otherwise "Ab" becomes a Like on EmployerName with the pattern "Ab%".
        /// </summary>
        private void ReloadData()
        {
            var ands = new List<ICriterion>();
            if (!string.IsNullOrWhiteSpace(SearchText))
                ands.Add(Expression.Like("EmployerName", SearchText + "%"));
            Items.Where(ands);
        }

        public IVirtualizingCollection<EmployerView> Items { get; set; }

        private EmployerView _selectedItem;
        public virtual EmployerView SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                SetProperty(ref _selectedItem, value, () => SelectedItem);
                OnSelectedItemChanged();
            }
        }

        private void OnSelectedItemChanged()
        {
            SaveEnabled = SelectedItem != null;
        }

        public ICommand Sort { get; private set; }
        public ICommand Default { get; private set; }
        
        /// <summary>
        /// Reuses SaveCommand rather than duplicating its logic.
        /// </summary>
        private void OnDefault()
        {
            SaveCommand.Execute(null);
        }
    }
}
