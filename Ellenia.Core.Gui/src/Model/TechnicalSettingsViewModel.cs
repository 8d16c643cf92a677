/*
 * Technical-settings dialog that shows the program, user-data, template, backup and export folders
 * and the database connection string. Commands open each folder, move the backup, export and
 * template folders, or open settings.config in the shell. LoadParameters fills all values once,
 * during construction. Each move follows the same steps: pick a folder and append a backslash. If
 * the result differs from the current value, the matching element in the settings file under the
 * program folder is updated or added and the file is saved. Only then are the property and the
 * Folders helper updated.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model
{
    public class TechnicalSettingsViewModel : DialogModel
    {
        #region Fields

        private string _programPath;
        private string _userDataPath;
        private string _templateUserPath;
        private string _backupDataPath;
        private string _exportDataPath;
        private string _connectionString;

        #endregion

        #region Constructors

        public TechnicalSettingsViewModel()
            : base(new TechnicalSettingsView())
        {
            // The dialog only displays information, so its single button just closes it.
            SaveVisible = false;
            CancelText = "Zamknij";

            ProgramGoCommand = new DelegateCommand(OnProgramGo);
            UserDataGoCommand = new DelegateCommand(OnUserDataGo);

            BackupDataGoCommand = new DelegateCommand(OnBackupDataGo);
            BackupPathSelectCommand = new DelegateCommand(OnBackupDataSelect);

            ExportDataGoCommand = new DelegateCommand(OnExportDataGo);
            ExportPathSelectCommand = new DelegateCommand(OnExportDataSelect);

            TemplateUserPathSelectCommand = new DelegateCommand(OnTemplateUserPathSelect);
            TemplateUserGoCommand = new DelegateCommand(OnTemplateUserGo);

            DatabaseConnectionCommand = new DelegateCommand(OnDatabaseConnection);

            // Any failure here leaves the constructor wrapped in an exception, so the dialog
            // cannot be created when the configuration file cannot be read.
            this.LoadParameters();
        }


        #endregion

        #region ProgramPath

        public DelegateCommand ProgramGoCommand { get; set; }

        public void OnProgramGo()
        {
            // Does nothing, and shows no message, if the folder does not exist.
            if (Directory.Exists(this.ProgramPath))
            {
                Process.Start(this.ProgramPath);
            }
        }

        #endregion

        #region UserDataPath

        public DelegateCommand UserDataGoCommand { get; set; }

        public void OnUserDataGo()
        {
            // Does nothing, and shows no message, if the folder does not exist.
            if (Directory.Exists(this.UserDataPath))
            {
                Process.Start(this.UserDataPath);
            }
        }

        #endregion

        #region BackupPath

        public DelegateCommand BackupDataGoCommand { get; set; }
        public void OnBackupDataGo()
        {
            // Does nothing, and shows no message, if the folder does not exist.
            if (Directory.Exists(this.BackupDataPath))
            {
                Process.Start(this.BackupDataPath);
            }
        }

        public DelegateCommand BackupPathSelectCommand { get; set; }
        public void OnBackupDataSelect()
        {
            var folderBrowser = new FolderBrowserDialog
            {
                SelectedPath = this.BackupDataPath,
                Description = "Wybierz nową lokalizację kopii baz danych programu"
            };

            if (DialogResult.OK == folderBrowser.ShowDialog())
            {
                // The dialog's path has no trailing separator, so one is added to match the stored
                // form; for example, D:\Copies becomes D:\Copies\.
                var newPath = folderBrowser.SelectedPath + @"\";

                // The comparison is ordinal and case-sensitive, so the same folder typed with
                // different letter case counts as a change and the file is rewritten.
                if (newPath != this.BackupDataPath)
                {
                    // The settings file sits in the program folder, which is the application base
                    // directory.
                    var filename = Path.Combine(this.ProgramPath, ConfigurationFileChanger.SettingsFile);

                    try
                    {
                        var key = "backups_path";

                        XElement xmlDocument = XElement.Load(filename);

                        bool found = false;

                        // Updates every element named backups_path at any depth, ignoring
                        // namespaces.
                        foreach (XElement xmlItem in xmlDocument.Descendants())
                        {
                            if (xmlItem.Name.LocalName == key)
                            {
                                xmlItem.Value = newPath;
                                found = true;
                            }
                        }

                        if (!found)
                        {
                            // If no such element exists, a new one without a namespace is appended
                            // directly under the root.
                            xmlDocument.Add(new XElement(XName.Get(key), newPath));
                        }

                        xmlDocument.Save(filename);

                        // Memory is updated only after the save succeeds, so on any failure
                        // neither the property nor Folders changes.
                        this.BackupDataPath = newPath;

                        Folders.SetBackupPath(this.BackupDataPath);
                    }
                    catch (Exception ex)
                    {
                        // Wraps any load, edit or save failure together with the file name. The
                        // exception is not caught here and propagates to whatever invokes the
                        // command.
                        throw new Exception(string.Format("Error occured while reading configuration parameters from file: {0}.", filename), ex);
                    }
                }
            }
        }

        #endregion

        #region ExportPath

        public DelegateCommand ExportDataGoCommand { get; set; }

        public void OnExportDataGo()
        {
            // Does nothing, and shows no message, if the folder does not exist.
            if (Directory.Exists(this.ExportDataPath))
            {
                Process.Start(this.ExportDataPath);
            }
        }

        public DelegateCommand ExportPathSelectCommand { get; set; }
        /// <summary>
        /// Follows the same steps as the backup move, using the exports_path element and
        /// Folders.SetExportsPath.
        /// </summary>
        public void OnExportDataSelect()
        {
            var folderBrowser = new FolderBrowserDialog
            {
                SelectedPath = this.ExportDataPath,
                Description = "Wybierz nową lokalizację eksportu danych programu"
            };

            if (DialogResult.OK == folderBrowser.ShowDialog())
            {
                // Adds a trailing backslash to match the stored form, as in the backup move.
                var newPath = folderBrowser.SelectedPath + @"\";

                if (newPath != this.ExportDataPath)
                {
                    var filename = Path.Combine(this.ProgramPath, ConfigurationFileChanger.SettingsFile);

                    try
                    {
                        var key = "exports_path";

                        XElement xmlDocument = XElement.Load(filename);

                        bool found = false;

                        // Updates every element named exports_path at any depth; if none is found,
                        // one is appended under the root.
                        foreach (XElement xmlItem in xmlDocument.Descendants())
                        {
                            if (xmlItem.Name.LocalName == key)
                            {
                                xmlItem.Value = newPath;
                                found = true;
                            }
                        }

                        if (!found)
                        {
                            xmlDocument.Add(new XElement(XName.Get(key), newPath));
                        }

                        xmlDocument.Save(filename);

                        // Updated only after the file is saved.
                        this.ExportDataPath = newPath;

                        Folders.SetExportsPath(this.ExportDataPath);
                    }
                    catch (Exception ex)
                    {
                        // Wraps the failure with the file name and rethrows it out of the command
                        // handler.
                        throw new Exception(string.Format("Error occured while reading configuration parameters from file: {0}.", filename), ex);
                    }
                }
            }
        }

        #endregion

        #region DatabaseConnection

        public DelegateCommand DatabaseConnectionCommand { get; set; }

        private void OnDatabaseConnection()
        {
            // Opens the file in settings.config's base directory with whatever program the shell
            // associates with .config files.
            Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.config"));
        }

        #endregion

        #region TemplatesUserPath

        /// <summary>
        /// Getter-only; its value is assigned once, in the constructor.
        /// </summary>
        public DelegateCommand TemplateUserGoCommand { get; }
        private void OnTemplateUserGo()
        {
            // Does nothing, and shows no message, if the folder does not exist.
            if (Directory.Exists(this.TemplateUserPath))
            {
                Process.Start(this.TemplateUserPath);
            }
        }

        public DelegateCommand TemplateUserPathSelectCommand { get; set; }
        /// <summary>
        /// Follows the same steps as the backup move, using the templates_path element and
        /// Folders.SetTemplatesUserPath.
        /// </summary>
        public void OnTemplateUserPathSelect()
        {
            var folderBrowser = new FolderBrowserDialog
            {
                SelectedPath = this.TemplateUserPath,
                Description = "Wybierz nową lokalizację szablonów użytkownika"
            };

            if (DialogResult.OK == folderBrowser.ShowDialog())
            {
                // Adds a trailing backslash to match the stored form, as in the backup move.
                var newPath = folderBrowser.SelectedPath + @"\";

                if (newPath != this.TemplateUserPath)
                {
                    var filename = Path.Combine(this.ProgramPath, ConfigurationFileChanger.SettingsFile);

                    try
                    {
                        var key = "templates_path";

                        XElement xmlDocument = XElement.Load(filename);

                        bool found = false;

                        // Updates every element named templates_path at any depth; if none is
                        // found, one is appended under the root.
                        foreach (XElement xmlItem in xmlDocument.Descendants())
                        {
                            if (xmlItem.Name.LocalName == key)
                            {
                                xmlItem.Value = newPath;
                                found = true;
                            }
                        }

                        if (!found)
                        {
                            xmlDocument.Add(new XElement(XName.Get(key), newPath));
                        }

                        xmlDocument.Save(filename);

                        // Updated only after the file is saved.
                        this.TemplateUserPath = newPath;

                        Folders.SetTemplatesUserPath(this.TemplateUserPath);
                    }
                    catch (Exception ex)
                    {
                        // Wraps the failure with the file name and rethrows it out of the command
                        // handler.
                        throw new Exception(string.Format("Error occured while reading configuration parameters from file: {0}.", filename), ex);
                    }
                }
            }
        }
        #endregion

        #region Properties

        public string ProgramPath
        {
            get { return _programPath; }
            set { this.SetProperty(ref _programPath, value, () => this.ProgramPath); }
        }

        public string UserDataPath
        {
            get { return _userDataPath; }
            set { this.SetProperty(ref _userDataPath, value, () => this.UserDataPath); }
        }

        public string TemplateUserPath
        {
            get { return _templateUserPath; }
            set { this.SetProperty(ref _templateUserPath, value, () => this.TemplateUserPath); }
        }

        public string BackupDataPath
        {
            get { return _backupDataPath; }
            set { this.SetProperty(ref _backupDataPath, value, () => this.BackupDataPath); }
        }

        public string ExportDataPath
        {
            get { return _exportDataPath; }
            set { this.SetProperty(ref _exportDataPath, value, () => this.ExportDataPath); }
        }

        /// <summary>
        /// Filled only by LoadParameters and stays null if the configuration has no matching entry.
        /// </summary>
        public string ConnectionString
        {
            get { return _connectionString; }
            set { this.SetProperty(ref _connectionString, value, () => this.ConnectionString); }
        }

        #endregion

        #region Methods

        private void LoadParameters()
        {
            // The folder paths are set before the XML is read, so they are available even when
            // reading the configuration fails.
            this.ProgramPath = AppDomain.CurrentDomain.BaseDirectory;
            this.UserDataPath = Folders.UserDataPath;
            this.BackupDataPath = Folders.BackupsPath;
            this.ExportDataPath = Folders.ExportsPath;
            this.TemplateUserPath = Folders.TemplatesUserPath;

            // A null XmlResolver stops the loader from fetching external DTDs or entities
            // referenced by the file.
            var doc = new XmlDocument { XmlResolver = null };

            try
            {
                // This is the running application's own configuration file.
                string confPath = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;

                doc.Load(confPath);

                XmlElement el = doc.DocumentElement;

                // Checks only direct children at each level: root, then hibernate-configuration,
                // then session-factory, then a property whose name attribute is
                // connection.connection_string. The sections must sit at exactly these depths. The
                // break ends only the innermost loop, so a later matching session-factory would
                // overwrite the value.
                foreach (XmlNode node in el.ChildNodes)
                {
                    if (node.Name == "hibernate-configuration")
                    {
                        foreach (XmlNode item in node.ChildNodes)
                        {
                            if (item.Name == "session-factory")
                            {
                                foreach (XmlNode propNode in item.ChildNodes)
                                {
                                    if (propNode.Attributes != null && propNode.Attributes.Count > 0 &&
                                        propNode.Attributes.GetNamedItem("name")?.Value == "connection.connection_string")
                                    {
                                        // Trim removes the line breaks and indentation that
                                        // usually surround the element text.
                                        this.ConnectionString = propNode.InnerText.Trim();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // A missing file, malformed XML or any other failure is rethrown wrapped in an
                // exception, which stops the constructor.
                throw new Exception("Bład podczas odczytu pliku konfiguracyjnego aplikacji! ", ex);
            }
        }

        #endregion

    }
}
