using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui
{
    /// <summary>
    /// The program's folders. Every path ends with a separator and exists once read. The backup,
    /// export and user template folders are the ones last set here, else those of the settings
    /// file beside the program (backups_path, exports_path, templates_path, the keys
    /// TechnicalSettingsViewModel writes), else folders under the user data folder of this
    /// instance, which lies in the user's local application data.
    /// </summary>
    public static class Folders
    {
        private static string _backupsPath;
        private static string _exportsPath;
        private static string _templatesUserPath;

        /// <summary>The program folder's name, which tells installed instances apart.</summary>
        public static string Instance => Path.GetFileName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));

        public static string UserDataPath => Ensure(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Ellenia", Instance));

        public static string TemplatesPath => Ensure(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Szablony"));

        public static string TemporaryPath => Ensure(Path.Combine(Path.GetTempPath(), "Ellenia", Instance));

        public static string UpdatesPath => Ensure(UserDataPath + "Aktualizacje");

        public static string DefaultBackupsPath => Ensure(UserDataPath + "Kopie");

        public static string BackupsPath => Ensure(_backupsPath ?? Setting("backups_path") ?? DefaultBackupsPath);

        public static string ExportsPath => Ensure(_exportsPath ?? Setting("exports_path") ?? UserDataPath + "Eksport");

        public static string TemplatesUserPath => Ensure(_templatesUserPath ?? Setting("templates_path") ?? UserDataPath + "Szablony");

        public static void SetBackupPath(string path) => _backupsPath = path;

        public static void SetExportsPath(string path) => _exportsPath = path;

        public static void SetTemplatesUserPath(string path) => _templatesUserPath = path;

        private static string Ensure(string path)
        {
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()) && !path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                path += Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }

        private static string Setting(string key)
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationFileChanger.SettingsFile ?? "Settings.config");
            if (!File.Exists(file))
                return null;
            var value = XElement.Load(file).DescendantsAndSelf().FirstOrDefault(x => x.Name.LocalName == key)?.Value;
            return string.IsNullOrWhiteSpace(value) ? null : value.Trim();
        }
    }
}
