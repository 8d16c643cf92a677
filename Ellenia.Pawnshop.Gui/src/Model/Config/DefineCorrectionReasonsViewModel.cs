/*
 * Loads the correction reasons from the configuration service into an editable observable list
 * when the dialog initializes. The view adds blank entries or removes chosen ones through the
 * commands. Validation fails while any entry lacks a non-blank description, and saving passes the
 * whole list back to the service. The service is only resolved in OnInitialize, so OnSaving relies
 * on initialization having run first.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class DefineCorrectionReasonsViewModel : DialogModel
    {
        private IConfigurationService _configurationService;

        public DefineCorrectionReasonsViewModel()
                : base(new DefineCorrectionReasonsView())
        {
            Items = new ObservableCollection<CorrectionReason>();
            AddItemCommand = new DelegateCommand(OnAddItem);
            DeleteItemCommand = new DelegateCommand<CorrectionReason>(OnDeleteItem);
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            
            var items = _configurationService.GetCorrectionReasons();

            foreach (var item in items)
            {
                Items.Add(item);
            }
        }

        protected override bool OnValidate(int page)
        {
            // Fails when at least one reason has an empty or whitespace-only description, so a
            // newly added blank reason blocks the page until text is entered.
            Validate(() => Items, x => x.Any(y => string.IsNullOrWhiteSpace(y.Description)), "Wprowadź opis powodu korekty sprzedaży");

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Passes a new list built from every remaining item, including added ones and
            // excluding deleted ones.
            _configurationService.SaveCorrectionReasons(Items.ToList());
            return base.OnSaving();
        }
        public ObservableCollection<CorrectionReason> Items { get; set; }
        public ICommand AddItemCommand { get; set; }
        public ICommand DeleteItemCommand { get; set; }
        
        private void OnAddItem()
        {
            // Starts with no description, so it stays invalid until the user types one.
            var item = new CorrectionReason();
            Items.Add(item);
        }

        private void OnDeleteItem(CorrectionReason item)
        {
            // The command may fire with no selected item, and then nothing is removed.
            if (item != null)
            {
                Items.Remove(item);
            }
        }
    }
}
