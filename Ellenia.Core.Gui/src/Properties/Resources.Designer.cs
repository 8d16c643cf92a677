namespace Ellenia.Core.Gui.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ellenia.Core.Gui.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string APP_BARCODE_READER_CONNECT_ERROR {
            get {
                return ResourceManager.GetString("APP_BARCODE_READER_CONNECT_ERROR", resourceCulture);
            }
        }
        
        public static string APP_BARCODE_READER_CONNECT_ERROR_TOOLTIP {
            get {
                return ResourceManager.GetString("APP_BARCODE_READER_CONNECT_ERROR_TOOLTIP", resourceCulture);
            }
        }
        
        public static string APP_CAPSLOCK {
            get {
                return ResourceManager.GetString("APP_CAPSLOCK", resourceCulture);
            }
        }
        
        public static string APP_DEMO {
            get {
                return ResourceManager.GetString("APP_DEMO", resourceCulture);
            }
        }
        
        public static string APP_DEMO_ENDED {
            get {
                return ResourceManager.GetString("APP_DEMO_ENDED", resourceCulture);
            }
        }
        
        public static string APP_DEMO_ENDING {
            get {
                return ResourceManager.GetString("APP_DEMO_ENDING", resourceCulture);
            }
        }
        
        public static string APP_ERROR {
            get {
                return ResourceManager.GetString("APP_ERROR", resourceCulture);
            }
        }
        
        public static string APP_FISCAL_PRINTER_CONNECT_ERROR {
            get {
                return ResourceManager.GetString("APP_FISCAL_PRINTER_CONNECT_ERROR", resourceCulture);
            }
        }
        
        public static string APP_FISCAL_PRINTER_CONNECT_ERROR_TOOLTIP {
            get {
                return ResourceManager.GetString("APP_FISCAL_PRINTER_CONNECT_ERROR_TOOLTIP", resourceCulture);
            }
        }
        
        public static string APP_HELP_ERROR {
            get {
                return ResourceManager.GetString("APP_HELP_ERROR", resourceCulture);
            }
        }
        
        public static string APP_LOGIN {
            get {
                return ResourceManager.GetString("APP_LOGIN", resourceCulture);
            }
        }
        
        public static string APP_LOGIN_EMPTY_PWD {
            get {
                return ResourceManager.GetString("APP_LOGIN_EMPTY_PWD", resourceCulture);
            }
        }
        
        public static string APP_LOGIN_EMPTY_SYMBOL {
            get {
                return ResourceManager.GetString("APP_LOGIN_EMPTY_SYMBOL", resourceCulture);
            }
        }
        
        public static string APP_LOGIN_INVALID_SYMBOL_OR_PWD {
            get {
                return ResourceManager.GetString("APP_LOGIN_INVALID_SYMBOL_OR_PWD", resourceCulture);
            }
        }
        
        public static string APP_ORDER_PROGRAM {
            get {
                return ResourceManager.GetString("APP_ORDER_PROGRAM", resourceCulture);
            }
        }
        
        public static string APP_ORDER_TOOLTIP {
            get {
                return ResourceManager.GetString("APP_ORDER_TOOLTIP", resourceCulture);
            }
        }
        
        public static string APP_ORDER_UPDATES {
            get {
                return ResourceManager.GetString("APP_ORDER_UPDATES", resourceCulture);
            }
        }
        
        public static string APP_PASSWORD {
            get {
                return ResourceManager.GetString("APP_PASSWORD", resourceCulture);
            }
        }
        
        public static string APP_RUN_UPDATE {
            get {
                return ResourceManager.GetString("APP_RUN_UPDATE", resourceCulture);
            }
        }
        
        public static string APP_SHOW_CHANGELOG {
            get {
                return ResourceManager.GetString("APP_SHOW_CHANGELOG", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_BACKUP {
            get {
                return ResourceManager.GetString("APP_SPLASH_BACKUP", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_CONFIGURATION {
            get {
                return ResourceManager.GetString("APP_SPLASH_CONFIGURATION", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_DATABASE {
            get {
                return ResourceManager.GetString("APP_SPLASH_DATABASE", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_ENDING {
            get {
                return ResourceManager.GetString("APP_SPLASH_ENDING", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_ERROR {
            get {
                return ResourceManager.GetString("APP_SPLASH_ERROR", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_ERROR_DETAILS {
            get {
                return ResourceManager.GetString("APP_SPLASH_ERROR_DETAILS", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_LICENSE {
            get {
                return ResourceManager.GetString("APP_SPLASH_LICENSE", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_OPERATION {
            get {
                return ResourceManager.GetString("APP_SPLASH_OPERATION", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_REPAIR_QUESTION {
            get {
                return ResourceManager.GetString("APP_SPLASH_REPAIR_QUESTION", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_RUNNING {
            get {
                return ResourceManager.GetString("APP_SPLASH_RUNNING", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_START {
            get {
                return ResourceManager.GetString("APP_SPLASH_START", resourceCulture);
            }
        }
        
        public static string APP_SPLASH_UPDATES {
            get {
                return ResourceManager.GetString("APP_SPLASH_UPDATES", resourceCulture);
            }
        }
        
        public static string APP_START {
            get {
                return ResourceManager.GetString("APP_START", resourceCulture);
            }
        }
        
        public static string APP_UPDATE_INSTALLED {
            get {
                return ResourceManager.GetString("APP_UPDATE_INSTALLED", resourceCulture);
            }
        }
        
        public static string APP_UPDATES {
            get {
                return ResourceManager.GetString("APP_UPDATES", resourceCulture);
            }
        }
        
        public static string APP_UPDATES_ENDED {
            get {
                return ResourceManager.GetString("APP_UPDATES_ENDED", resourceCulture);
            }
        }
        
        public static string APP_UPDATES_ENDING {
            get {
                return ResourceManager.GetString("APP_UPDATES_ENDING", resourceCulture);
            }
        }
        
        public static string APP_VERSION {
            get {
                return ResourceManager.GetString("APP_VERSION", resourceCulture);
            }
        }
        
        public static string APP_WELCOME {
            get {
                return ResourceManager.GetString("APP_WELCOME", resourceCulture);
            }
        }
        
        public static string CMD_COMPANY_ADD {
            get {
                return ResourceManager.GetString("CMD_COMPANY_ADD", resourceCulture);
            }
        }
        
        public static string CMD_COMPANY_DEL {
            get {
                return ResourceManager.GetString("CMD_COMPANY_DEL", resourceCulture);
            }
        }
        
        public static string CMD_COMPANY_EDIT {
            get {
                return ResourceManager.GetString("CMD_COMPANY_EDIT", resourceCulture);
            }
        }
        
        public static string CMD_COMPANY_EDIT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_COMPANY_EDIT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_COMPANY_POS_ADD {
            get {
                return ResourceManager.GetString("CMD_COMPANY_POS_ADD", resourceCulture);
            }
        }
        
        public static string CMD_COMPANY_POS_ADD_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_COMPANY_POS_ADD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_COMPANY_POS_DEL {
            get {
                return ResourceManager.GetString("CMD_COMPANY_POS_DEL", resourceCulture);
            }
        }
        
        public static string CMD_COMPANY_POS_DEL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_COMPANY_POS_DEL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_COMPANY_POS_EDIT {
            get {
                return ResourceManager.GetString("CMD_COMPANY_POS_EDIT", resourceCulture);
            }
        }
        
        public static string CMD_COMPANY_POS_EDIT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_COMPANY_POS_EDIT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_ADD {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_ADD", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_ADD_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_ADD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_ANONIMIZE {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_ANONIMIZE", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_CHANGE_STATE {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_CHANGE_STATE", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_CHANGE_STATE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_CHANGE_STATE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_DEL {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_DEL", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_DEL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_DEL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_EDIT {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_EDIT", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_EDIT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_EDIT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_EXPORT {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_EXPORT_CSV {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_EXPORT_CSV", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_EXPORT_CSV_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_EXPORT_CSV_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_EXPORT_ITEM_XML {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_EXPORT_ITEM_XML", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_EXPORT_XML {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_EXPORT_XML", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_EXPORT_XML_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_EXPORT_XML_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_IMPORT_XML {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_IMPORT_XML", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_IMPORT_XML_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_IMPORT_XML_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_PRINT {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_PRINT_ITEM {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_PRINT_ITEM", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_PRINT_ITEMS {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_PRINT_ITEMS", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_PRINT_LABEL {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_PRINT_LABEL", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_PRINT_SMS {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_PRINT_SMS", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_UNUSED_DEL {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_UNUSED_DEL", resourceCulture);
            }
        }
        
        public static string CMD_CUSTOMERS_UNUSED_DEL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CUSTOMERS_UNUSED_DEL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_LOG_CLEAR {
            get {
                return ResourceManager.GetString("CMD_EVENTS_LOG_CLEAR", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_LOG_CLEAR_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_LOG_CLEAR_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_LOG_EXPORT {
            get {
                return ResourceManager.GetString("CMD_EVENTS_LOG_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_LOG_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_LOG_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_LOG_PRINT {
            get {
                return ResourceManager.GetString("CMD_EVENTS_LOG_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_LOG_PRINT_SUMMARY {
            get {
                return ResourceManager.GetString("CMD_EVENTS_LOG_PRINT_SUMMARY", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_LOG_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_LOG_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_LOG_PRINT_TOOLTIP_SUMMARY {
            get {
                return ResourceManager.GetString("CMD_EVENTS_LOG_PRINT_TOOLTIP_SUMMARY", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_ADD {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_ADD", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_ADD_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_ADD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_DEL {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_DEL", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_DEL_ALL {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_DEL_ALL", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_DEL_ALL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_DEL_ALL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_DEL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_DEL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_EDIT {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_EDIT", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_EDIT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_EDIT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_EXPORT {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_HISTORY_EXPORT {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_HISTORY_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_HISTORY_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_HISTORY_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_PRINT {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_SHOW_DETAILS {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_SHOW_DETAILS", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_SHOW_DETAILS_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_SHOW_DETAILS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_STATE {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_STATE", resourceCulture);
            }
        }
        
        public static string CMD_SCHEDULE_STATE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SCHEDULE_STATE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_EDIT {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_EDIT", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_EDIT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_EDIT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_EXPORT_XML {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_EXPORT_XML", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_EXPORT_XML_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_EXPORT_XML_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_IMPORT_XML {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_IMPORT_XML", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_IMPORT_XML_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_IMPORT_XML_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_ADD {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_ADD", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_ADD_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_ADD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_DEFAULT {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_DEFAULT", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_DEFAULT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_DEFAULT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_DEL {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_DEL", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_DEL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_DEL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_DISABLE {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_DISABLE", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_DISABLE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_DISABLE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_DUPLICATE {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_DUPLICATE", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_DUPLICATE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_DUPLICATE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_EDIT {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_EDIT", resourceCulture);
            }
        }
        
        public static string CMD_SETTINGS_SCHEMA_EDIT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_SETTINGS_SCHEMA_EDIT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_USERS_ADD {
            get {
                return ResourceManager.GetString("CMD_USERS_ADD", resourceCulture);
            }
        }
        
        public static string CMD_USERS_ADD_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_USERS_ADD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_USERS_BLOCK {
            get {
                return ResourceManager.GetString("CMD_USERS_BLOCK", resourceCulture);
            }
        }
        
        public static string CMD_USERS_BLOCK_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_USERS_BLOCK_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_USERS_DEL {
            get {
                return ResourceManager.GetString("CMD_USERS_DEL", resourceCulture);
            }
        }
        
        public static string CMD_USERS_DEL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_USERS_DEL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_USERS_EDIT {
            get {
                return ResourceManager.GetString("CMD_USERS_EDIT", resourceCulture);
            }
        }
        
        public static string CMD_USERS_EDIT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_USERS_EDIT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string COMMON_MORE {
            get {
                return ResourceManager.GetString("COMMON_MORE", resourceCulture);
            }
        }
        
        public static string COMPANY_ADDRESS {
            get {
                return ResourceManager.GetString("COMPANY_ADDRESS", resourceCulture);
            }
        }
        
        public static string COMPANY_BANK_ACCOUNT {
            get {
                return ResourceManager.GetString("COMPANY_BANK_ACCOUNT", resourceCulture);
            }
        }
        
        public static string COMPANY_DATA {
            get {
                return ResourceManager.GetString("COMPANY_DATA", resourceCulture);
            }
        }
        
        public static string COMPANY_EMAIL {
            get {
                return ResourceManager.GetString("COMPANY_EMAIL", resourceCulture);
            }
        }
        
        public static string COMPANY_HOURS {
            get {
                return ResourceManager.GetString("COMPANY_HOURS", resourceCulture);
            }
        }
        
        public static string COMPANY_INPUT_DATA {
            get {
                return ResourceManager.GetString("COMPANY_INPUT_DATA", resourceCulture);
            }
        }
        
        public static string COMPANY_INPUT_POS_DATA {
            get {
                return ResourceManager.GetString("COMPANY_INPUT_POS_DATA", resourceCulture);
            }
        }
        
        public static string COMPANY_INPUT_USER_DATA {
            get {
                return ResourceManager.GetString("COMPANY_INPUT_USER_DATA", resourceCulture);
            }
        }
        
        public static string COMPANY_MAIN {
            get {
                return ResourceManager.GetString("COMPANY_MAIN", resourceCulture);
            }
        }
        
        public static string COMPANY_OWNER {
            get {
                return ResourceManager.GetString("COMPANY_OWNER", resourceCulture);
            }
        }
        
        public static string COMPANY_PERMISSIONS_INFO {
            get {
                return ResourceManager.GetString("COMPANY_PERMISSIONS_INFO", resourceCulture);
            }
        }
        
        public static string COMPANY_PERMISSIONS_PROFILES {
            get {
                return ResourceManager.GetString("COMPANY_PERMISSIONS_PROFILES", resourceCulture);
            }
        }
        
        public static string COMPANY_PERMISSIONS_PROFILES_DELETE {
            get {
                return ResourceManager.GetString("COMPANY_PERMISSIONS_PROFILES_DELETE", resourceCulture);
            }
        }
        
        public static string COMPANY_PERMISSIONS_PROFILES_LOAD {
            get {
                return ResourceManager.GetString("COMPANY_PERMISSIONS_PROFILES_LOAD", resourceCulture);
            }
        }
        
        public static string COMPANY_PERMISSIONS_PROFILES_SAVE {
            get {
                return ResourceManager.GetString("COMPANY_PERMISSIONS_PROFILES_SAVE", resourceCulture);
            }
        }
        
        public static string COMPANY_PHONE {
            get {
                return ResourceManager.GetString("COMPANY_PHONE", resourceCulture);
            }
        }
        
        public static string COMPANY_POINT_NAME {
            get {
                return ResourceManager.GetString("COMPANY_POINT_NAME", resourceCulture);
            }
        }
        
        public static string COMPANY_POINT_SYMBOL {
            get {
                return ResourceManager.GetString("COMPANY_POINT_SYMBOL", resourceCulture);
            }
        }
        
        public static string COMPANY_POS_DATA {
            get {
                return ResourceManager.GetString("COMPANY_POS_DATA", resourceCulture);
            }
        }
        
        public static string COMPANY_POSES {
            get {
                return ResourceManager.GetString("COMPANY_POSES", resourceCulture);
            }
        }
        
        public static string COMPANY_PROXY {
            get {
                return ResourceManager.GetString("COMPANY_PROXY", resourceCulture);
            }
        }
        
        public static string COMPANY_REGISTRATION_NUMBER {
            get {
                return ResourceManager.GetString("COMPANY_REGISTRATION_NUMBER", resourceCulture);
            }
        }
        
        public static string COMPANY_SHORT_NAME {
            get {
                return ResourceManager.GetString("COMPANY_SHORT_NAME", resourceCulture);
            }
        }
        
        public static string COMPANY_SYMBOL {
            get {
                return ResourceManager.GetString("COMPANY_SYMBOL", resourceCulture);
            }
        }
        
        public static string COMPANY_TAX_DATA {
            get {
                return ResourceManager.GetString("COMPANY_TAX_DATA", resourceCulture);
            }
        }
        
        public static string COMPANY_USER_DATA {
            get {
                return ResourceManager.GetString("COMPANY_USER_DATA", resourceCulture);
            }
        }
        
        public static string COMPANY_USER_NAME {
            get {
                return ResourceManager.GetString("COMPANY_USER_NAME", resourceCulture);
            }
        }
        
        public static string COMPANY_USER_PASSWORD {
            get {
                return ResourceManager.GetString("COMPANY_USER_PASSWORD", resourceCulture);
            }
        }
        
        public static string COMPANY_USER_PASSWORD_REPEAT {
            get {
                return ResourceManager.GetString("COMPANY_USER_PASSWORD_REPEAT", resourceCulture);
            }
        }
        
        public static string COMPANY_USER_PERMISSIONS {
            get {
                return ResourceManager.GetString("COMPANY_USER_PERMISSIONS", resourceCulture);
            }
        }
        
        public static string COMPANY_USER_POINT_PERMISSION {
            get {
                return ResourceManager.GetString("COMPANY_USER_POINT_PERMISSION", resourceCulture);
            }
        }
        
        public static string COMPANY_USER_SIGNATURE {
            get {
                return ResourceManager.GetString("COMPANY_USER_SIGNATURE", resourceCulture);
            }
        }
        
        public static string COMPANY_USER_SIGNATURE_INFO {
            get {
                return ResourceManager.GetString("COMPANY_USER_SIGNATURE_INFO", resourceCulture);
            }
        }
        
        public static string COMPANY_USER_SYMBOL {
            get {
                return ResourceManager.GetString("COMPANY_USER_SYMBOL", resourceCulture);
            }
        }
        
        public static string COMPANY_USERS {
            get {
                return ResourceManager.GetString("COMPANY_USERS", resourceCulture);
            }
        }
        
        public static string COMPANY_VAT_PAYER {
            get {
                return ResourceManager.GetString("COMPANY_VAT_PAYER", resourceCulture);
            }
        }
        
        public static string COMPANY_WWW {
            get {
                return ResourceManager.GetString("COMPANY_WWW", resourceCulture);
            }
        }
        
        public static string CUSTOMER {
            get {
                return ResourceManager.GetString("CUSTOMER", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDITIONAL_DATA_CONFIG {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDITIONAL_DATA_CONFIG", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDITIONAL_DATA_CONFIG2 {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDITIONAL_DATA_CONFIG2", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDITIONAL_DATA_CONFIG3 {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDITIONAL_DATA_CONFIG3", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDITIONAL_DATA_NONE {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDITIONAL_DATA_NONE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDITIONAL_INFO {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDITIONAL_INFO", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDITIONAL_INFO_HEADER {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDITIONAL_INFO_HEADER", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDRESS {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDRESS", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDRESS_CITY {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDRESS_CITY", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDRESS_COMMUNE {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDRESS_COMMUNE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDRESS_COUNTY {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDRESS_COUNTY", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDRESS_POSTCODE {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDRESS_POSTCODE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDRESS_POSTOFFICE {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDRESS_POSTOFFICE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDRESS_STREET {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDRESS_STREET", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDRESS_STREET_NO {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDRESS_STREET_NO", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDRESS_STREET_NO_TOOLTIP {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDRESS_STREET_NO_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CUSTOMER_ADDRESS_VOIVODOSHIP {
            get {
                return ResourceManager.GetString("CUSTOMER_ADDRESS_VOIVODOSHIP", resourceCulture);
            }
        }
        
        public static string CUSTOMER_AUTHORIZE_DATA_ACCESS {
            get {
                return ResourceManager.GetString("CUSTOMER_AUTHORIZE_DATA_ACCESS", resourceCulture);
            }
        }
        
        public static string CUSTOMER_BANK_ACCOUNT {
            get {
                return ResourceManager.GetString("CUSTOMER_BANK_ACCOUNT", resourceCulture);
            }
        }
        
        public static string CUSTOMER_BANK_NAME {
            get {
                return ResourceManager.GetString("CUSTOMER_BANK_NAME", resourceCulture);
            }
        }
        
        public static string CUSTOMER_BIR_SEARCH_TOOLTIP {
            get {
                return ResourceManager.GetString("CUSTOMER_BIR_SEARCH_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CUSTOMER_BLOCKED {
            get {
                return ResourceManager.GetString("CUSTOMER_BLOCKED", resourceCulture);
            }
        }
        
        public static string CUSTOMER_CHANGE_STATE {
            get {
                return ResourceManager.GetString("CUSTOMER_CHANGE_STATE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_COMPANY {
            get {
                return ResourceManager.GetString("CUSTOMER_COMPANY", resourceCulture);
            }
        }
        
        public static string CUSTOMER_COMPANY2 {
            get {
                return ResourceManager.GetString("CUSTOMER_COMPANY2", resourceCulture);
            }
        }
        
        public static string CUSTOMER_CONTACT {
            get {
                return ResourceManager.GetString("CUSTOMER_CONTACT", resourceCulture);
            }
        }
        
        public static string CUSTOMER_CORESPONDENCE {
            get {
                return ResourceManager.GetString("CUSTOMER_CORESPONDENCE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_CORESPONDENCE_INPUT {
            get {
                return ResourceManager.GetString("CUSTOMER_CORESPONDENCE_INPUT", resourceCulture);
            }
        }
        
        public static string CUSTOMER_CORESPONDENCE_SHORT {
            get {
                return ResourceManager.GetString("CUSTOMER_CORESPONDENCE_SHORT", resourceCulture);
            }
        }
        
        public static string CUSTOMER_DATA {
            get {
                return ResourceManager.GetString("CUSTOMER_DATA", resourceCulture);
            }
        }
        
        public static string CUSTOMER_DETAILS {
            get {
                return ResourceManager.GetString("CUSTOMER_DETAILS", resourceCulture);
            }
        }
        
        public static string CUSTOMER_DETAILS_HIDE {
            get {
                return ResourceManager.GetString("CUSTOMER_DETAILS_HIDE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_DETAILS_SHOW {
            get {
                return ResourceManager.GetString("CUSTOMER_DETAILS_SHOW", resourceCulture);
            }
        }
        
        public static string CUSTOMER_DOC_NO {
            get {
                return ResourceManager.GetString("CUSTOMER_DOC_NO", resourceCulture);
            }
        }
        
        public static string CUSTOMER_DOC_TYPE {
            get {
                return ResourceManager.GetString("CUSTOMER_DOC_TYPE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_DURATION_OF_CONTRACT {
            get {
                return ResourceManager.GetString("CUSTOMER_DURATION_OF_CONTRACT", resourceCulture);
            }
        }
        
        public static string CUSTOMER_EDIT_DATA {
            get {
                return ResourceManager.GetString("CUSTOMER_EDIT_DATA", resourceCulture);
            }
        }
        
        public static string CUSTOMER_EMAIL {
            get {
                return ResourceManager.GetString("CUSTOMER_EMAIL", resourceCulture);
            }
        }
        
        public static string CUSTOMER_EMPLOYER_ADDRESS {
            get {
                return ResourceManager.GetString("CUSTOMER_EMPLOYER_ADDRESS", resourceCulture);
            }
        }
        
        public static string CUSTOMER_EMPLOYER_MORE_INFO {
            get {
                return ResourceManager.GetString("CUSTOMER_EMPLOYER_MORE_INFO", resourceCulture);
            }
        }
        
        public static string CUSTOMER_EMPLOYER_NAME {
            get {
                return ResourceManager.GetString("CUSTOMER_EMPLOYER_NAME", resourceCulture);
            }
        }
        
        public static string CUSTOMER_FAMILY_NAME {
            get {
                return ResourceManager.GetString("CUSTOMER_FAMILY_NAME", resourceCulture);
            }
        }
        
        public static string CUSTOMER_FILTER_TITLE {
            get {
                return ResourceManager.GetString("CUSTOMER_FILTER_TITLE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_FILTER_TITLE_LONG {
            get {
                return ResourceManager.GetString("CUSTOMER_FILTER_TITLE_LONG", resourceCulture);
            }
        }
        
        public static string CUSTOMER_FIRSTNAME {
            get {
                return ResourceManager.GetString("CUSTOMER_FIRSTNAME", resourceCulture);
            }
        }
        
        public static string CUSTOMER_FORM_OF_EMPLOYMENT {
            get {
                return ResourceManager.GetString("CUSTOMER_FORM_OF_EMPLOYMENT", resourceCulture);
            }
        }
        
        public static string CUSTOMER_GIODO {
            get {
                return ResourceManager.GetString("CUSTOMER_GIODO", resourceCulture);
            }
        }
        
        public static string CUSTOMER_GIODO_INPUT {
            get {
                return ResourceManager.GetString("CUSTOMER_GIODO_INPUT", resourceCulture);
            }
        }
        
        public static string CUSTOMER_GIODO_MODIFY {
            get {
                return ResourceManager.GetString("CUSTOMER_GIODO_MODIFY", resourceCulture);
            }
        }
        
        public static string CUSTOMER_GIODO2 {
            get {
                return ResourceManager.GetString("CUSTOMER_GIODO2", resourceCulture);
            }
        }
        
        public static string CUSTOMER_IDENTITY_DOC {
            get {
                return ResourceManager.GetString("CUSTOMER_IDENTITY_DOC", resourceCulture);
            }
        }
        
        public static string CUSTOMER_INPUT_DATA {
            get {
                return ResourceManager.GetString("CUSTOMER_INPUT_DATA", resourceCulture);
            }
        }
        
        public static string CUSTOMER_INPUT_EMPLOYER {
            get {
                return ResourceManager.GetString("CUSTOMER_INPUT_EMPLOYER", resourceCulture);
            }
        }
        
        public static string CUSTOMER_LASTNAME {
            get {
                return ResourceManager.GetString("CUSTOMER_LASTNAME", resourceCulture);
            }
        }
        
        public static string CUSTOMER_LOANS {
            get {
                return ResourceManager.GetString("CUSTOMER_LOANS", resourceCulture);
            }
        }
        
        public static string CUSTOMER_MORE_DATA {
            get {
                return ResourceManager.GetString("CUSTOMER_MORE_DATA", resourceCulture);
            }
        }
        
        public static string CUSTOMER_NAME {
            get {
                return ResourceManager.GetString("CUSTOMER_NAME", resourceCulture);
            }
        }
        
        public static string CUSTOMER_NAME2 {
            get {
                return ResourceManager.GetString("CUSTOMER_NAME2", resourceCulture);
            }
        }
        
        public static string CUSTOMER_NIP {
            get {
                return ResourceManager.GetString("CUSTOMER_NIP", resourceCulture);
            }
        }
        
        public static string CUSTOMER_NORMAL {
            get {
                return ResourceManager.GetString("CUSTOMER_NORMAL", resourceCulture);
            }
        }
        
        public static string CUSTOMER_OTHER_INFORMATION {
            get {
                return ResourceManager.GetString("CUSTOMER_OTHER_INFORMATION", resourceCulture);
            }
        }
        
        public static string CUSTOMER_OTHERS {
            get {
                return ResourceManager.GetString("CUSTOMER_OTHERS", resourceCulture);
            }
        }
        
        public static string CUSTOMER_OTHERS_CONTRACTS {
            get {
                return ResourceManager.GetString("CUSTOMER_OTHERS_CONTRACTS", resourceCulture);
            }
        }
        
        public static string CUSTOMER_PERSON {
            get {
                return ResourceManager.GetString("CUSTOMER_PERSON", resourceCulture);
            }
        }
        
        public static string CUSTOMER_PERSONAL_DATA {
            get {
                return ResourceManager.GetString("CUSTOMER_PERSONAL_DATA", resourceCulture);
            }
        }
        
        public static string CUSTOMER_PESEL {
            get {
                return ResourceManager.GetString("CUSTOMER_PESEL", resourceCulture);
            }
        }
        
        public static string CUSTOMER_PESEL_REGON {
            get {
                return ResourceManager.GetString("CUSTOMER_PESEL_REGON", resourceCulture);
            }
        }
        
        public static string CUSTOMER_PHONE {
            get {
                return ResourceManager.GetString("CUSTOMER_PHONE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_PLENINPOTENTIARY {
            get {
                return ResourceManager.GetString("CUSTOMER_PLENINPOTENTIARY", resourceCulture);
            }
        }
        
        public static string CUSTOMER_PURCHASES {
            get {
                return ResourceManager.GetString("CUSTOMER_PURCHASES", resourceCulture);
            }
        }
        
        public static string CUSTOMER_REGON {
            get {
                return ResourceManager.GetString("CUSTOMER_REGON", resourceCulture);
            }
        }
        
        public static string CUSTOMER_RELIABLE {
            get {
                return ResourceManager.GetString("CUSTOMER_RELIABLE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_REMARKS {
            get {
                return ResourceManager.GetString("CUSTOMER_REMARKS", resourceCulture);
            }
        }
        
        public static string CUSTOMER_SALARY {
            get {
                return ResourceManager.GetString("CUSTOMER_SALARY", resourceCulture);
            }
        }
        
        public static string CUSTOMER_SALES {
            get {
                return ResourceManager.GetString("CUSTOMER_SALES", resourceCulture);
            }
        }
        
        public static string CUSTOMER_SEARCH_EMPLOYER {
            get {
                return ResourceManager.GetString("CUSTOMER_SEARCH_EMPLOYER", resourceCulture);
            }
        }
        
        public static string CUSTOMER_SKIP_NUMBER_VERIFICATION {
            get {
                return ResourceManager.GetString("CUSTOMER_SKIP_NUMBER_VERIFICATION", resourceCulture);
            }
        }
        
        public static string CUSTOMER_SMS_CONSENT {
            get {
                return ResourceManager.GetString("CUSTOMER_SMS_CONSENT", resourceCulture);
            }
        }
        
        public static string CUSTOMER_SOURCE_OF_INCOME {
            get {
                return ResourceManager.GetString("CUSTOMER_SOURCE_OF_INCOME", resourceCulture);
            }
        }
        
        public static string CUSTOMER_STATUS {
            get {
                return ResourceManager.GetString("CUSTOMER_STATUS", resourceCulture);
            }
        }
        
        public static string CUSTOMER_TAX_OFFICE {
            get {
                return ResourceManager.GetString("CUSTOMER_TAX_OFFICE", resourceCulture);
            }
        }
        
        public static string CUSTOMER_UNRELIABLE {
            get {
                return ResourceManager.GetString("CUSTOMER_UNRELIABLE", resourceCulture);
            }
        }
        
        public static string CUSTOMERS_EXPORT_XML_ERROR {
            get {
                return ResourceManager.GetString("CUSTOMERS_EXPORT_XML_ERROR", resourceCulture);
            }
        }
        
        public static string CUSTOMERS_IMPORT_XML_CONFIRMATION {
            get {
                return ResourceManager.GetString("CUSTOMERS_IMPORT_XML_CONFIRMATION", resourceCulture);
            }
        }
        
        public static string CUSTOMERS_IMPORT_XML_ERROR {
            get {
                return ResourceManager.GetString("CUSTOMERS_IMPORT_XML_ERROR", resourceCulture);
            }
        }
        
        public static string CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA {
            get {
                return ResourceManager.GetString("CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA", resourceCulture);
            }
        }
        
        public static string DATABASE_ARCHIVE {
            get {
                return ResourceManager.GetString("DATABASE_ARCHIVE", resourceCulture);
            }
        }
        
        public static string DATABASE_ARCHIVE_ACTION {
            get {
                return ResourceManager.GetString("DATABASE_ARCHIVE_ACTION", resourceCulture);
            }
        }
        
        public static string DATABASE_ARCHIVE_DESCRIPTION {
            get {
                return ResourceManager.GetString("DATABASE_ARCHIVE_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string DATABASE_ARCHIVE_DESCRIPTION2 {
            get {
                return ResourceManager.GetString("DATABASE_ARCHIVE_DESCRIPTION2", resourceCulture);
            }
        }
        
        public static string DATABASE_ARCHIVE_ERROR {
            get {
                return ResourceManager.GetString("DATABASE_ARCHIVE_ERROR", resourceCulture);
            }
        }
        
        public static string DATABASE_ARCHIVE_HEADER {
            get {
                return ResourceManager.GetString("DATABASE_ARCHIVE_HEADER", resourceCulture);
            }
        }
        
        public static string DATABASE_ARCHIVE_SUCCESS {
            get {
                return ResourceManager.GetString("DATABASE_ARCHIVE_SUCCESS", resourceCulture);
            }
        }
        
        public static string DATABASE_BACKUP {
            get {
                return ResourceManager.GetString("DATABASE_BACKUP", resourceCulture);
            }
        }
        
        public static string DATABASE_BACKUP_ACTION {
            get {
                return ResourceManager.GetString("DATABASE_BACKUP_ACTION", resourceCulture);
            }
        }
        
        public static string DATABASE_BACKUP_DESCRIPTION {
            get {
                return ResourceManager.GetString("DATABASE_BACKUP_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string DATABASE_BACKUP_DESCRIPTION2 {
            get {
                return ResourceManager.GetString("DATABASE_BACKUP_DESCRIPTION2", resourceCulture);
            }
        }
        
        public static string DATABASE_BACKUP_DESCRIPTION3 {
            get {
                return ResourceManager.GetString("DATABASE_BACKUP_DESCRIPTION3", resourceCulture);
            }
        }
        
        public static string DATABASE_BACKUP_DESCRIPTION4 {
            get {
                return ResourceManager.GetString("DATABASE_BACKUP_DESCRIPTION4", resourceCulture);
            }
        }
        
        public static string DATABASE_BACKUP_ERROR {
            get {
                return ResourceManager.GetString("DATABASE_BACKUP_ERROR", resourceCulture);
            }
        }
        
        public static string DATABASE_BACKUP_HEADER {
            get {
                return ResourceManager.GetString("DATABASE_BACKUP_HEADER", resourceCulture);
            }
        }
        
        public static string DATABASE_BACKUP_LAST_BACKUP {
            get {
                return ResourceManager.GetString("DATABASE_BACKUP_LAST_BACKUP", resourceCulture);
            }
        }
        
        public static string DATABASE_BACKUP_LOCALIZATION {
            get {
                return ResourceManager.GetString("DATABASE_BACKUP_LOCALIZATION", resourceCulture);
            }
        }
        
        public static string DATABASE_BACKUP_SUCCESS {
            get {
                return ResourceManager.GetString("DATABASE_BACKUP_SUCCESS", resourceCulture);
            }
        }
        
        public static string DATABASE_CREATE_NEW {
            get {
                return ResourceManager.GetString("DATABASE_CREATE_NEW", resourceCulture);
            }
        }
        
        public static string DATABASE_CREATE_NEW_ACTION {
            get {
                return ResourceManager.GetString("DATABASE_CREATE_NEW_ACTION", resourceCulture);
            }
        }
        
        public static string DATABASE_CREATE_NEW_CONFIRMATION {
            get {
                return ResourceManager.GetString("DATABASE_CREATE_NEW_CONFIRMATION", resourceCulture);
            }
        }
        
        public static string DATABASE_CREATE_NEW_DESCRIPTION {
            get {
                return ResourceManager.GetString("DATABASE_CREATE_NEW_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string DATABASE_CREATE_NEW_DESCRIPTION2 {
            get {
                return ResourceManager.GetString("DATABASE_CREATE_NEW_DESCRIPTION2", resourceCulture);
            }
        }
        
        public static string DATABASE_CREATE_NEW_ERROR {
            get {
                return ResourceManager.GetString("DATABASE_CREATE_NEW_ERROR", resourceCulture);
            }
        }
        
        public static string DATABASE_CREATE_NEW_HEADER {
            get {
                return ResourceManager.GetString("DATABASE_CREATE_NEW_HEADER", resourceCulture);
            }
        }
        
        public static string DATABASE_REBUILD_INDEXES {
            get {
                return ResourceManager.GetString("DATABASE_REBUILD_INDEXES", resourceCulture);
            }
        }
        
        public static string DATABASE_REBUILD_INDEXES_ACTION {
            get {
                return ResourceManager.GetString("DATABASE_REBUILD_INDEXES_ACTION", resourceCulture);
            }
        }
        
        public static string DATABASE_REBUILD_INDEXES_DESCRIPTION {
            get {
                return ResourceManager.GetString("DATABASE_REBUILD_INDEXES_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string DATABASE_REBUILD_INDEXES_DESCRIPTION2 {
            get {
                return ResourceManager.GetString("DATABASE_REBUILD_INDEXES_DESCRIPTION2", resourceCulture);
            }
        }
        
        public static string DATABASE_REBUILD_INDEXES_ERROR {
            get {
                return ResourceManager.GetString("DATABASE_REBUILD_INDEXES_ERROR", resourceCulture);
            }
        }
        
        public static string DATABASE_REBUILD_INDEXES_HEADER {
            get {
                return ResourceManager.GetString("DATABASE_REBUILD_INDEXES_HEADER", resourceCulture);
            }
        }
        
        public static string DATABASE_REBUILD_INDEXES_SUCCESS {
            get {
                return ResourceManager.GetString("DATABASE_REBUILD_INDEXES_SUCCESS", resourceCulture);
            }
        }
        
        public static string DATABASE_RESTORE {
            get {
                return ResourceManager.GetString("DATABASE_RESTORE", resourceCulture);
            }
        }
        
        public static string DATABASE_RESTORE_ACTION {
            get {
                return ResourceManager.GetString("DATABASE_RESTORE_ACTION", resourceCulture);
            }
        }
        
        public static string DATABASE_RESTORE_ARCHIVE_FILE {
            get {
                return ResourceManager.GetString("DATABASE_RESTORE_ARCHIVE_FILE", resourceCulture);
            }
        }
        
        public static string DATABASE_RESTORE_BACKUP_FILE {
            get {
                return ResourceManager.GetString("DATABASE_RESTORE_BACKUP_FILE", resourceCulture);
            }
        }
        
        public static string DATABASE_RESTORE_CONFIRMATION {
            get {
                return ResourceManager.GetString("DATABASE_RESTORE_CONFIRMATION", resourceCulture);
            }
        }
        
        public static string DATABASE_RESTORE_DESCRIPTION {
            get {
                return ResourceManager.GetString("DATABASE_RESTORE_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string DATABASE_RESTORE_DESCRIPTION2 {
            get {
                return ResourceManager.GetString("DATABASE_RESTORE_DESCRIPTION2", resourceCulture);
            }
        }
        
        public static string DATABASE_RESTORE_ERROR {
            get {
                return ResourceManager.GetString("DATABASE_RESTORE_ERROR", resourceCulture);
            }
        }
        
        public static string DATABASE_RESTORE_HEADER {
            get {
                return ResourceManager.GetString("DATABASE_RESTORE_HEADER", resourceCulture);
            }
        }
        
        public static string DATE {
            get {
                return ResourceManager.GetString("DATE", resourceCulture);
            }
        }
        
        public static string DIALOG_CONFIRMATION {
            get {
                return ResourceManager.GetString("DIALOG_CONFIRMATION", resourceCulture);
            }
        }
        
        public static string DIALOG_ERROR_DETAILS {
            get {
                return ResourceManager.GetString("DIALOG_ERROR_DETAILS", resourceCulture);
            }
        }
        
        public static string DIALOG_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("DIALOG_ERROR_MESSAGE", resourceCulture);
            }
        }
        
        public static string DIALOG_FOOTER_CANCEL {
            get {
                return ResourceManager.GetString("DIALOG_FOOTER_CANCEL", resourceCulture);
            }
        }
        
        public static string DIALOG_FOOTER_CLOSE {
            get {
                return ResourceManager.GetString("DIALOG_FOOTER_CLOSE", resourceCulture);
            }
        }
        
        public static string DIALOG_FOOTER_NEXT {
            get {
                return ResourceManager.GetString("DIALOG_FOOTER_NEXT", resourceCulture);
            }
        }
        
        public static string DIALOG_FOOTER_NO {
            get {
                return ResourceManager.GetString("DIALOG_FOOTER_NO", resourceCulture);
            }
        }
        
        public static string DIALOG_FOOTER_PREV {
            get {
                return ResourceManager.GetString("DIALOG_FOOTER_PREV", resourceCulture);
            }
        }
        
        public static string DIALOG_FOOTER_SAVE {
            get {
                return ResourceManager.GetString("DIALOG_FOOTER_SAVE", resourceCulture);
            }
        }
        
        public static string DIALOG_FOOTER_YES {
            get {
                return ResourceManager.GetString("DIALOG_FOOTER_YES", resourceCulture);
            }
        }
        
        public static string DIALOG_MESSAGE {
            get {
                return ResourceManager.GetString("DIALOG_MESSAGE", resourceCulture);
            }
        }
        
        public static string DIALOG_VALIDATION_CONTINUE {
            get {
                return ResourceManager.GetString("DIALOG_VALIDATION_CONTINUE", resourceCulture);
            }
        }
        
        public static string FILTER_TEXT_INFO {
            get {
                return ResourceManager.GetString("FILTER_TEXT_INFO", resourceCulture);
            }
        }
        
        public static string FROM_DATE {
            get {
                return ResourceManager.GetString("FROM_DATE", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_CLEAR {
            get {
                return ResourceManager.GetString("MODULE_FILTER_CLEAR", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_CLEAR_AND_REFRESH {
            get {
                return ResourceManager.GetString("MODULE_FILTER_CLEAR_AND_REFRESH", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_PERIOD_CURRENT_MONTH {
            get {
                return ResourceManager.GetString("MODULE_FILTER_PERIOD_CURRENT_MONTH", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_PERIOD_CURRENT_QUARTER {
            get {
                return ResourceManager.GetString("MODULE_FILTER_PERIOD_CURRENT_QUARTER", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_PERIOD_CURRENT_WEEK {
            get {
                return ResourceManager.GetString("MODULE_FILTER_PERIOD_CURRENT_WEEK", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_PERIOD_CURRENT_YEAR {
            get {
                return ResourceManager.GetString("MODULE_FILTER_PERIOD_CURRENT_YEAR", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_PERIOD_NONE {
            get {
                return ResourceManager.GetString("MODULE_FILTER_PERIOD_NONE", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_PERIOD_PREV_MONTH {
            get {
                return ResourceManager.GetString("MODULE_FILTER_PERIOD_PREV_MONTH", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_PERIOD_PREV_QUARTER {
            get {
                return ResourceManager.GetString("MODULE_FILTER_PERIOD_PREV_QUARTER", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_PERIOD_PREV_WEEK {
            get {
                return ResourceManager.GetString("MODULE_FILTER_PERIOD_PREV_WEEK", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_PERIOD_PREV_YEAR {
            get {
                return ResourceManager.GetString("MODULE_FILTER_PERIOD_PREV_YEAR", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_PERIOD_TODAY {
            get {
                return ResourceManager.GetString("MODULE_FILTER_PERIOD_TODAY", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_PERIOD_YESTERDAY {
            get {
                return ResourceManager.GetString("MODULE_FILTER_PERIOD_YESTERDAY", resourceCulture);
            }
        }
        
        public static string MODULE_FILTER_REFRESH {
            get {
                return ResourceManager.GetString("MODULE_FILTER_REFRESH", resourceCulture);
            }
        }
        
        public static string MODULE_LIST_EXPORT_CONFIRMATION {
            get {
                return ResourceManager.GetString("MODULE_LIST_EXPORT_CONFIRMATION", resourceCulture);
            }
        }
        
        public static string MODULE_LIST_EXPORT_ERROR {
            get {
                return ResourceManager.GetString("MODULE_LIST_EXPORT_ERROR", resourceCulture);
            }
        }
        
        public static string MODULE_LIST_EXPORT_MESSAGE {
            get {
                return ResourceManager.GetString("MODULE_LIST_EXPORT_MESSAGE", resourceCulture);
            }
        }
        
        public static string MODULE_LIST_ITEMS_COUNT {
            get {
                return ResourceManager.GetString("MODULE_LIST_ITEMS_COUNT", resourceCulture);
            }
        }
        
        public static string MODULE_OPERATIONS {
            get {
                return ResourceManager.GetString("MODULE_OPERATIONS", resourceCulture);
            }
        }
        
        public static string OPEARTION_DESCRIPTION {
            get {
                return ResourceManager.GetString("OPEARTION_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string OPERATION_DATE {
            get {
                return ResourceManager.GetString("OPERATION_DATE", resourceCulture);
            }
        }
        
        public static string OPERATION_DESC {
            get {
                return ResourceManager.GetString("OPERATION_DESC", resourceCulture);
            }
        }
        
        public static string OPERATION_HSTORY_HEADER {
            get {
                return ResourceManager.GetString("OPERATION_HSTORY_HEADER", resourceCulture);
            }
        }
        
        public static string OPERATION_HSTORY_HEADER_FILTER {
            get {
                return ResourceManager.GetString("OPERATION_HSTORY_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string OPERATION_TYPE {
            get {
                return ResourceManager.GetString("OPERATION_TYPE", resourceCulture);
            }
        }
        
        public static string PERIOD_APPLY {
            get {
                return ResourceManager.GetString("PERIOD_APPLY", resourceCulture);
            }
        }
        
        public static string PERMISSIONS_PROFILES {
            get {
                return ResourceManager.GetString("PERMISSIONS_PROFILES", resourceCulture);
            }
        }
        
        public static string PERMISSIONS_PROFILES_INFO {
            get {
                return ResourceManager.GetString("PERMISSIONS_PROFILES_INFO", resourceCulture);
            }
        }
        
        public static string PERMISSIONS_PROFILES_NAME {
            get {
                return ResourceManager.GetString("PERMISSIONS_PROFILES_NAME", resourceCulture);
            }
        }
        
        public static string PLEASE_WAIT {
            get {
                return ResourceManager.GetString("PLEASE_WAIT", resourceCulture);
            }
        }
        
        public static string SCHEDULE_ACTION_DATE {
            get {
                return ResourceManager.GetString("SCHEDULE_ACTION_DATE", resourceCulture);
            }
        }
        
        public static string SCHEDULE_APPLY_TO {
            get {
                return ResourceManager.GetString("SCHEDULE_APPLY_TO", resourceCulture);
            }
        }
        
        public static string SCHEDULE_DESCRIPTION {
            get {
                return ResourceManager.GetString("SCHEDULE_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string SCHEDULE_HEADER {
            get {
                return ResourceManager.GetString("SCHEDULE_HEADER", resourceCulture);
            }
        }
        
        public static string SCHEDULE_HEADER_FILTER {
            get {
                return ResourceManager.GetString("SCHEDULE_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string SCHEDULE_HISTORY_HEADER {
            get {
                return ResourceManager.GetString("SCHEDULE_HISTORY_HEADER", resourceCulture);
            }
        }
        
        public static string SCHEDULE_HISTORY_HEADER_FILTER {
            get {
                return ResourceManager.GetString("SCHEDULE_HISTORY_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string SCHEDULE_REFER_TO {
            get {
                return ResourceManager.GetString("SCHEDULE_REFER_TO", resourceCulture);
            }
        }
        
        public static string SCHEDULE_REGISTERED {
            get {
                return ResourceManager.GetString("SCHEDULE_REGISTERED", resourceCulture);
            }
        }
        
        public static string SCHEDULE_STATUS {
            get {
                return ResourceManager.GetString("SCHEDULE_STATUS", resourceCulture);
            }
        }
        
        public static string SCHEDULE_USER {
            get {
                return ResourceManager.GetString("SCHEDULE_USER", resourceCulture);
            }
        }
        
        public static string SCHEME_APPLY {
            get {
                return ResourceManager.GetString("SCHEME_APPLY", resourceCulture);
            }
        }
        
        public static string SCHEME_APPLY_TO {
            get {
                return ResourceManager.GetString("SCHEME_APPLY_TO", resourceCulture);
            }
        }
        
        public static string SCHEME_DEFAULT {
            get {
                return ResourceManager.GetString("SCHEME_DEFAULT", resourceCulture);
            }
        }
        
        public static string SCHEME_ENABLED {
            get {
                return ResourceManager.GetString("SCHEME_ENABLED", resourceCulture);
            }
        }
        
        public static string SCHEME_INTERNAL {
            get {
                return ResourceManager.GetString("SCHEME_INTERNAL", resourceCulture);
            }
        }
        
        public static string SCHEME_NAME {
            get {
                return ResourceManager.GetString("SCHEME_NAME", resourceCulture);
            }
        }
        
        public static string SCHEME_NUMBERING {
            get {
                return ResourceManager.GetString("SCHEME_NUMBERING", resourceCulture);
            }
        }
        
        public static string SCHEME_STATE {
            get {
                return ResourceManager.GetString("SCHEME_STATE", resourceCulture);
            }
        }
        
        public static string SETTING_DESCRIPTION {
            get {
                return ResourceManager.GetString("SETTING_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string SETTING_VALUE {
            get {
                return ResourceManager.GetString("SETTING_VALUE", resourceCulture);
            }
        }
        
        public static string SETTINGS_CHANGE_DATA {
            get {
                return ResourceManager.GetString("SETTINGS_CHANGE_DATA", resourceCulture);
            }
        }
        
        public static string SETTINGS_DATA {
            get {
                return ResourceManager.GetString("SETTINGS_DATA", resourceCulture);
            }
        }
        
        public static string SETTINGS_IMPORT_XML_ERROR {
            get {
                return ResourceManager.GetString("SETTINGS_IMPORT_XML_ERROR", resourceCulture);
            }
        }
        
        public static string SETTINGS_NAME {
            get {
                return ResourceManager.GetString("SETTINGS_NAME", resourceCulture);
            }
        }
        
        public static string SETTINGS_VALUE {
            get {
                return ResourceManager.GetString("SETTINGS_VALUE", resourceCulture);
            }
        }
        
        public static string TO_DATE {
            get {
                return ResourceManager.GetString("TO_DATE", resourceCulture);
            }
        }
        
        public static string USER {
            get {
                return ResourceManager.GetString("USER", resourceCulture);
            }
        }
        
        public static string USER_BLOCKED {
            get {
                return ResourceManager.GetString("USER_BLOCKED", resourceCulture);
            }
        }
    }
}
