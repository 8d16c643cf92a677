/*
 * Dialog for editing the ordered list of thing samples that belong to one ThingStore. The
 * constructor creates the collection and commands, and OnInitialize resolves the configuration
 * service and loads the store's categories and samples, so anything that uses the service depends
 * on initialization having run. Users add, delete and reorder samples through commands bound to
 * the view, and the validation rules depend on whether the store is standard. On save every sample
 * gets a 1-based Sequence from its current position, and the whole list is passed to
 * SaveThingSamples. A nested dialog can redefine categories, after which the store is looked up
 * again from Global.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class DefineThingSamplesViewModel : DialogModel
    {
        /// <summary>
        /// Assigned in OnInitialize, not the constructor, so it is null until then; OnSaving and
        /// GetSamples use it.
        /// </summary>
        private IConfigurationService _configurationService;

        public DefineThingSamplesViewModel(ThingStore thingStore)
            : base(new DefineThingSamplesView())
        {
            ThingStore = thingStore;

            Samples = new ObservableCollection<ThingSample>();


            AddSampleCommand = new DelegateCommand(OnAddSample);
            DeleteSampleCommand = new DelegateCommand<ThingSample>(OnDeleteSample);
            UpCommand = new DelegateCommand<ThingSample>(OnUp);
            DownCommand = new DelegateCommand<ThingSample>(OnDown);
            // Can execute only while the current principal reports role "612"; the other commands
            // have no condition.
            DefineThingCategoriesCommand = new DelegateCommand(OnDefineThingCategories, () => PrincipalHelper.Principal.IsInRole("612"));
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            _configurationService = ServiceLocator.GetService<IConfigurationService>();

            // Holds the store's own category list; it is replaced after the categories dialog is
            // accepted.
            ThingsCategories = ThingStore.Categories;

            foreach (ThingSample sample in _configurationService.GetThingSamples(ThingStore.Id))
            {
                Samples.Add(sample);
            }
        }

        protected override bool OnValidate(int page)
        {
            // Standard stores need only a description per sample, while other stores also need
            // Trial and DefaultCategory. An empty Samples list passes either check, because Any
            // returns false.
            if (ThingStore.IsStandard)
            {
                Validate(() => Samples, x => x.Any(y => string.IsNullOrWhiteSpace(y.Description)), "Wprowadź przykładowy opis towaru");
            }
            else
            {
                Validate(() => Samples, x => x.Any(y => string.IsNullOrWhiteSpace(y.Description) || !y.Trial.HasValue || !y.DefaultCategory.HasValue), "Wprowadź opis pozycji towaru, jego próbę i kategorię");
            }

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Sequence is rewritten from list order, so the order set with Up/Down is what
            // persists; three samples get 1, 2 and 3.
            int idx = 1;

            foreach (ThingSample sample in Samples)
            {
                sample.Sequence = idx++;
            }

            // Sends the complete list for the store id; removed samples are simply absent from it.
            _configurationService.SaveThingSamples(ThingStore.Id, Samples.ToList());

            return base.OnSaving();
        }

        #region Properties

        public ThingStore ThingStore { get; private set; } 

        public IList<ThingCategory> ThingsCategories { get; set; }

        public ObservableCollection<ThingSample> Samples { get; set; }

        #endregion

        #region Commands

        public ICommand AddSampleCommand { get; set; }

        public ICommand DeleteSampleCommand { get; set; }

        public ICommand UpCommand { get; set; }

        public ICommand DownCommand { get; set; }

        public ICommand DefineThingCategoriesCommand { get; set; }

        private void OnDefineThingCategories()
        {
            DefineThingCategoriesViewModel viewModel = new DefineThingCategoriesViewModel(ThingStore);

            // The store cache is reloaded only when the nested dialog returns true from Show.
            if (viewModel.Show())
            {
                Global.ResetThingStores();

                // Looked up again by Id after the reset, so ThingStore and its categories reflect
                // the edited data.
                ThingStore = Global.ThingStores.FirstOrDefault(x => x.Id == ThingStore.Id);
                ThingsCategories = ThingStore.Categories;

                // Raised by hand because ThingsCategories is an auto-property with no notification
                // of its own.
                OnPropertyChanged(() => ThingsCategories);
            }
        }

        private void OnAddSample()
        {
            // The new sample is tagged with the store id and has no description, so validation
            // flags it until one is filled in.
            Samples.Add(new ThingSample { IdStore = ThingStore.Id });
        }

        private void OnDeleteSample(ThingSample item)
        {
            if (item != null)
            {
                Samples.Remove(item);
            }
        }

        private void OnUp(ThingSample item)
        {
            int idx = Samples.IndexOf(item);

            // Index 0 (already first) and -1 (not in the list) do nothing. Otherwise the item is
            // removed and reinserted one slot earlier, so an item at 2 moves to 1.
            if (idx > 0)
            {
                Samples.Remove(item);
                Samples.Insert(idx - 1, item);
            }
        }

        private void OnDown(ThingSample item)
        {
            int idx = Samples.IndexOf(item);

            // Mirrors OnUp: the last item and unknown items stay put. For [a,b,c] with b, removal
            // gives [a,c] and inserting at 2 gives [a,c,b].
            if (idx >= 0 && idx < Samples.Count - 1)
            {
                Samples.Remove(item);
                Samples.Insert(idx + 1, item);
            }
        }

        #endregion

        public IList<ThingSample> GetSamples()
        {
            // Passes null as the store id rather than ThingStore.Id, and needs OnInitialize to
            // have set the service.
            return _configurationService.GetThingSamples(null);
        }
    }
}
