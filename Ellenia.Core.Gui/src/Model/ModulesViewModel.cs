/*
 * Holds the navigation modules and the module that is currently active. SetStandardMode or
 * SetEmergencyMode must be called before ShowModule or MinTabMode, because both read Modules,
 * which is null until then. ShowModule finds the first module with an option whose model has the
 * requested type, selects that option, lets the caller prepare the model and then makes the module
 * current. The compact-tab toggle resizes every module and stores the choice as a per-company
 * setting through the configuration service.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model
{
    public class ModulesViewModel : ViewModel, IModulesViewModel
    {
        #region Fields

        private readonly IModulesProvider _modulesProvider;
        private readonly ICoreConfigurationService _configurationService;

        #endregion

        #region Constructors

        public ModulesViewModel(IModulesProvider modulesProvider)
        {
            IsVisible = false;
            _modulesProvider = modulesProvider;
            // Resolved once, when the view model is constructed.
            _configurationService = ServiceLocator.GetService<ICoreConfigurationService>();

            MinTabModeCommand = new DelegateCommand(OnMinTabMode);

        }

        #endregion

        #region IsVisible

        private bool _isVisible;
        public bool IsVisible
        {
            get { return _isVisible; }
            set { SetProperty(ref _isVisible, value, () => IsVisible); }
        }

        #endregion

        #region CurrentModule

        private IList<Module> _modules;
        public IList<Module> Modules
        {
            get { return _modules; }
            set { SetProperty(ref _modules, value, () => Modules); }
        }

        private Module _currentModule;
        public Module CurrentModule
        {
            get { return _currentModule; }
            set
            {
                SetProperty(ref _currentModule, value, () => CurrentModule);

                // Activates the new module's current option each time a non-null module is
                // assigned. Assigning null only clears the selection.
                if (_currentModule != null)
                {
                    _currentModule.OnActivated();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null if no module has an option whose model is a T. Otherwise the chosen model's
        /// Activate runs twice: once when CurrentOption is set, before the action runs, and again
        /// when CurrentModule is set, after it.
        /// </summary>
        public T ShowModule<T>(Action<T> action) where T : ModuleViewModel
        {
            // The match uses the runtime type, so a model derived from T also matches. The first
            // such module in list order wins.
            var module = Modules.Where(x => x.Options != null && (x.Options.Select(y => y.Model).Any(y => y is T))).FirstOrDefault();

            if (module != null)
            {
                module.CurrentOption = module.Options.Where(x => (x.Model is T)).FirstOrDefault();

                // This cast cannot yield null, because the option was chosen by an "is T" test.
                T model = module.CurrentOption.Model as T;

                if (action != null)
                {
                    action.Invoke(model);
                }

                this.CurrentModule = module;

                return model;
            }

            return null;
        }


        #endregion

        #region Tabs

        public DelegateCommand MinTabModeCommand { get; set; }

        private bool _minTabMode;
        public bool MinTabMode
        {
            get { return _minTabMode; }
            set
            {
                SetProperty(ref _minTabMode, value, () => MinTabMode);

                // Throws NullReferenceException if no mode has been set yet and Modules is still
                // null.
                foreach (var mod in this.Modules)
                {
                    mod.SetHeight(value);
                }

                // Announces Modules again so bindings over the list pick up the new heights.
                this.OnPropertyChanged(() => Modules);
            }
        }

        private void OnMinTabMode()
        {
            // Toggles the mode first, then saves the new value as the current company's MinTabMode
            // setting.
            this.MinTabMode = !this.MinTabMode;

            var settingMinTabMode = _configurationService.GetSetting(CoreSettings.CoreIdentifiers.MinTabMode, PrincipalHelper.Identity.Company.Id);
            settingMinTabMode.BoolValue = MinTabMode;
            _configurationService.UpdateSetting(settingMinTabMode, PrincipalHelper.Identity.Company.Id, null);
        }
        #endregion

        #region Modes

        public void SetEmergencyMode(bool minTabMode)
        {
            // Emergency modules are used as returned, without IsPermitted filtering. Each option's
            // model is initialized here, so every option must have a non-null Model.
            this.Modules = _modulesProvider.GetEmergencyModules();

            foreach (var mod in this.Modules)
            {
                if (mod.Options != null)
                {
                    foreach (var opt in mod.Options)
                    {
                        opt.Model.Initialize();
                    }
                }
            }

            // The last emergency module becomes current; Last() throws if the list is empty.
            this.CurrentModule = this.Modules.Last();

            // Set after Modules is replaced, so the heights are applied to the new list.
            this.MinTabMode = minTabMode;
        }

        public void SetStandardMode(bool minTabMode)
        {
            // Standard mode drops modules the user may not use and does not call Initialize.
            // First() throws InvalidOperationException if no module is permitted.
            this.Modules = _modulesProvider.GetStandardModules().Where(x => x.IsPermitted).ToList();
            this.CurrentModule = this.Modules.First();

            this.MinTabMode = minTabMode;
        }

        #endregion
    }
}
