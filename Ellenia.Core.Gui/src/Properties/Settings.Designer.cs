using System.Diagnostics;
using System.CodeDom.Compiler;
using System.Configuration;

namespace Ellenia.Core.Gui.Properties {
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.4.0.0")]
    internal sealed partial class Settings : ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [UserScopedSetting()]
        [DebuggerNonUserCode()]
        [DefaultSettingValue("")]
        public string yytu {
            get {
                return ((string)(this["yytu"]));
            }
            set {
                this["yytu"] = value;
            }
        }
    }
}
