/*
 * A dialog that shows the program's folders and the database connection string. It can open those
 * folders and pick new backup and export folders. The constructor wires each button to a handler
 * and then calls LoadParameters, which fills the path properties from the shared Folders settings
 * and reads the connection string from the application's config file. Picking a new backup or
 * export folder writes it to Settings.config next to the executable, then updates both the
 * property and the shared Folders value, so later code sees the new location.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Gui.View;
using System.Windows;
using System.Xml;
using System.IO;

namespace Ellenia.Pawnshop.Gui.Model
{
    public class TechnicalSettingsViewModel : DialogModel
    {
        public TechnicalSettingsViewModel()
            : base(new TechnicalSettingsView())
        {
            // The dialog has no save step; changes are written as each folder is picked, and the
            // single button only closes the window.
            SaveVisible = false;
            CancelText = "Zamknij";

            ProgramGoCommand = new DelegateCommand(OnProgramGo);

            UserDataGoCommand = new DelegateCommand(OnUserDataGo);
            UserPathSelectCommand = new DelegateCommand(OnUserDataSelect);

            BackupDataGoCommand = new DelegateCommand(OnBackupDataGo);
            BackupPathSelectCommand = new DelegateCommand(OnBackupDataSelect);

            ExportDataGoCommand = new DelegateCommand(OnExportDataGo);
            ExportPathSelectCommand = new DelegateCommand(OnExportDataSelect);
            
            DatabaseConnectionCommand = new DelegateCommand(OnDatabaseConnection);
            
            // This runs last, so every command exists before the properties are set and change
            // notifications fire.
            LoadParameters();
        }
        #region ProgramGoCommand
        public DelegateCommand ProgramGoCommand { get; set; }
        public void OnProgramGo()
        {
            // If the folder is missing, the click does nothing and shows no message; otherwise the
            // shell opens it in the file browser.
            if(System.IO.Directory.Exists(ProgramPath))
            {
                System.Diagnostics.Process.Start(ProgramPath);
            }
        }
        #endregion
        #region UserDataGoCommand
        public DelegateCommand UserDataGoCommand { get; set; }
        public void OnUserDataGo()
        {
            if (System.IO.Directory.Exists(UserDataPath))
            {
                System.Diagnostics.Process.Start(UserDataPath);
            }
        }
        #endregion
        #region UserPathSelectCommand
        public DelegateCommand UserPathSelectCommand { get; set; }
        public void OnUserDataSelect()
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.SelectedPath = UserDataPath;
            dialog.Description = "Wybierz nową lokalizację szablonów wydruków programu";
            if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
            {
                // A backslash is appended so the value matches the trailing-backslash form of the
                // other paths. This handler only changes the shown property; it writes nothing to
                // Settings.config.
                UserDataPath = dialog.SelectedPath + "\\";
            }
        }
        #endregion
        #region BackupDataGoCommand
        public DelegateCommand BackupDataGoCommand { get; set; }
        public void OnBackupDataGo()
        {
            if (System.IO.Directory.Exists(BackupDataPath))
            {
                System.Diagnostics.Process.Start(BackupDataPath);
            }
        }
        #endregion
        #region BackupPathSelectCommand
        public DelegateCommand BackupPathSelectCommand { get; set; }
        public void OnBackupDataSelect()
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.SelectedPath = BackupDataPath;
            dialog.Description = "Wybierz nową lokalizację kopii baz danych programu";
            if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
            {
               
               // The appended backslash puts the path in the same form as the stored one, so
               // picking the current folder again compares equal and writes nothing. For example,
               // D:\Kopie becomes D:\Kopie\.
               string newPath = dialog.SelectedPath + "\\";

               if (newPath != BackupDataPath)
               {
                   string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.config");
                   try
                   {
                       var nodeName = "backups_path";
                       XElement doc = XElement.Load(fileName);
                       bool found = false;
                       
                       // Every element with this local name anywhere in the file gets the new
                       // value, not just the first one. Namespaces are ignored.
                       foreach (XElement el in doc.Descendants())
                       {
                           if (el.Name.LocalName == nodeName)
                           {
                               el.Value = newPath;
                               found = true;
                           }
                       }
                       if(!found)
                       {
                           // If no such element exists, one is added directly under the root, so
                           // the next save finds it.
                           doc.Add(new XElement(XName.Get(nodeName), newPath));
                       }
                       // Saving comes before the property and Folders are updated. If loading or
                       // saving throws, both keep the old path.
                       doc.Save(fileName);
                       
                       BackupDataPath = newPath;

                       // This passes the path to the shared folder settings, so later backups use
                       // it without a restart.
                       Ellenia.Core.Gui.Folders.SetBackupPath(BackupDataPath);
                   }
                   catch (System.Exception ex)
                   {
                       // Any failure is rethrown with the file name, including a failed save. The
                       // original exception is kept as the inner exception.
                       throw new System.Exception(string.Format("Error occured while reading configuration parameters from file: {0}.", fileName), ex);
                   }
               }

            }
        }
        #endregion
        #region ExportDataGoCommand
        public DelegateCommand ExportDataGoCommand { get; set; }
        public void OnExportDataGo()
        {
            if(System.IO.Directory.Exists(ExportDataPath))
            {
                System.Diagnostics.Process.Start(ExportDataPath);
            }
        }
        #endregion
        #region ExportPathSelectCommand
        public DelegateCommand ExportPathSelectCommand { get; set; }
        public void OnExportDataSelect()
        {
            var dialog = new System.Windows.Forms.FolderBrowserDialog();
            dialog.SelectedPath = ExportDataPath;
            dialog.Description = "Wybierz nową lokalizację eksportu danych programu";
            if (System.Windows.Forms.DialogResult.OK == dialog.ShowDialog())
            {
               
               // Same form as for backups: a trailing backslash, so re-picking the current export
               // folder is a no-op.
               string newPath = dialog.SelectedPath + "\\";

               if (newPath != ExportDataPath)
               {
                   string fileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings.config");
                   try
                   {
                       // This is the same read-modify-save sequence as for the backup folder, but
                       // on the exports_path element and the shared exports setting.
                       var nodeName = "exports_path";
                       XElement doc = XElement.Load(fileName);
                       bool found = false;
                       
                       foreach (XElement el in doc.Descendants())
                       {
                           if (el.Name.LocalName == nodeName)
                           {
                               el.Value = newPath;
                               found = true;
                           }
                       }
                       if(!found)
                       {
                           doc.Add(new XElement(XName.Get(nodeName), newPath));
                       }
                       doc.Save(fileName);
                       
                       ExportDataPath = newPath;

                       Ellenia.Core.Gui.Folders.SetExportsPath(ExportDataPath);
                   }
                   catch (System.Exception ex)
                   {
                       throw new System.Exception(string.Format("Error occured while reading configuration parameters from file: {0}.", fileName), ex);
                   }
               }

            }
        }
        #endregion
        #region DatabaseConnectionCommand
        public DelegateCommand DatabaseConnectionCommand { get; set; }
        private void OnDatabaseConnection()
        {
            // This opens the settings file with whatever program the shell associates with it.
            // Windows file names ignore case, so this is the same Settings.config that the folder
            // pickers write.
            System.Diagnostics.Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.config"));
        }
        #endregion
        #region ProgramPath
        private string _programPath;
        public string ProgramPath
        {
            get
            {
                return _programPath;
            }
            set
            {
                SetProperty(ref _programPath, value, () => ProgramPath);
            }
        }
        #endregion
        #region UserDataPath
        private string _userDataPath;
        public string UserDataPath
        {
            get
            {
                return _userDataPath;
            }
            set
            {
                SetProperty(ref _userDataPath, value, () => UserDataPath);
            }
        }
        #endregion
        #region BackupDataPath
        private string _backupDataPath;
        public string BackupDataPath
        {
            get
            {
                return _backupDataPath;
            }
            set
            {
                SetProperty(ref _backupDataPath, value, () => BackupDataPath);
            }
        }
        #endregion
        #region ExportDataPath
        private string _exportDataPath;
        public string ExportDataPath
        {
            get
            {
                return _exportDataPath;
            }
            set
            {
                SetProperty(ref _exportDataPath, value, () => ExportDataPath);
            }
        }
        #endregion

        #region ConnectionString
        private string _connectionString;
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                SetProperty(ref _connectionString, value, () => ConnectionString);
            }
        }
        #endregion
        #region Helpers
        private void LoadParameters()
        {
            // The program folder is always the executable's base directory and cannot be changed
            // here.
            ProgramPath = AppDomain.CurrentDomain.BaseDirectory;
            UserDataPath = Ellenia.Core.Gui.Folders.UserDataPath;
            BackupDataPath = Ellenia.Core.Gui.Folders.BackupsPath;
            ExportDataPath = Ellenia.Core.Gui.Folders.ExportsPath;

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while loading.
            doc.XmlResolver = null;

            try
            {
                // This reads the application's own .config file, not Settings.config.
                string fileName = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

                doc.Load(fileName);
                
		        // The search follows hibernate-configuration, then session-factory, then the child
		        // whose name attribute is connection.connection_string. If no element matches,
		        // ConnectionString stays null.
		        foreach (XmlNode node in doc.DocumentElement.ChildNodes)
		        {
			        if (node.Name == "hibernate-configuration")
			        {
				        foreach (XmlNode node2 in node.ChildNodes)
				        {
					        if (node2.Name == "session-factory")
					        {
						        foreach (XmlNode node3 in node2.ChildNodes)
						        {
							        // The null-conditional on GetNamedItem skips children that
							        // have attributes but no name attribute, instead of throwing.
							        if (node3.Attributes != null && (node3.Attributes.Count > 0 && node3.Attributes.GetNamedItem("name")?.Value == "connection.connection_string"))
							        {
								        ConnectionString = node3.InnerText.Trim();	
                                        // The break leaves only the innermost loop. A later
                                        // session-factory or hibernate-configuration element could
                                        // still match and overwrite the value.
                                        break;
							        }
						        }
					        }
				        }
			        }
		        }
            }
            catch (System.Exception ex)
            {
                // A missing or malformed config file ends up here. The exception propagates out of
                // the constructor, so the dialog is never created.
                throw new System.Exception("Bład podczas odczytu pliku konfiguracyjnego aplikacji! ", ex);
            }
        }
        #endregion
    }
}
