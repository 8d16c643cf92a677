/*
 * A dialog for editing one system Setting. Show(setting) assigns the item before the dialog opens.
 * FilePathCommand lets the user fill the value with a file picked from disk, and OnSaving sends
 * the item to the configuration service under the current pawnshop and user.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using System.IO;
using Microsoft.Win32;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
	/// <summary>
	/// Obsługa dialogu edycji/dodawania parametrów systemu
	/// </summary>
    public class SettingUpdateViewModel : DialogModel<Setting>
    {
		#region Fields
        private Services.Model.IConfigurationService _configurationService;
		#endregion
		#region Constructors

        public SettingUpdateViewModel()
            : base(new SettingUpdateView())
        {
		    // The command is created in the constructor, before Item is set. It is usable only
		    // after Show(setting) has assigned an item.
		    FilePathCommand = new DelegateCommand(OnFilePath);
		}

        public bool Show(Setting setting)
        {
            // Item must be set before Show, because the file command and saving both read it.
            Item = setting;
            return Show();
        }

		#endregion
		#region Methods

		protected override void OnInitialize()
		{
			// The service is fetched before the base initialization runs.
			_configurationService = ServiceLocator.GetService<Services.Model.IConfigurationService>();

			base.OnInitialize();
		}

		protected override bool OnSaving()
		{
            // Saving calls the service first and then the base OnSaving, whose result becomes the
            // dialog's result.
            _configurationService.UpdateSetting(Item, Global.PawnshopId, PrincipalHelper.Identity.Name);

			return base.OnSaving();
		}

        ///<summary>
        /// Command ustawiający ścieżkę pliku.
        ///</summary>
        public DelegateCommand FilePathCommand { get; set; }

        ///<summary>
        /// Otworzenie dialogu wybierającego plik, ustawianie ścieżki
        ///</summary>
        private void OnFilePath()
        {
            var dlg = new OpenFileDialog();

            // The picker starts in the current file's folder only when Value names an existing
            // file. Otherwise the dialog's default folder is used.
            if (!string.IsNullOrWhiteSpace(Item.Value) && File.Exists(Item.Value))
            {
                var fi = new FileInfo(Item.Value);
                dlg.InitialDirectory = fi.Directory.FullName;
            }

            // The setting's Parameters text is used as the picker's default extension.
            dlg.DefaultExt = Item.Parameters;
            if (dlg.ShowDialog() == true)
            {
                Item.Value = dlg.FileName;
                // The change is raised for Item as a whole, so bindings on Item read the new
                // Value.
                OnPropertyChanged(() => Item);
            }
        }

		#endregion
	}
}
