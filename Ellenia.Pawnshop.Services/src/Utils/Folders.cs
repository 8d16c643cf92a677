using System;
using System.IO;

namespace Ellenia.Pawnshop.Utils
{
    /// <summary>
    /// The folders of the program's data, laid out like Core.Gui's Folders: every path ends with a
    /// separator and exists once read.
    /// </summary>
    public static class Folders
    {
        private static string Instance => Path.GetFileName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));

        public static string UserDataPath => Ensure(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Ellenia", Instance));

        public static string UpdatesPath => Ensure(UserDataPath + "Aktualizacje");

        private static string Ensure(string path)
        {
            if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()) && !path.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                path += Path.DirectorySeparatorChar;
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
