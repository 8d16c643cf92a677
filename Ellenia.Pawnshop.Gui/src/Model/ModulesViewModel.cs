/*
 * Builds the navigation model of the main window: a list of Module objects, each grouping screen
 * models as Option entries, in either a one-module emergency layout or the full
 * permission-filtered layout. Both setup methods replace Modules, call Initialize on every option
 * model that remains, and then pick a starting module through CurrentModule, whose setter
 * activates that module's current option. ShowModule needs Modules to have been filled by one of
 * them first. It locates a screen by the type of its model, lets the caller prepare that model,
 * and switches to it. The schedule module's badge text comes from the schedule service at build
 * time.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class ModulesViewModel : ViewModel, IModulesViewModel
    {
        private bool _isVisible;
        private IList<Module> _modules;
        private Module _currentModule;

        public ModulesViewModel()
        {
            // The view starts hidden; nothing in this class sets it back to true.
            IsVisible = false;
        }

        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value, () => IsVisible); }
        }

        public IList<Module> Modules
        {
            get { return _modules; }
            set { SetProperty(ref _modules, value, () => Modules); }
        }

        public Module CurrentModule
        {
            get { return _currentModule; }
            set
            {
                SetProperty(ref _currentModule, value, () => CurrentModule);

                // OnActivated runs on every non-null assignment, including re-assigning the same
                // module, so its current option model is activated again; assigning null only
                // clears the selection.
                if (_currentModule != null)
                {
                    _currentModule.OnActivated();
                }
            }
        }

        public T ShowModule<T>(Action<T> action) where T : ModuleViewModel
        {
            // Matching uses the runtime type with is, so a model derived from T also matches; only
            // the first such module in list order is used. Modules must already be set by one of
            // the setup methods, or this line throws.
            var module = Modules.Where(x => x.Options != null && x.Options.Select(y => y.Model).Any(y => y is T)).FirstOrDefault();
            if (module == null)
            {
                // No module holds a model of type T, for example because its option was removed by
                // the permission filter, so the caller gets null and the selection is unchanged.
                return default(T);
            }

            // Setting CurrentOption activates the model immediately, before action runs; the
            // CurrentModule assignment below activates it a second time, after action has prepared
            // it. Example: ShowModule<LoansViewModel>(m => ...) selects the option built with
            // LoansViewModel, activates it, runs the action, then activates it again.
            module.CurrentOption = module.Options.Where(x => x.Model is T).FirstOrDefault();

            // The option was chosen by the same is T test, so this cast yields the matched model.
            var model = module.CurrentOption.Model as T;
            if (action != null)
            {
                action(model);
            }

            CurrentModule = module;

            return model;
        }

        public void SetEmergencyMode()
        {
            // The first entry has no name and no options, so it is hidden but still takes space
            // ahead of the single configuration module; its only option carries no permission, so
            // it always stays, and this list is not filtered.
            Modules = new List<Module>
        {
            new Module(null, null, null, null),
            new Module("Konfiguracja", "Ustawienia konfiguracyjne programu - dane firmy, oprocentowania, opłaty itp.", "images/config.png",
                new List<Option>
                {
                    new Option("Dane firmy", "Edycja danych firmy, definiowanie użytkowników i uprawnień", null, NewCompanyViewModel())
                })
        };

            foreach (var module in Modules)
            {
                if (module.Options != null)
                {
                    foreach (var option in module.Options)
                    {
                        // The nameless entry is skipped because its Options is null; only option
                        // models are initialized.
                        option.Model.Initialize();
                    }
                }
            }

            // Selects the configuration module, the last entry, which also activates its only
            // option.
            CurrentModule = Modules.Last();
        }

        public void SetStandardMode()
        {
            var modules = new List<Module>();

            // Each permission string is passed as a role name to Thread.CurrentPrincipal.IsInRole;
            // Module's constructor drops options whose role the principal lacks, but every model
            // here is constructed whether or not it is kept.
            modules.Add(new Module(Properties.Resources.MODULE_CONTRACT_DETAILS, Properties.Resources.MODULE_CONTRACT_DETAILS_TOOLTIP, "images/loan.png",
                new List<Option>
                {
                    new Option(Properties.Resources.MODULE_CONTRACT_LOAN_DETAILS, Properties.Resources.MODULE_CONTRACT_LOAN_DETAILS_TOOLTIP, "0", new LoanDetailsViewModel()),
                    new Option(Properties.Resources.MODULE_CONTRACT_PURCHASE_DETAILS, Properties.Resources.MODULE_CONTRACT_PURCHASE_DETAILS_TOOLTIP, "70", new PurchaseDetailsViewModel())
                }));
            modules.Add(new Module(Properties.Resources.MODULE_CONTRACT_REGISTRY, Properties.Resources.MODULE_CONTRACT_REGISTRY_TOOLTIP, "images/registry.png",
                new List<Option>
                {
                    new Option(Properties.Resources.MODULE_CONTRACT_LOANS, Properties.Resources.MODULE_CONTRACT_LOANS_TOOLTIP, "0", new LoansViewModel()),
                    new Option(Properties.Resources.MODULE_CONTRACT_PURCHASES, Properties.Resources.MODULE_CONTRACT_PURCHASES_TOOLTIP, "70", new PurchasesViewModel())
                }));
            modules.Add(new Module(Properties.Resources.MODULE_CUSTOMERS, Properties.Resources.MODULE_CUSTOMERS_TOOLTIP, "images/customers.png",
                new List<Option>
                {
                    new Option(Properties.Resources.MODULE_CUSTOMERS_REGISTRY, Properties.Resources.MODULE_CUSTOMERS_REGISTRY_TOOLTIP, "100", new Customers.CustomersViewModel(false)),
                    new Option(Properties.Resources.MODULE_CUSTOMERS_LOANS, Properties.Resources.MODULE_CUSTOMERS_LOANS_TOOLTIP, "100", new Customers.CustomersViewModel(true))
                }));
            modules.Add(new Module(Properties.Resources.MODULE_STORE, Properties.Resources.MODULE_STORE_TOOLTIP, "images/store.png",
                new List<Option>
                {
                    new Option(Properties.Resources.MODULE_STORE_STATE, Properties.Resources.MODULE_STORE_STATE_TOOLTIP, "200", new StoreViewModel()),
                    new Option(Properties.Resources.MODULE_STORE_HISTORY, Properties.Resources.MODULE_STORE_HISTORY_TOOLTIP, "250", new StoreHistoryViewModel()),
                    new Option(Properties.Resources.MODULE_STORE_ALENATION, Properties.Resources.MODULE_STORE_ALENATION_TOOLTIP, "260", new StoreAlienationsViewModel()),
                    new Option(Properties.Resources.MODULE_STORE_INVENTORY, Properties.Resources.MODULE_STORE_INVENTORY_TOOLTIP, "270", new StoreInventoryViewModel()),
                    new Option(Properties.Resources.MODULE_STORE_PRECIOUS_METALS, Properties.Resources.MODULE_STORE_PRECIOUS_METALS_TOOLTIP, "200", new PreciousMetalsViewModel())
                }));
            modules.Add(new Module(Properties.Resources.MODULE_ACCOUNTING, Properties.Resources.MODULE_ACCOUNTING_TOOLTIP, "images/cash.png",
                new List<Option>
                {
                    new Option(Properties.Resources.MODULE_ACCOUNTING_DAILY, Properties.Resources.MODULE_ACCOUNTING_DAILY_TOOLTIP, "280", new DailyEventsViewModel()),
                    new Option(Properties.Resources.MODULE_ACCOUNTING_CASHSTATE, Properties.Resources.MODULE_ACCOUNTING_CASHSTATE_TOOLTIP, "300", new EventsViewModel()),
                    new Option(Properties.Resources.MODULE_ACCOUNTING_EXPENSES, Properties.Resources.MODULE_ACCOUNTING_EXPENSES_TOOLTIP, "300", new ExpansesViewModel()),
                    new Option(Properties.Resources.MODULE_ACCOUNTING_PAYMENTS, Properties.Resources.MODULE_ACCOUNTING_PAYMENTS_TOOLTIP, "326", new PaymentsViewModel()),
                    new Option(Properties.Resources.MODULE_ACCOUNTING_SALES, Properties.Resources.MODULE_ACCOUNTING_SALES_TOOLTIP, "329", new InvoicesViewModel()),
                    new Option(Properties.Resources.MODULE_ACCOUNTING_REPORTS, Properties.Resources.MODULE_ACCOUNTING_REPORTS_TOOLTIP, "350", new AccountingViewModel())
                }));
            modules.Add(new Module(Properties.Resources.MODULE_STATISTICS, Properties.Resources.MODULE_STATISTICS_TOOLTIP, "images/charts.png",
                new List<Option>
                {
                    new Option(Properties.Resources.MODULE_STATISTICS_CONTRACT_QUANTITY, Properties.Resources.MODULE_STATISTICS_CONTRACT_QUANTITY_TOOLTIP, "600", new ContractQuantityViewModel()),
                    new Option(Properties.Resources.MODULE_STATISTICS_VALUES, Properties.Resources.MODULE_STATISTICS_VALUES_TOOLTIP, "600", new StatistictsViewModel()),
                    new Option(Properties.Resources.MODULE_STATISTICS_COMMITMENT, Properties.Resources.MODULE_STATISTICS_COMMITMENT_TOOLTIP, "600", new CommitmentViewModel()),
                    new Option(Properties.Resources.MODULE_STATISTICS_SALES_BY_CATEGORY, Properties.Resources.MODULE_STATISTICS_SALES_BY_CATEGORY_TOOLTIP, "600", new SalesByCategoryViewModel()),
                    new Option(Properties.Resources.MODULE_STATISTICS_EVENTS_STORY, Properties.Resources.MODULE_STATISTICS_EVENTS_STORY_TOOLTIP, "600", new EventsLogViewModel())
                }));
            // Info is filled once, when the list is built; a positive scheduled-task count makes
            // the module flash until it is activated, which clears Info.
            modules.Add(new Module(Properties.Resources.MODULE_SCHEDULE, Properties.Resources.MODULE_SCHEDULE_TOOLTIP, "images/schedule.png",
                new List<Option>
                {
                    new Option(Properties.Resources.MODULE_SCHEDULE_PLANNING, Properties.Resources.MODULE_SCHEDULE_PLANNING_TOOLTIP, "400", new ScheduleViewModel()),
                    new Option(Properties.Resources.MODULE_SCHEDULE_HISTORY, Properties.Resources.MODULE_SCHEDULE_HISTORY_TOOLTIP, "400", new ScheduleHistoryViewModel())
                }) { Info = ScheduleTaskCounter() });
            // A nameless entry without options is hidden by Visibility yet kept by the filter
            // below, because null Options counts as permitted, so it sits as a gap between the
            // schedule and configuration modules.
            modules.Add(new Module(null, null, "images/config.png", null));
            modules.Add(new Module(Properties.Resources.MODULE_CONFIGURATION, Properties.Resources.MODULE_CONFIGURATION_TOOLTIP, "images/config.png",
                new List<Option>
                {
                    new Option(Properties.Resources.MODULE_CONFIGURATION_COMPANY, Properties.Resources.MODULE_CONFIGURATION_COMPANY_TOOLTIP, "500", NewCompanyViewModel()),
                    new Option(Properties.Resources.MODULE_CONFIGURATION_SCHEMES, Properties.Resources.MODULE_CONFIGURATION_SCHEMES_TOOLTIP, "529", new Core.Gui.Model.Config.SchemesViewModel(new Config.Schemes.SchemeModifyHelper())),
                    new Option(Properties.Resources.MODULE_CONFIGURATION_OTHERS, Properties.Resources.MODULE_CONFIGURATION_OTHERS_TOOLTIP, "539", new SettingsViewModel())
                }));

            // Drops modules whose options were all filtered out; the nameless entry always
            // survives, so the list is never empty.
            Modules = modules.Where(x => x.IsPermitted).ToList();

            foreach (var module in Modules)
            {
                if (module.Options != null)
                {
                    foreach (var option in module.Options)
                    {
                        // Initialize runs only for models that survived both the option and the
                        // module filter.
                        option.Model.Initialize();
                    }
                }
            }

            // Normally the first module; if every module before the nameless entry was filtered
            // out, that entry is selected and its activation does nothing because it has no
            // current option.
            CurrentModule = Modules.First();
        }

        /// <summary>
        /// The company screen of Core.Gui (users, points, permission profiles) with the pawnshop's
        /// permission catalogue; a change of the logged user's own data logs them out.
        /// </summary>
        private static Core.Gui.Model.CompanyViewModel NewCompanyViewModel()
        {
            // The callbacks are delegates, so MainWindowModel.Current and Global.Settings are read
            // when the company screen invokes them, not here; the third callback does nothing.
            return new Core.Gui.Model.CompanyViewModel(Services.Model.Config.Permissions.All, () => MainWindowModel.Current.LogoutUser(), () => { }, () => Global.Settings);
        }

        private string ScheduleTaskCounter()
        {
            // The service is looked up through ServiceLocator on each call.
            var service = ServiceLocator.GetService<IScheduleService>();

            var count = service.GetCurrentScheduleCount(Global.PawnshopId);

            // A count of zero or below returns null, leaving the module not flashing; a count of 3
            // returns "3".
            if (count > 0)
            {
                return count.ToString();
            }
            else
            {
                return null;
            }
        }
    }
}
