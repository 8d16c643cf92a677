/*
 * Lets the user edit one thing store's list of thing parameters. OnInitialize loads the parameters
 * into an observable collection, and the add, delete, up and down commands change that collection
 * in place. OnSaving renumbers the parameters by their order and saves them under the store's id,
 * so it relies on OnInitialize having set the service field.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;
using Font = System.Drawing.Font;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class DefineThingParametersViewModel : DialogModel
    {
        private IConfigurationService _configurationService;

        public DefineThingParametersViewModel(ThingStore thingStore) : base(new DefineThingParametersView())
        {
            ThingStore = thingStore;
            AddItemCommand = new DelegateCommand(OnAddItem);
            DeleteItemCommand = new DelegateCommand<ThingParameter>(OnDeleteItem);
            UpCommand = new DelegateCommand<ThingParameter>(OnUp);
            DownCommand = new DelegateCommand<ThingParameter>(OnDown);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The service is resolved here, not in the constructor, and kept for OnSaving.
            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            var items = _configurationService.GetThingParameters();

            Items = new ObservableCollection<ThingParameter>(items);
        }

        protected override bool OnValidate(int page)
        {
            // The predicate is true when any parameter's description is null, empty or whitespace.
            Validate(() => Items, x => x.Any(y => string.IsNullOrWhiteSpace(y.Description)), "Wprowadź opis parametru towaru");
            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Sequence follows the current order, starting at 1, so Up and Down moves are what
            // gets stored; for example, three items get 1, 2 and 3.
            var sequence = 1;
            foreach (var param in Items)
            {
                param.Sequence = sequence++;
            }
            _configurationService.SaveThingParameters(ThingStore.Id, Items.ToList());
            return base.OnSaving();
        }

        public ThingStore ThingStore { get; private set; }

        public ObservableCollection<ThingParameter> Items { get; set; }
        public ICommand AddItemCommand { get; set; }
        public ICommand DeleteItemCommand { get; set; }
        public ICommand UpCommand { get; set; }
        public ICommand DownCommand { get; set; }
        private void OnAddItem()
        {
            // New parameters carry the edited store's id, and their description starts empty.
            Items.Add(new ThingParameter { IdStore = ThingStore.Id });
        }
        private void OnDeleteItem(ThingParameter item)
        {
            if (item != null)
            {
                Items.Remove(item);
            }
        }
        private void OnUp(ThingParameter item)
        {
            var index = Items.IndexOf(item);
            // An item at index 0 or not in the list (-1) stays put; otherwise it moves one place
            // up, for example from index 2 to index 1.
            if (index > 0)
            {
                Items.Remove(item);
                Items.Insert(index - 1, item);
            }
        }
        private void OnDown(ThingParameter item)
        {
            var index = Items.IndexOf(item);
            // The item moves only if it is in the list and not already last.
            if (index >= 0 && index < Items.Count-1)
            {
                Items.Remove(item);
                Items.Insert(index + 1, item);
            }
        }
    }
}
