/*
 * Lets the user pick an employer from a virtualized, server-filtered list. Rows come through a
 * data loader obtained from the customer service, and every change of the search text rebuilds the
 * filter. The save button is relabelled and is enabled only while a row is selected. The Default
 * command runs the save command directly.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.View.Customers;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Customers;

namespace Ellenia.Pawnshop.Gui.Model.Customers {
    public class EmployersSearchViewModel : DialogModel {
        private ICustomerService _customerService;
        private IDataViewLoader _dataViewLoader;

        private string _searchText;
        private EmployerView _selectedItem;

        public EmployersSearchViewModel()
            : base(new EmployersSearchView()) {
            _customerService = ServiceLocator.GetService<ICustomerService>();
            
            _dataViewLoader = _customerService.GetDataLoader(typeof(EmployerView));
            Items = new VirtualizingCollection<EmployerView>(_dataViewLoader);
            
            SaveText = "Wczytaj";
            SaveEnabled = false;

            // Sorting is delegated to the collection, using the property name and direction
            // carried by the command argument.
            Sort = new DelegateCommand<ListSortDescription>(e => Items.OrderBy(new Order(e.Property, e.Asc)));

            Default = new DelegateCommand(OnDefault);

            // Loads the initial rows; SearchText is still null here, so no filter is applied.
            ReloadData();
        }

        public string SearchText {
            get { return _searchText; }
            set {
                SetProperty(ref _searchText, value, () => SearchText);
                ReloadData();
            }
        }

        private void ReloadData() {
            var criteria = new List<ICriterion>();
            if (!string.IsNullOrWhiteSpace(SearchText)) {
                // Prefix match on the employer name: typing "Ab" filters with "Ab%". Blank or
                // whitespace-only text leaves the list unfiltered.
                criteria.Add(Expression.Like("EmployerName", SearchText + "%"));
            }
            Items.Where(criteria);
        }

        public IVirtualizingCollection<EmployerView> Items { get; set; }

        public virtual EmployerView SelectedItem {
            get { return _selectedItem; }
            set {
                SetProperty(ref _selectedItem, value, () => SelectedItem);
                OnSelectedItemChanged();
            } 
        }

        private void OnSelectedItemChanged() {
            // Keeps the save button in step with the selection; it is enabled only while a row is
            // selected.
            SaveEnabled = (SelectedItem != null);
        }

        public ICommand Sort { get; private set; }

        public ICommand Default { get; private set; }

        private void OnDefault() {
            SaveCommand.Execute(null);
        }
    }
}
