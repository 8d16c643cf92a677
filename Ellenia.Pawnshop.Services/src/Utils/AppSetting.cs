using System.Configuration;

namespace Ellenia.Pawnshop.Utils
{
    /// <summary>
    /// An application setting of the merged configuration (Template.config filled from
    /// settings.config); one missing or left empty gives the program's built-in value.
    /// </summary>
    public static class AppSetting
    {
        public static string Get(string key, string builtIn)
        {
            var value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? builtIn : value;
        }
    }
}
