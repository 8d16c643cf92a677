/*
 * Dialog view model for a NewLegalRegulationView that offers a command to open a link and a
 * NotShow flag. OnInitialize resolves the configuration service that OnSaving later uses, so
 * initialization must run before a save. Saving with NotShow set writes a setting before the base
 * save continues.
 */
using System;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Main;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model.Main
{
    public class NewLegalRegulationViewModel : DialogModel
    {
        public NewLegalRegulationViewModel() : base(new NewLegalRegulationView())
        {
            // The command passes its string parameter straight to OnActs.
            this.ActsCommand = new DelegateCommand<string>(OnActs);
        }

        #region Fields

        private IConfigurationService _configurationService;
        
        #endregion

        #region Properties 

        public System.Windows.Input.ICommand ActsCommand { get; set; }
     
        
        private bool _notShow;
        public bool NotShow
        {
            get { return this._notShow; }
            set { base.SetProperty(ref this._notShow, value, () => NotShow); }
        }
        #endregion

        #region Overrides

        protected override void OnInitialize()
        {
            _configurationService = ServiceLocator.GetService<IConfigurationService>();

            base.OnInitialize();
        }
        
        protected override bool OnValidate(int page)
        {
            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // When NotShow is false, nothing is written and only the base save runs.
            if (NotShow)
                ((ISettingsService)_configurationService).UpdateSetting(500, "0", 0, null);

            return base.OnSaving();
        }

        #endregion

        #region OnActs
        private void OnActs(string parameter)
        {
            try
            {
                // Any exception from starting the process is caught and shown in an error box
                // rather than escaping the command.
                System.Diagnostics.Process.Start(parameter);
            }
            catch (Exception ex)
            {
                MessageBox.ShowError("Wystąpił błąd podczas otwierania strony internetowej", ex);
            }
        }
        #endregion
    }
}
