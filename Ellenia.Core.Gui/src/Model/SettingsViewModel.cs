/*
 * Lists the current company's settings, with commands to edit one, export all to XML and import
 * from XML. Items start empty. RefreshItems loads them from the settings service for the current
 * company, and it runs again after a successful edit or import. GUI-type settings are edited
 * through the settings helper and all others through a SettingUpdateViewModel dialog. Import reads
 * a chosen file and passes the settings to the service together with the company id and the user
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Config;
using Ellenia.Core.Gui.Properties;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model
{
    public class SettingsViewModel : ListViewModel<Setting>
    {
        #region Fields

        private readonly ISettingsService _settingsService;
        private readonly ISettingsHelper _settingsHelper;

        #endregion

        #region Constructors

        public SettingsViewModel(ISettingsHelper settingsHelper)
        {
            _settingsHelper = settingsHelper;
            _settingsService = ServiceLocator.GetService<ISettingsService>();
        }

        protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
        {
            // The edit command is bound to the Return key and is enabled only while
            // OnCanEditSetting returns true.
            return mcBuilder
             .AddNewCommand(new DelegateCommand(OnEditSetting, OnCanEditSetting), Resources.CMD_SETTINGS_EDIT,
                            Resources.CMD_SETTINGS_EDIT_TOOLTIP, "540", "edit.png", Key.Return)
             .AddNewCommand(new DelegateCommand(OnExportXml), Resources.CMD_SETTINGS_EXPORT_XML,
                            Resources.CMD_SETTINGS_EXPORT_XML_TOOLTIP, "540", "export.png")
             .AddNewCommand(new DelegateCommand(OnImportXml), Resources.CMD_SETTINGS_IMPORT_XML,
                            Resources.CMD_SETTINGS_IMPORT_XML_TOOLTIP, "540", "import.png")
             .ToList();
        }

        #endregion

        #region OnLoad

        protected override IList<Setting> BuildItems()
        {
            // Starts with an empty list; the data is loaded by RefreshItems.
            return new List<Setting>();
        }

        protected override void RefreshItems()
        {
            this.Items =
                this._settingsService.GetSettingList(PrincipalHelper.Identity.Company.Id);
        }
        #endregion

        #region ItemActions

        public bool OnCanEditSetting()
        {
            // Editing needs a selected setting that allows editing.
            return this.SelectedItem != null && (this.SelectedItem.CanEdit);
        }

        /// <summary>
        /// Relies on the command's enable check. Called directly with no selection, it throws
        /// NullReferenceException. Each branch returns true when the setting was updated.
        /// </summary>
        public void OnEditSetting()
        {
            if (this.SelectedItem.Type == (int)SettingType.Gui ?
                this._settingsHelper.ShowUpdate(this.SelectedItem) :
                new SettingUpdateViewModel().Show(this.SelectedItem))
            {
                // The helper is refreshed while SelectedItem still refers to the edited setting,
                // before RefreshItems replaces the list.
                this._settingsHelper.Refresh(this.SelectedItem);
                this.RefreshItems();
            }
        }

        #endregion

        #region Export/Import
        private void OnExportXml()
        {
            this.DoExport("Ustawienia", ".xml", (file, xslt) =>
            {
                // Fetches the list from the service inside the callback instead of using Items, so
                // the export reflects current data. The xslt argument is not used.
                IList<Setting> settingList = _settingsService.GetSettingList(PrincipalHelper.Identity.Company.Id);

                new SettingsSerializer().Serialize(settingList).Save(file);
            }, true);
        }

        private void OnImportXml()
        {
            try
            {
                var dialog = new Microsoft.Win32.OpenFileDialog { InitialDirectory = Folders.ExportsPath, DefaultExt = ".xml", Filter = "Pliki importu ustawień (*.xml)|*.xml" };

                if (dialog.ShowDialog().GetValueOrDefault())
                {
                    using (new OverrideCursor(Cursors.Wait))
                    {
                        // FileShare.Read lets other programs read the file while it is being
                        // parsed.
                        using (var fileStream = new FileStream(dialog.FileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            var settingList = new SettingsSerializer().Deserialize(fileStream).ToList();

                            if (!settingList.Any())
                            {
                                MessageBox.ShowMessage("W podanym pliku nie znaleziono danych ustawień", false);
                                // Returning here disposes the stream and restores the cursor. It
                                // also skips the success message and the refresh.
                                return;
                            }

                            this._settingsService.ImportData(settingList, PrincipalHelper.Identity.Company.Id,
                                                             PrincipalHelper.Identity.Name);
                        }
                    }

                    // Shown after the wait cursor is restored.
                    MessageBox.ShowMessage("Dane ustawień zostały zaimportowane", false);
                    this.RefreshItems();
                }

            }
            catch (Exception ex)
            {
                MessageBox.ShowError(Resources.SETTINGS_IMPORT_XML_ERROR, ex);
            }
        }
        #endregion
    }
}
