using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model.Config;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class SettingsViewModel : ListViewModel<Setting>
    {
        private IConfigurationService _configService;

        public SettingsViewModel()
        {
            _configService = ServiceLocator.GetService<IConfigurationService>();
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // The dictionaries the other screens read through Global (things per store, auctions,
            // correction reasons, payment forms, the gold and silver categories); each is saved by
            // its dialog through IConfigurationService and Global drops its cached copy.
            var dictionaries = new List<ModuleCommand>();
            foreach (var store in Global.ThingStores)
            {
                var thingStore = store;
                dictionaries.Add(new ModuleCommand(new DelegateCommand(() => OnDictionary(new Config.DefineThingSamplesViewModel(thingStore).Show())), "Wzorce towarów - " + thingStore.Description, "540", "edit.png"));
                dictionaries.Add(new ModuleCommand(new DelegateCommand(() => OnDictionary(new Config.DefineThingMarksViewModel(thingStore).Show())), "Znaczniki towarów - " + thingStore.Description, "540", "edit.png"));
                dictionaries.Add(new ModuleCommand(new DelegateCommand(() => OnDictionary(new Config.DefineThingParametersViewModel(thingStore).Show())), "Parametry towarów - " + thingStore.Description, "540", "edit.png"));
            }
            dictionaries.Add(new ModuleCommand(new DelegateCommand(() => OnDictionary(new Config.DefineAuctionsViewModel().Show())), "Aukcje", "540", "edit.png"));
            dictionaries.Add(new ModuleCommand(new DelegateCommand(() => OnDictionary(new Config.DefineCorrectionReasonsViewModel().Show())), "Powody korekt", "540", "edit.png"));
            dictionaries.Add(new ModuleCommand(new DelegateCommand(() => OnDictionary(new Config.DefinePaymentFormsViewModel().Show())), "Formy płatności", "540", "edit.png"));
            dictionaries.Add(new ModuleCommand(new DelegateCommand(() => OnDictionary(new Events.SetCategoriesViewModel().Show())), Resources.CMD_EVENTS_SET_CATEGORIES, "540", "edit.png"));

            return mcBuilder.AddNewCommand(new DelegateCommand(OnEditSetting, OnCanEditSetting), Resources.CMD_SETTINGS_EDIT, Resources.CMD_SETTINGS_EDIT_TOOLTIP, "540", "edit.png", Key.Return)
                .AddNewGroup("Słowniki", "Słowniki programu: towary, aukcje, powody korekt, formy płatności", "540", "edit.png", dictionaries)
                .ToList();
        }

        /// <summary>A saved dictionary is read again by every screen.</summary>
        private void OnDictionary(bool saved)
        {
            if (saved)
                Global.Reset();
        }

        protected override IList<Setting> BuildItems()
        {
            return new List<Setting>();
        }

        protected override void RefreshItems()
        {
            Items = _configService.GetSettingList(Global.PawnshopId);
        }

        public bool OnCanEditSetting()
        {
            return SelectedItem != null && SelectedItem.CanEdit;
        }

        /// <summary>
        /// Type 4 settings open a dedicated editor chosen by Id; any Id without a case returns
        /// without refreshing or resetting anything.
        /// </summary>
        public void OnEditSetting()
        {
            bool result = false;
            var id = SelectedItem.Id;

            if (SelectedItem.Type == 4)
            {
                switch (id)
                {
                    case 17:
                        result = new CustomizedDescriptionsViewModel().Show();
                        break;
                    case 13:
                        result = new OverdueLevelsViewModel().Show();
                        break;
                    case 212:
                        // Id 212 only opens a file picker; the chosen file is not written back to
                        // the setting, and the result is just whether the user confirmed.
                        result = ShowPath(SelectedItem.Value);
                        break;
                    default:
                        return;
                }
            }
            else
            {
                result = new SettingUpdateViewModel().Show(SelectedItem);
            }

            // Only a confirmed edit reloads the list and resets Global, so the follow-up steps see
            // the new values.
            if (result)
            {
                RefreshItems();
                Global.Reset();
                // Ids 401–403 require the barcode reader to be rebuilt, because it was attached
                // using the old settings.
                switch (id)
                {
                    case 401:
                    case 402:
                    case 403:
                        ReconnectBarcodeReader();
                        break;
                }
            }
        }

        /// <summary>
        /// Releases the reader first, so at most one contract reader is attached; it is re-attached
        /// only when barcodes for contracts are still enabled. The store's screens listen to the
        /// new reader too. The devices dialog, where the port may change or the reader be
        /// reconnected, ends here as well.
        /// </summary>
        public static void ReconnectBarcodeReader()
        {
            BarcodeReader.Release();

            if (Global.Settings.BarCodeForContracts)
            {
                new ContractViewer().AttachContractBarcodeReader();
            }

            // A store screen not shown yet attaches the reader itself when it is first initialized,
            // so only those already initialized are handed the new one (else it would listen twice).
            var models = MainWindowModel.Current.Modules.Modules.Where(x => x.Options != null).SelectMany(x => x.Options).Select(x => x.Model).ToList();
            foreach (var store in models.OfType<StoreViewModel>().Where(x => x.Initialized))
                store.AttachBarcodeReader();
            foreach (var inventory in models.OfType<StoreInventoryViewModel>().Where(x => x.Initialized))
                inventory.AttachBarcodeReader();
        }

        private bool ShowPath(string path)
        {
            try
            {
                var dialog = new Microsoft.Win32.OpenFileDialog()
                {
                    InitialDirectory = Folders.TemplatesPath,
                    DefaultExt = ".exe",
                    Filter = "Programy(.exe)|*.exe"
                };

                if (dialog.ShowDialog() == true)
                {
                    return true;
                }
            }

            catch (Exception ex) { MessageBox.ShowError("Błąd edycji szablonu", ex); }

            return false;
        }
    }
}
