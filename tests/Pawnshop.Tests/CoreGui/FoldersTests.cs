/*
 * Checks the program's folder paths and where the exports folder comes from. Each well-known
 * folder path must end with a directory separator and exist once read. The exports folder must
 * follow the file named by the static ConfigurationFileChanger.SettingsFile. The second test swaps
 * that static and restores it in a finally block, so later reads see the previous settings file
 * again.
 */
using System;
using System.IO;
using Ellenia.Core.Gui;
using Ellenia.Core.Services.Model;
using Xunit;

namespace Pawnshop.Tests.CoreGui
{
    /// <summary>
    /// The program's folders end with a separator and exist; the settings file can move the
    /// export, backup and template folders.
    /// </summary>
    public class FoldersTests
    {
        [Fact]
        public void FoldersEndWithASeparatorAndExist()
        {
            // Existence is asserted right after each property is read, so the getters are expected
            // to leave their folder in place.
            foreach (var path in new[] { Folders.UserDataPath, Folders.TemplatesPath, Folders.TemporaryPath, Folders.UpdatesPath, Folders.DefaultBackupsPath })
            {
                Assert.EndsWith(Path.DirectorySeparatorChar.ToString(), path);
                Assert.True(Directory.Exists(path), path);
            }
            // The default backups folder must lie inside the user data folder: its path begins
            // with the whole user data path, trailing separator included.
            Assert.StartsWith(Folders.UserDataPath, Folders.DefaultBackupsPath);
        }

        [Fact]
        public void SettingsFileNamesTheExportsFolder()
        {
            // A random name under the temp folder guarantees the folder does not exist yet, so the
            // Directory.Exists check below passes only if reading ExportsPath created it.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var settings = folder + ".config";
            File.WriteAllText(settings, $"<settings><paths><exports_path>{folder}</exports_path></paths></settings>");
            var saved = ConfigurationFileChanger.SettingsFile;
            try
            {
                ConfigurationFileChanger.SettingsFile = settings;

                // The configured value has no trailing separator; the property appends one.
                Assert.Equal(folder + Path.DirectorySeparatorChar, Folders.ExportsPath);
                Assert.True(Directory.Exists(folder));
            }
            finally
            {
                // Restore the previous settings file before deleting anything, so a failed
                // assertion still leaves the static as it was.
                ConfigurationFileChanger.SettingsFile = saved;
                File.Delete(settings);
                Directory.Delete(folder);
            }
        }
    }
}
