namespace Ellenia.Pawnshop.Gui.Properties {

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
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
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ellenia.Pawnshop.Gui.Properties.Resources", typeof(Resources).Assembly);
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
        
        public static string ACCORDING_TO_DAY_OF_WEEK {
            get {
                return ResourceManager.GetString("ACCORDING_TO_DAY_OF_WEEK", resourceCulture);
            }
        }
        
        public static string ACCORDING_TO_HOURS {
            get {
                return ResourceManager.GetString("ACCORDING_TO_HOURS", resourceCulture);
            }
        }
        
        public static string ACCORDING_TO_STATE {
            get {
                return ResourceManager.GetString("ACCORDING_TO_STATE", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_ADDRESS {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_ADDRESS", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_CANCEL_COUNT {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_CANCEL_COUNT", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_CANCEL_PROFIT {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_CANCEL_PROFIT", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_CANCEL_VALUE {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_CANCEL_VALUE", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_CASHSTATE {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_CASHSTATE", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_CONTRACT_COUNT {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_CONTRACT_COUNT", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_CONTRACT_VALUE {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_CONTRACT_VALUE", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_CURRENT_COUNT {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_CURRENT_COUNT", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_CURRENT_VALUE {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_CURRENT_VALUE", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_OVERDUE_COUNT {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_OVERDUE_COUNT", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_OVERDUE_VALUE {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_OVERDUE_VALUE", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_PROLONG_COUNT {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_PROLONG_COUNT", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_PROLONG_PROFIT {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_PROLONG_PROFIT", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_PROLONG_RETURNS {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_PROLONG_RETURNS", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_PROLONG_VALUE {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_PROLONG_VALUE", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_STORE_GOLD {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_STORE_GOLD", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_STORE_GOLD_PROFIT {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_STORE_GOLD_PROFIT", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_STORE_GOLD_PURCHASE {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_STORE_GOLD_PURCHASE", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_STORE_OTHERS {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_STORE_OTHERS", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_STORE_OTHERS_PROFIT {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_STORE_OTHERS_PROFIT", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_STORE_OTHERS_PURCHASE {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_STORE_OTHERS_PURCHASE", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_STORE_SILVER {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_STORE_SILVER", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_STORE_SILVER_PROFIT {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_STORE_SILVER_PROFIT", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_STORE_SILVER_PURCHASE {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_STORE_SILVER_PURCHASE", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_SYMBOL {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_SYMBOL", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_TOTAL {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_TOTAL", resourceCulture);
            }
        }
        
        public static string ACOUNTING_POINT_TOTAL_PROFIT {
            get {
                return ResourceManager.GetString("ACOUNTING_POINT_TOTAL_PROFIT", resourceCulture);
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
        
        public static string APP_SPLASH_LICENSE {
            get {
                return ResourceManager.GetString("APP_SPLASH_LICENSE", resourceCulture);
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
        
        public static string CASH_ACCOUNTING_DESCRIPTION {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_GETTING_PAWNS {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_GETTING_PAWNS", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_HEADER {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_HEADER", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_HEADER_FILTER {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_INCOME_NET {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_INCOME_NET", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_INTERES_AND_CHARGES {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_INTERES_AND_CHARGES", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_LOANS {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_LOANS", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_PROFIT_GROSS {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_PROFIT_GROSS", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_PROFIT_NET {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_PROFIT_NET", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_PROFIT_VAT {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_PROFIT_VAT", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_PURCHASE_VALUE {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_PURCHASE_VALUE", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_SALE_GROSS {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_SALE_GROSS", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_SALE_NET {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_SALE_NET", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_SALE_PAWNS {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_SALE_PAWNS", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_SALE_PROFIT_GROSS {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_SALE_PROFIT_GROSS", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_SALE_VAT {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_SALE_VAT", resourceCulture);
            }
        }
        
        public static string CASH_ACCOUNTING_SALE_VAT_INVERSE {
            get {
                return ResourceManager.GetString("CASH_ACCOUNTING_SALE_VAT_INVERSE", resourceCulture);
            }
        }
        
        public static string CASH_EXPANSES_HEADER {
            get {
                return ResourceManager.GetString("CASH_EXPANSES_HEADER", resourceCulture);
            }
        }
        
        public static string CASH_EXPANSES_HEADER_FILTER {
            get {
                return ResourceManager.GetString("CASH_EXPANSES_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string CASH_PAYMENTS_HEADER {
            get {
                return ResourceManager.GetString("CASH_PAYMENTS_HEADER", resourceCulture);
            }
        }
        
        public static string CASH_PAYMENTS_HEADER_FILTER {
            get {
                return ResourceManager.GetString("CASH_PAYMENTS_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string CASH_REFUNDS_HEADER {
            get {
                return ResourceManager.GetString("CASH_REFUNDS_HEADER", resourceCulture);
            }
        }
        
        public static string CASH_REFUNDS_HEADER_FILTER {
            get {
                return ResourceManager.GetString("CASH_REFUNDS_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string CASH_STATE_ACCOUNTING_TYPE {
            get {
                return ResourceManager.GetString("CASH_STATE_ACCOUNTING_TYPE", resourceCulture);
            }
        }
        
        public static string CASH_STATE_BALANCE {
            get {
                return ResourceManager.GetString("CASH_STATE_BALANCE", resourceCulture);
            }
        }
        
        public static string CASH_STATE_DAILY_HEADER {
            get {
                return ResourceManager.GetString("CASH_STATE_DAILY_HEADER", resourceCulture);
            }
        }
        
        public static string CASH_STATE_DESCRIPTION {
            get {
                return ResourceManager.GetString("CASH_STATE_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string CASH_STATE_END_BALANCE {
            get {
                return ResourceManager.GetString("CASH_STATE_END_BALANCE", resourceCulture);
            }
        }
        
        public static string CASH_STATE_EXPANSES {
            get {
                return ResourceManager.GetString("CASH_STATE_EXPANSES", resourceCulture);
            }
        }
        
        public static string CASH_STATE_HEADER {
            get {
                return ResourceManager.GetString("CASH_STATE_HEADER", resourceCulture);
            }
        }
        
        public static string CASH_STATE_HEADER_FILTER {
            get {
                return ResourceManager.GetString("CASH_STATE_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string CASH_STATE_INCOME {
            get {
                return ResourceManager.GetString("CASH_STATE_INCOME", resourceCulture);
            }
        }
        
        public static string CASH_STATE_LOANS {
            get {
                return ResourceManager.GetString("CASH_STATE_LOANS", resourceCulture);
            }
        }
        
        public static string CASH_STATE_ON_DAY {
            get {
                return ResourceManager.GetString("CASH_STATE_ON_DAY", resourceCulture);
            }
        }
        
        public static string CASH_STATE_OUTCOME {
            get {
                return ResourceManager.GetString("CASH_STATE_OUTCOME", resourceCulture);
            }
        }
        
        public static string CASH_STATE_PAYMENTS {
            get {
                return ResourceManager.GetString("CASH_STATE_PAYMENTS", resourceCulture);
            }
        }
        
        public static string CASH_STATE_PURCHASES {
            get {
                return ResourceManager.GetString("CASH_STATE_PURCHASES", resourceCulture);
            }
        }
        
        public static string CASH_STATE_REFUNDS {
            get {
                return ResourceManager.GetString("CASH_STATE_REFUNDS", resourceCulture);
            }
        }
        
        public static string CASH_STATE_SALES {
            get {
                return ResourceManager.GetString("CASH_STATE_SALES", resourceCulture);
            }
        }
        
        public static string CASH_STATE_SHOW_OPERATIONS {
            get {
                return ResourceManager.GetString("CASH_STATE_SHOW_OPERATIONS", resourceCulture);
            }
        }
        
        public static string CASH_STATE_START_BALANCE {
            get {
                return ResourceManager.GetString("CASH_STATE_START_BALANCE", resourceCulture);
            }
        }
        
        public static string CASH_STATE_SUPPLEMENTS {
            get {
                return ResourceManager.GetString("CASH_STATE_SUPPLEMENTS", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_ADD_FIXED_COST {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_ADD_FIXED_COST", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_ADD_FIXED_COST_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_ADD_FIXED_COST_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_AGREEMENT {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_AGREEMENT", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_AGREEMENT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_AGREEMENT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_ALIENATION {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_ALIENATION", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_ALIENATION_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_ALIENATION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_ANNOTATIONS {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_ANNOTATIONS", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_ANNOTATIONS_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_ANNOTATIONS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_CANCEL {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_CANCEL", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_CANCEL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_CANCEL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_CONCLUSION {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_CONCLUSION", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_CONCLUSION_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_CONCLUSION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_CONFISCATION {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_CONFISCATION", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_CONFISCATION_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_CONFISCATION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_CONTACT_NOTE {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_CONTACT_NOTE", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_CONTACT_NOTE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_CONTACT_NOTE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_EDIT {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_EDIT", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_PAY {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_PAY", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_PAY_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_PAY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_PRINT {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_PRINT_DETAILS {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_PRINT_DETAILS", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_PRINT_DETAILS_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_PRINT_DETAILS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_PRINT_PCC {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_PRINT_PCC", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_PRINT_PCC_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_PRINT_PCC_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_PRINTOUT {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_PRINTOUT", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_PRINTOUT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_PRINTOUT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_PROLONGATE {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_PROLONGATE", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_PROLONGATE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_PROLONGATE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_RENOUNCEMENT {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_RENOUNCEMENT", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_RENOUNCEMENT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_RENOUNCEMENT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_SALE_REFUND {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_SALE_REFUND", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_SALE_REFUND_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_SALE_REFUND_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_SELL {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_SELL", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_TO_SALE {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_TO_SALE", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACT_TO_SALE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACT_TO_SALE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_ACTIONS {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_ACTIONS", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_ACTIONS_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_ACTIONS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_ADD {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_ADD", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_ADD_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_ADD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_BLACKLIST {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_BLACKLIST", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_DEL {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_DEL", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_DEL_LAST_OPERATION {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_DEL_LAST_OPERATION", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_DEL_LAST_OPERATION_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_DEL_LAST_OPERATION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_DEL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_DEL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_DUPLICATE {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_DUPLICATE", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_DUPLICATE_1 {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_DUPLICATE_1", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_DUPLICATE_2 {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_DUPLICATE_2", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_DUPLICATE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_DUPLICATE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_EXPORT {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_EXPORT_CSV {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_EXPORT_CSV", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_EXPORT_CSV_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_EXPORT_CSV_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_EXPORT_XML {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_EXPORT_XML", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_EXPORT_XML_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_EXPORT_XML_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_MARK {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_MARK", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_MARK_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_MARK_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_PRINT {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_PRINT_CONSENT {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_PRINT_CONSENT", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_PRINT1 {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_PRINT1", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_PRINT1_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_PRINT1_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_PRINT2 {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_PRINT2", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_PRINT2_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_PRINT2_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_PRINT3 {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_PRINT3", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_PRINT3_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_PRINT3_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_REDEMPTION {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_REDEMPTION", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_REDEMPTION_PROLONGATE {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_REDEMPTION_PROLONGATE", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_REDEMPTION_PROLONGATE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_REDEMPTION_PROLONGATE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_REDEMPTION_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_REDEMPTION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_SALE {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_SALE", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_SALE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_SALE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_SCHEDULE {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_SCHEDULE", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_SCHEDULE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_SCHEDULE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_SHIFT_DUEDATE {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_SHIFT_DUEDATE", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_SHIFT_DUEDATE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_SHIFT_DUEDATE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_SHOW {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_SHOW", resourceCulture);
            }
        }
        
        public static string CMD_CONTRACTS_SHOW_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_CONTRACTS_SHOW_TOOLTIP", resourceCulture);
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
        
        public static string CMD_DOCUMENT_DELETE {
            get {
                return ResourceManager.GetString("CMD_DOCUMENT_DELETE", resourceCulture);
            }
        }
        
        public static string CMD_DOCUMENT_DELETE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_DOCUMENT_DELETE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_DOCUMENT_SHOW {
            get {
                return ResourceManager.GetString("CMD_DOCUMENT_SHOW", resourceCulture);
            }
        }
        
        public static string CMD_DOCUMENT_SHOW_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_DOCUMENT_SHOW_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_ADD_CASH {
            get {
                return ResourceManager.GetString("CMD_EVENTS_ADD_CASH", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_ADD_CASH_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_ADD_CASH_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_DAILY_EXPORT {
            get {
                return ResourceManager.GetString("CMD_EVENTS_DAILY_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_DAILY_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_DAILY_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_DAILY_PRINT {
            get {
                return ResourceManager.GetString("CMD_EVENTS_DAILY_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_DAILY_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_DAILY_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_DELETE {
            get {
                return ResourceManager.GetString("CMD_EVENTS_DELETE", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_DELETE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_DELETE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_EDIT_BALANCE {
            get {
                return ResourceManager.GetString("CMD_EVENTS_EDIT_BALANCE", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_EDIT_BALANCE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_EDIT_BALANCE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_EXPORT {
            get {
                return ResourceManager.GetString("CMD_EVENTS_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_EXPORT_TOOLTIP", resourceCulture);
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
        
        public static string CMD_EVENTS_PRINT {
            get {
                return ResourceManager.GetString("CMD_EVENTS_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_PRINT_PCC {
            get {
                return ResourceManager.GetString("CMD_EVENTS_PRINT_PCC", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_PRINT_PCC_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_PRINT_PCC_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_REMOVE_CASH {
            get {
                return ResourceManager.GetString("CMD_EVENTS_REMOVE_CASH", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_REMOVE_CASH_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_REMOVE_CASH_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_SET_CATEGORIES {
            get {
                return ResourceManager.GetString("CMD_EVENTS_SET_CATEGORIES", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_SET_CATEGORIES_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_SET_CATEGORIES_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_SHOW {
            get {
                return ResourceManager.GetString("CMD_EVENTS_SHOW", resourceCulture);
            }
        }
        
        public static string CMD_EVENTS_SHOW_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_EVENTS_SHOW_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_ADD {
            get {
                return ResourceManager.GetString("CMD_INVOICE_ADD", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_ADD_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_INVOICE_ADD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_CORRECT {
            get {
                return ResourceManager.GetString("CMD_INVOICE_CORRECT", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_CORRECT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_INVOICE_CORRECT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_DEL {
            get {
                return ResourceManager.GetString("CMD_INVOICE_DEL", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_DEL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_INVOICE_DEL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_EXPORT {
            get {
                return ResourceManager.GetString("CMD_INVOICE_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_EXPORT_CSV {
            get {
                return ResourceManager.GetString("CMD_INVOICE_EXPORT_CSV", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_EXPORT_CSV_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_INVOICE_EXPORT_CSV_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_EXPORT_JPK_FA {
            get {
                return ResourceManager.GetString("CMD_INVOICE_EXPORT_JPK_FA", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_EXPORT_JPK_FA_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_INVOICE_EXPORT_JPK_FA_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_INVOICE_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_EXPORT_XML {
            get {
                return ResourceManager.GetString("CMD_INVOICE_EXPORT_XML", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_EXPORT_XML_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_INVOICE_EXPORT_XML_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_PRINT {
            get {
                return ResourceManager.GetString("CMD_INVOICE_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_INVOICE_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_SHOW {
            get {
                return ResourceManager.GetString("CMD_INVOICE_SHOW", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_SHOW_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_INVOICE_SHOW_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_TO_RECEIPT {
            get {
                return ResourceManager.GetString("CMD_INVOICE_TO_RECEIPT", resourceCulture);
            }
        }
        
        public static string CMD_INVOICE_TO_RECEIPT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_INVOICE_TO_RECEIPT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PAWNSHOP_ADD {
            get {
                return ResourceManager.GetString("CMD_PAWNSHOP_ADD", resourceCulture);
            }
        }
        
        public static string CMD_PAWNSHOP_DEL {
            get {
                return ResourceManager.GetString("CMD_PAWNSHOP_DEL", resourceCulture);
            }
        }
        
        public static string CMD_PAWNSHOP_EDIT {
            get {
                return ResourceManager.GetString("CMD_PAWNSHOP_EDIT", resourceCulture);
            }
        }
        
        public static string CMD_PAWNSHOP_EDIT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PAWNSHOP_EDIT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PAWNSHOP_POS_ADD {
            get {
                return ResourceManager.GetString("CMD_PAWNSHOP_POS_ADD", resourceCulture);
            }
        }
        
        public static string CMD_PAWNSHOP_POS_ADD_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PAWNSHOP_POS_ADD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PAWNSHOP_POS_DEL {
            get {
                return ResourceManager.GetString("CMD_PAWNSHOP_POS_DEL", resourceCulture);
            }
        }
        
        public static string CMD_PAWNSHOP_POS_DEL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PAWNSHOP_POS_DEL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PAWNSHOP_POS_EDIT {
            get {
                return ResourceManager.GetString("CMD_PAWNSHOP_POS_EDIT", resourceCulture);
            }
        }
        
        public static string CMD_PAWNSHOP_POS_EDIT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PAWNSHOP_POS_EDIT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PAYMENTS_EXPORT {
            get {
                return ResourceManager.GetString("CMD_PAYMENTS_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_PAYMENTS_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PAYMENTS_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PAYMENTS_PRINT {
            get {
                return ResourceManager.GetString("CMD_PAYMENTS_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_PAYMENTS_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PAYMENTS_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PAYMENTS_PRINT_VAT {
            get {
                return ResourceManager.GetString("CMD_PAYMENTS_PRINT_VAT", resourceCulture);
            }
        }
        
        public static string CMD_PAYMENTS_PRINT_VAT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PAYMENTS_PRINT_VAT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_ADD {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_ADD", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_ADD_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_ADD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_EXPORT {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_PRINT {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_PRINT_LABEL {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_PRINT_LABEL", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_PRINT_LIST1 {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_PRINT_LIST1", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_PRINT_LIST2 {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_PRINT_LIST2", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_REMOVE {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_REMOVE", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_REMOVE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_REMOVE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_SELL {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_SELL", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_SELL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_SELL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_SET_PRICE {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_SET_PRICE", resourceCulture);
            }
        }
        
        public static string CMD_PRECIOUS_METALS_SET_PRICE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_PRECIOUS_METALS_SET_PRICE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_REPORTS_DIRECTORY {
            get {
                return ResourceManager.GetString("CMD_REPORTS_DIRECTORY", resourceCulture);
            }
        }
        
        public static string CMD_REPORTS_DIRECTORY_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_REPORTS_DIRECTORY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_REPORTS_EXPORT {
            get {
                return ResourceManager.GetString("CMD_REPORTS_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_REPORTS_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_REPORTS_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_REPORTS_PRINT {
            get {
                return ResourceManager.GetString("CMD_REPORTS_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_REPORTS_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_REPORTS_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_REPORTS_SETS {
            get {
                return ResourceManager.GetString("CMD_REPORTS_SETS", resourceCulture);
            }
        }
        
        public static string CMD_REPORTS_SETS_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_REPORTS_SETS_TOOLTIP", resourceCulture);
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
        
        public static string CMD_STATISTICTS_EXPORT {
            get {
                return ResourceManager.GetString("CMD_STATISTICTS_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_STATISTICTS_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STATISTICTS_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STATISTICTS_PRINT {
            get {
                return ResourceManager.GetString("CMD_STATISTICTS_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_STATISTICTS_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STATISTICTS_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_ADD_THING {
            get {
                return ResourceManager.GetString("CMD_STORE_ADD_THING", resourceCulture);
            }
        }
        
        public static string CMD_STORE_ADD_THING_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_ADD_THING_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_ADD_TO_CART {
            get {
                return ResourceManager.GetString("CMD_STORE_ADD_TO_CART", resourceCulture);
            }
        }
        
        public static string CMD_STORE_ADD_TO_CART_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_ADD_TO_CART_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_AUCTION {
            get {
                return ResourceManager.GetString("CMD_STORE_AUCTION", resourceCulture);
            }
        }
        
        public static string CMD_STORE_AUCTION_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_AUCTION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_CHANGE_DESCRIPTION {
            get {
                return ResourceManager.GetString("CMD_STORE_CHANGE_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string CMD_STORE_CHANGE_DESCRIPTION_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_CHANGE_DESCRIPTION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_CONFISCATION_THING {
            get {
                return ResourceManager.GetString("CMD_STORE_CONFISCATION_THING", resourceCulture);
            }
        }
        
        public static string CMD_STORE_DELETE_THING {
            get {
                return ResourceManager.GetString("CMD_STORE_DELETE_THING", resourceCulture);
            }
        }
        
        public static string CMD_STORE_DELETE_THING_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_DELETE_THING_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_EXPORT {
            get {
                return ResourceManager.GetString("CMD_STORE_EXPORT", resourceCulture);
            }
        }
        
        public static string CMD_STORE_EXPORT_CSV {
            get {
                return ResourceManager.GetString("CMD_STORE_EXPORT_CSV", resourceCulture);
            }
        }
        
        public static string CMD_STORE_EXPORT_CSV_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_EXPORT_CSV_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_EXPORT_JPK {
            get {
                return ResourceManager.GetString("CMD_STORE_EXPORT_JPK", resourceCulture);
            }
        }
        
        public static string CMD_STORE_EXPORT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_EXPORT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_EXPORT_XML {
            get {
                return ResourceManager.GetString("CMD_STORE_EXPORT_XML", resourceCulture);
            }
        }
        
        public static string CMD_STORE_EXPORT_XML_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_EXPORT_XML_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_PRINT {
            get {
                return ResourceManager.GetString("CMD_STORE_PRINT", resourceCulture);
            }
        }
        
        public static string CMD_STORE_PRINT_LABEL {
            get {
                return ResourceManager.GetString("CMD_STORE_PRINT_LABEL", resourceCulture);
            }
        }
        
        public static string CMD_STORE_PRINT_LABEL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_PRINT_LABEL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_PRINT_LABELS {
            get {
                return ResourceManager.GetString("CMD_STORE_PRINT_LABELS", resourceCulture);
            }
        }
        
        public static string CMD_STORE_PRINT_LABELS_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_PRINT_LABELS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_PRINT_LIST {
            get {
                return ResourceManager.GetString("CMD_STORE_PRINT_LIST", resourceCulture);
            }
        }
        
        public static string CMD_STORE_PRINT_LIST_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_PRINT_LIST_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_PRINT_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_PRINT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_REMOVE_THING {
            get {
                return ResourceManager.GetString("CMD_STORE_REMOVE_THING", resourceCulture);
            }
        }
        
        public static string CMD_STORE_REMOVE_THING_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_REMOVE_THING_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_SELL {
            get {
                return ResourceManager.GetString("CMD_STORE_SELL", resourceCulture);
            }
        }
        
        public static string CMD_STORE_SELL_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_SELL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_STORE_SET_PRICE {
            get {
                return ResourceManager.GetString("CMD_STORE_SET_PRICE", resourceCulture);
            }
        }
        
        public static string CMD_STORE_SET_PRICE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_STORE_SET_PRICE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_THING_REMOVE_DELETE {
            get {
                return ResourceManager.GetString("CMD_THING_REMOVE_DELETE", resourceCulture);
            }
        }
        
        public static string CMD_THING_REMOVE_DELETE_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_THING_REMOVE_DELETE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_THINGS_BLOCK {
            get {
                return ResourceManager.GetString("CMD_THINGS_BLOCK", resourceCulture);
            }
        }
        
        public static string CMD_THINGS_BLOCK_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_THINGS_BLOCK_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_THINGS_CLEAR_MARKS {
            get {
                return ResourceManager.GetString("CMD_THINGS_CLEAR_MARKS", resourceCulture);
            }
        }
        
        public static string CMD_THINGS_CLEAR_MARKS_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_THINGS_CLEAR_MARKS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_THINGS_COPY {
            get {
                return ResourceManager.GetString("CMD_THINGS_COPY", resourceCulture);
            }
        }
        
        public static string CMD_THINGS_COPY_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_THINGS_COPY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CMD_THINGS_MARK {
            get {
                return ResourceManager.GetString("CMD_THINGS_MARK", resourceCulture);
            }
        }
        
        public static string CMD_THINGS_MARK_TOOLTIP {
            get {
                return ResourceManager.GetString("CMD_THINGS_MARK_TOOLTIP", resourceCulture);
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
        
        public static string COMPANY_ADDRESS {
            get {
                return ResourceManager.GetString("COMPANY_ADDRESS", resourceCulture);
            }
        }
        
        public static string CONFIG_PREMISSION_PROFILE_EXISTS {
            get {
                return ResourceManager.GetString("CONFIG_PREMISSION_PROFILE_EXISTS", resourceCulture);
            }
        }
        
        public static string CONTRACT_ADDRESS {
            get {
                return ResourceManager.GetString("CONTRACT_ADDRESS", resourceCulture);
            }
        }
        
        public static string CONTRACT_ADVANCE {
            get {
                return ResourceManager.GetString("CONTRACT_ADVANCE", resourceCulture);
            }
        }
        
        public static string CONTRACT_ALENATION_DACONTRACT_ALENATION_DATE {
            get {
                return ResourceManager.GetString("CONTRACT_ALENATION_DACONTRACT_ALENATION_DATE", resourceCulture);
            }
        }
        
        public static string CONTRACT_ALENATION_DATE {
            get {
                return ResourceManager.GetString("CONTRACT_ALENATION_DATE", resourceCulture);
            }
        }
        
        public static string CONTRACT_AMOUNT {
            get {
                return ResourceManager.GetString("CONTRACT_AMOUNT", resourceCulture);
            }
        }
        
        public static string CONTRACT_ANNOTATIONS {
            get {
                return ResourceManager.GetString("CONTRACT_ANNOTATIONS", resourceCulture);
            }
        }
        
        public static string CONTRACT_BORROWER {
            get {
                return ResourceManager.GetString("CONTRACT_BORROWER", resourceCulture);
            }
        }
        
        public static string CONTRACT_BY_AGREEMENT {
            get {
                return ResourceManager.GetString("CONTRACT_BY_AGREEMENT", resourceCulture);
            }
        }
        
        public static string CONTRACT_CATEGORIES {
            get {
                return ResourceManager.GetString("CONTRACT_CATEGORIES", resourceCulture);
            }
        }
        
        public static string CONTRACT_CHARGES {
            get {
                return ResourceManager.GetString("CONTRACT_CHARGES", resourceCulture);
            }
        }
        
        public static string CONTRACT_CHARGES2 {
            get {
                return ResourceManager.GetString("CONTRACT_CHARGES2", resourceCulture);
            }
        }
        
        public static string CONTRACT_CHARGES3 {
            get {
                return ResourceManager.GetString("CONTRACT_CHARGES3", resourceCulture);
            }
        }
        
        public static string CONTRACT_COSTS {
            get {
                return ResourceManager.GetString("CONTRACT_COSTS", resourceCulture);
            }
        }
        
        public static string CONTRACT_CURRENT_STATE {
            get {
                return ResourceManager.GetString("CONTRACT_CURRENT_STATE", resourceCulture);
            }
        }
        
        public static string CONTRACT_CUSTOMER {
            get {
                return ResourceManager.GetString("CONTRACT_CUSTOMER", resourceCulture);
            }
        }
        
        public static string CONTRACT_CUSTOMER_PESEL {
            get {
                return ResourceManager.GetString("CONTRACT_CUSTOMER_PESEL", resourceCulture);
            }
        }
        
        public static string CONTRACT_CUSTOMER_PLENIPOTENTIARY {
            get {
                return ResourceManager.GetString("CONTRACT_CUSTOMER_PLENIPOTENTIARY", resourceCulture);
            }
        }
        
        public static string CONTRACT_DATE {
            get {
                return ResourceManager.GetString("CONTRACT_DATE", resourceCulture);
            }
        }
        
        public static string CONTRACT_DUE_DATE {
            get {
                return ResourceManager.GetString("CONTRACT_DUE_DATE", resourceCulture);
            }
        }
        
        public static string CONTRACT_DUE_DATE2 {
            get {
                return ResourceManager.GetString("CONTRACT_DUE_DATE2", resourceCulture);
            }
        }
        
        public static string CONTRACT_EDIT_ADDITIONAL_DATA {
            get {
                return ResourceManager.GetString("CONTRACT_EDIT_ADDITIONAL_DATA", resourceCulture);
            }
        }
        
        public static string CONTRACT_FIXED_COSTS {
            get {
                return ResourceManager.GetString("CONTRACT_FIXED_COSTS", resourceCulture);
            }
        }
        
        public static string CONTRACT_INITIAL_FEE {
            get {
                return ResourceManager.GetString("CONTRACT_INITIAL_FEE", resourceCulture);
            }
        }
        
        public static string CONTRACT_INPUT_NUMBER {
            get {
                return ResourceManager.GetString("CONTRACT_INPUT_NUMBER", resourceCulture);
            }
        }
        
        public static string CONTRACT_INPUT_PREFIX {
            get {
                return ResourceManager.GetString("CONTRACT_INPUT_PREFIX", resourceCulture);
            }
        }
        
        public static string CONTRACT_INTEREST {
            get {
                return ResourceManager.GetString("CONTRACT_INTEREST", resourceCulture);
            }
        }
        
        public static string CONTRACT_KIND {
            get {
                return ResourceManager.GetString("CONTRACT_KIND", resourceCulture);
            }
        }
        
        public static string CONTRACT_LAST_CHANGE {
            get {
                return ResourceManager.GetString("CONTRACT_LAST_CHANGE", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_AFTER_DUE {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_AFTER_DUE", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_AMOUNT {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_AMOUNT", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_AMOUNT_AND_CHARGES {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_AMOUNT_AND_CHARGES", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_BEFORE_DUE {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_BEFORE_DUE", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_CHARGES {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_CHARGES", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_CHARGES_LIMITED {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_CHARGES_LIMITED", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_INITIAL_FEE {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_INITIAL_FEE", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_INTEREST {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_INTEREST", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_INTEREST_AND_CHARGES {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_INTEREST_AND_CHARGES", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_LASTED {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_LASTED", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_LASTS {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_LASTS", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_LATE_PAYMENT {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_LATE_PAYMENT", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_LATE_PAYMENT_FEE {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_LATE_PAYMENT_FEE", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_LATE_PAYMENT_FEE_TOOLTIP {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_LATE_PAYMENT_FEE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_OTHER_CHARGES {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_OTHER_CHARGES", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_OTHER_CHARGES_TOOLTIP {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_OTHER_CHARGES_TOOLTIP", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_PAID {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_PAID", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_PAID_AMOUNT {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_PAID_AMOUNT", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_PERIOD {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_PERIOD", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_REMAINS {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_REMAINS", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_REMAINS_TO_PAY {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_REMAINS_TO_PAY", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_STATE {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_STATE", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_STATE_DETAIL {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_STATE_DETAIL", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_STATE_DOES_NOT_INCLUDE_FUTURE {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_STATE_DOES_NOT_INCLUDE_FUTURE", resourceCulture);
            }
        }
        
        public static string CONTRACT_LOAN_TOTAL_CHARGES {
            get {
                return ResourceManager.GetString("CONTRACT_LOAN_TOTAL_CHARGES", resourceCulture);
            }
        }
        
        public static string CONTRACT_NUMBER {
            get {
                return ResourceManager.GetString("CONTRACT_NUMBER", resourceCulture);
            }
        }
        
        public static string CONTRACT_OPERATION_DATE {
            get {
                return ResourceManager.GetString("CONTRACT_OPERATION_DATE", resourceCulture);
            }
        }
        
        public static string CONTRACT_OPERATION_DETAILS {
            get {
                return ResourceManager.GetString("CONTRACT_OPERATION_DETAILS", resourceCulture);
            }
        }
        
        public static string CONTRACT_OPERATION_TYPE {
            get {
                return ResourceManager.GetString("CONTRACT_OPERATION_TYPE", resourceCulture);
            }
        }
        
        public static string CONTRACT_OPERATION_USER {
            get {
                return ResourceManager.GetString("CONTRACT_OPERATION_USER", resourceCulture);
            }
        }
        
        public static string CONTRACT_PAID_AMOUNT {
            get {
                return ResourceManager.GetString("CONTRACT_PAID_AMOUNT", resourceCulture);
            }
        }
        
        public static string CONTRACT_PAID_DATE {
            get {
                return ResourceManager.GetString("CONTRACT_PAID_DATE", resourceCulture);
            }
        }
        
        public static string CONTRACT_PAWNS2 {
            get {
                return ResourceManager.GetString("CONTRACT_PAWNS2", resourceCulture);
            }
        }
        
        public static string CONTRACT_PAYMENTS_TOTAL {
            get {
                return ResourceManager.GetString("CONTRACT_PAYMENTS_TOTAL", resourceCulture);
            }
        }
        
        public static string CONTRACT_PCC {
            get {
                return ResourceManager.GetString("CONTRACT_PCC", resourceCulture);
            }
        }
        
        public static string CONTRACT_PERIOD_APPLY {
            get {
                return ResourceManager.GetString("CONTRACT_PERIOD_APPLY", resourceCulture);
            }
        }
        
        public static string CONTRACT_PRINT_LABEL {
            get {
                return ResourceManager.GetString("CONTRACT_PRINT_LABEL", resourceCulture);
            }
        }
        
        public static string CONTRACT_QUANTITY {
            get {
                return ResourceManager.GetString("CONTRACT_QUANTITY", resourceCulture);
            }
        }
        
        public static string CONTRACT_REPURCHASE_DATE {
            get {
                return ResourceManager.GetString("CONTRACT_REPURCHASE_DATE", resourceCulture);
            }
        }
        
        public static string CONTRACT_SALE_AMOUNT {
            get {
                return ResourceManager.GetString("CONTRACT_SALE_AMOUNT", resourceCulture);
            }
        }
        
        public static string CONTRACT_SALE_DATE {
            get {
                return ResourceManager.GetString("CONTRACT_SALE_DATE", resourceCulture);
            }
        }
        
        public static string CONTRACT_SALE_PROFIT {
            get {
                return ResourceManager.GetString("CONTRACT_SALE_PROFIT", resourceCulture);
            }
        }
        
        public static string CONTRACT_STATUS {
            get {
                return ResourceManager.GetString("CONTRACT_STATUS", resourceCulture);
            }
        }
        
        public static string CONTRACT_THINGS {
            get {
                return ResourceManager.GetString("CONTRACT_THINGS", resourceCulture);
            }
        }
        
        public static string CONTRACT_THINGS_VALUE {
            get {
                return ResourceManager.GetString("CONTRACT_THINGS_VALUE", resourceCulture);
            }
        }
        
        public static string CONTRACT_THINGS2 {
            get {
                return ResourceManager.GetString("CONTRACT_THINGS2", resourceCulture);
            }
        }
        
        public static string CONTRACT_TO_PAY {
            get {
                return ResourceManager.GetString("CONTRACT_TO_PAY", resourceCulture);
            }
        }
        
        public static string CONTRACT_TO_PAY2 {
            get {
                return ResourceManager.GetString("CONTRACT_TO_PAY2", resourceCulture);
            }
        }
        
        public static string CONTRACT_TOTAL_COSTS {
            get {
                return ResourceManager.GetString("CONTRACT_TOTAL_COSTS", resourceCulture);
            }
        }
        
        public static string CONTRACT_TOTAL_PAYMENT {
            get {
                return ResourceManager.GetString("CONTRACT_TOTAL_PAYMENT", resourceCulture);
            }
        }
        
        public static string CONTRACT_TYPE {
            get {
                return ResourceManager.GetString("CONTRACT_TYPE", resourceCulture);
            }
        }
        
        public static string CONTRACT_TYPE_DESC {
            get {
                return ResourceManager.GetString("CONTRACT_TYPE_DESC", resourceCulture);
            }
        }
        
        public static string CONTRACT_VALUE {
            get {
                return ResourceManager.GetString("CONTRACT_VALUE", resourceCulture);
            }
        }
        
        public static string CONTRACT_WITHDRAWAL {
            get {
                return ResourceManager.GetString("CONTRACT_WITHDRAWAL", resourceCulture);
            }
        }
        
        public static string CRITERION {
            get {
                return ResourceManager.GetString("CRITERION", resourceCulture);
            }
        }
        
        public static string CUSTOMER {
            get {
                return ResourceManager.GetString("CUSTOMER", resourceCulture);
            }
        }
        
        public static string CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA {
            get {
                return ResourceManager.GetString("CUSTOMERS_NO_ACCESS_TO_PERSONAL_DATA", resourceCulture);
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
        
        public static string CUSTOMER_CONTRACT_STATE {
            get {
                return ResourceManager.GetString("CUSTOMER_CONTRACT_STATE", resourceCulture);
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
        
        public static string CUSTOMER_OR_NUMBER {
            get {
                return ResourceManager.GetString("CUSTOMER_OR_NUMBER", resourceCulture);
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
        
        public static string DAILY {
            get {
                return ResourceManager.GetString("DAILY", resourceCulture);
            }
        }
        
        public static string DATE {
            get {
                return ResourceManager.GetString("DATE", resourceCulture);
            }
        }
        
        public static string DELIVERY_KIND {
            get {
                return ResourceManager.GetString("DELIVERY_KIND", resourceCulture);
            }
        }
        
        public static string DOCUMENT_CONTRACT_NUMBER {
            get {
                return ResourceManager.GetString("DOCUMENT_CONTRACT_NUMBER", resourceCulture);
            }
        }
        
        public static string DOCUMENT_DATE {
            get {
                return ResourceManager.GetString("DOCUMENT_DATE", resourceCulture);
            }
        }
        
        public static string DOCUMENT_NOT_ATTACHED {
            get {
                return ResourceManager.GetString("DOCUMENT_NOT_ATTACHED", resourceCulture);
            }
        }
        
        public static string DOCUMENT_NOT_FOUND {
            get {
                return ResourceManager.GetString("DOCUMENT_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string DOCUMENT_NUMBER {
            get {
                return ResourceManager.GetString("DOCUMENT_NUMBER", resourceCulture);
            }
        }
        
        public static string DOCUMENT_OPEN_ERROR {
            get {
                return ResourceManager.GetString("DOCUMENT_OPEN_ERROR", resourceCulture);
            }
        }
        
        public static string ERROR_PROFILE_NAME_EMPTY {
            get {
                return ResourceManager.GetString("ERROR_PROFILE_NAME_EMPTY", resourceCulture);
            }
        }
        
        public static string ERROR_SCHEME_NAME_EMPTY {
            get {
                return ResourceManager.GetString("ERROR_SCHEME_NAME_EMPTY", resourceCulture);
            }
        }
        
        public static string EXPECTED_TOTAL_AMOUNT {
            get {
                return ResourceManager.GetString("EXPECTED_TOTAL_AMOUNT", resourceCulture);
            }
        }
        
        public static string EXPECTED_TOTAL_AMOUNT_COMMENT {
            get {
                return ResourceManager.GetString("EXPECTED_TOTAL_AMOUNT_COMMENT", resourceCulture);
            }
        }
        
        public static string FILTER_TEXT_INFO {
            get {
                return ResourceManager.GetString("FILTER_TEXT_INFO", resourceCulture);
            }
        }
        
        public static string FILTER_TEXT_SIMPLE_INFO {
            get {
                return ResourceManager.GetString("FILTER_TEXT_SIMPLE_INFO", resourceCulture);
            }
        }
        
        public static string FROM_DATE {
            get {
                return ResourceManager.GetString("FROM_DATE", resourceCulture);
            }
        }
        
        public static string INSTALMENT_CAPITAL {
            get {
                return ResourceManager.GetString("INSTALMENT_CAPITAL", resourceCulture);
            }
        }
        
        public static string INSTALMENT_DATE {
            get {
                return ResourceManager.GetString("INSTALMENT_DATE", resourceCulture);
            }
        }
        
        public static string INSTALMENT_INTERSET {
            get {
                return ResourceManager.GetString("INSTALMENT_INTERSET", resourceCulture);
            }
        }
        
        public static string INSTALMENT_LOAN {
            get {
                return ResourceManager.GetString("INSTALMENT_LOAN", resourceCulture);
            }
        }
        
        public static string INSTALMENT_LP {
            get {
                return ResourceManager.GetString("INSTALMENT_LP", resourceCulture);
            }
        }
        
        public static string INSTALMENT_TOTAL {
            get {
                return ResourceManager.GetString("INSTALMENT_TOTAL", resourceCulture);
            }
        }
        
        public static string INVOICE_CUSTOMER {
            get {
                return ResourceManager.GetString("INVOICE_CUSTOMER", resourceCulture);
            }
        }
        
        public static string INVOICE_DATE {
            get {
                return ResourceManager.GetString("INVOICE_DATE", resourceCulture);
            }
        }
        
        public static string INVOICE_GROSS_PROFIT {
            get {
                return ResourceManager.GetString("INVOICE_GROSS_PROFIT", resourceCulture);
            }
        }
        
        public static string INVOICE_GROSS_VALUE {
            get {
                return ResourceManager.GetString("INVOICE_GROSS_VALUE", resourceCulture);
            }
        }
        
        public static string INVOICE_HEADER {
            get {
                return ResourceManager.GetString("INVOICE_HEADER", resourceCulture);
            }
        }
        
        public static string INVOICE_HEADER_FILTER {
            get {
                return ResourceManager.GetString("INVOICE_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string INVOICE_KIND {
            get {
                return ResourceManager.GetString("INVOICE_KIND", resourceCulture);
            }
        }
        
        public static string INVOICE_NUMBER {
            get {
                return ResourceManager.GetString("INVOICE_NUMBER", resourceCulture);
            }
        }
        
        public static string INVOICE_SHOW_DETAILS {
            get {
                return ResourceManager.GetString("INVOICE_SHOW_DETAILS", resourceCulture);
            }
        }
        
        public static string INVOICE_VAT_METHOD {
            get {
                return ResourceManager.GetString("INVOICE_VAT_METHOD", resourceCulture);
            }
        }
        
        public static string INVOICE_VAT_TYPE {
            get {
                return ResourceManager.GetString("INVOICE_VAT_TYPE", resourceCulture);
            }
        }
        
        public static string INVOICE_VAT_VALUE {
            get {
                return ResourceManager.GetString("INVOICE_VAT_VALUE", resourceCulture);
            }
        }
        
        public static string LOAN_QUANTITY {
            get {
                return ResourceManager.GetString("LOAN_QUANTITY", resourceCulture);
            }
        }
        
        public static string LOAN_VALUE {
            get {
                return ResourceManager.GetString("LOAN_VALUE", resourceCulture);
            }
        }
        
        public static string LOYALTY_CARD {
            get {
                return ResourceManager.GetString("LOYALTY_CARD", resourceCulture);
            }
        }
        
        public static string MENU_ABOUT {
            get {
                return ResourceManager.GetString("MENU_ABOUT", resourceCulture);
            }
        }
        
        public static string MENU_CALCULATORS {
            get {
                return ResourceManager.GetString("MENU_CALCULATORS", resourceCulture);
            }
        }
        
        public static string MENU_CALCULATORS_MAX_CHARGES {
            get {
                return ResourceManager.GetString("MENU_CALCULATORS_MAX_CHARGES", resourceCulture);
            }
        }
        
        public static string MENU_CALCULATORS_MAX_CHARGES_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_CALCULATORS_MAX_CHARGES_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_CALCULATORS_RRSO {
            get {
                return ResourceManager.GetString("MENU_CALCULATORS_RRSO", resourceCulture);
            }
        }
        
        public static string MENU_CALCULATORS_RRSO_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_CALCULATORS_RRSO_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_CALCULATORS_WINDOWS {
            get {
                return ResourceManager.GetString("MENU_CALCULATORS_WINDOWS", resourceCulture);
            }
        }
        
        public static string MENU_CALCULATORS_WINDOWS_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_CALCULATORS_WINDOWS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_CHANGE_PASSWORD {
            get {
                return ResourceManager.GetString("MENU_CHANGE_PASSWORD", resourceCulture);
            }
        }
        
        public static string MENU_CHANGE_POINT {
            get {
                return ResourceManager.GetString("MENU_CHANGE_POINT", resourceCulture);
            }
        }
        
        public static string MENU_CLOSE {
            get {
                return ResourceManager.GetString("MENU_CLOSE", resourceCulture);
            }
        }
        
        public static string MENU_DATABASE {
            get {
                return ResourceManager.GetString("MENU_DATABASE", resourceCulture);
            }
        }
        
        public static string MENU_DATABASE_ARCHIVE {
            get {
                return ResourceManager.GetString("MENU_DATABASE_ARCHIVE", resourceCulture);
            }
        }
        
        public static string MENU_DATABASE_ARCHIVE_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_DATABASE_ARCHIVE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_DATABASE_BACKUP {
            get {
                return ResourceManager.GetString("MENU_DATABASE_BACKUP", resourceCulture);
            }
        }
        
        public static string MENU_DATABASE_BACKUP_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_DATABASE_BACKUP_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_DATABASE_REBUILD_INDEXES {
            get {
                return ResourceManager.GetString("MENU_DATABASE_REBUILD_INDEXES", resourceCulture);
            }
        }
        
        public static string MENU_DATABASE_REBUILD_INDEXES_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_DATABASE_REBUILD_INDEXES_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_DATABASE_RECREATE {
            get {
                return ResourceManager.GetString("MENU_DATABASE_RECREATE", resourceCulture);
            }
        }
        
        public static string MENU_DATABASE_RECREATE_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_DATABASE_RECREATE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_DATABASE_RESTORE {
            get {
                return ResourceManager.GetString("MENU_DATABASE_RESTORE", resourceCulture);
            }
        }
        
        public static string MENU_DATABASE_RESTORE_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_DATABASE_RESTORE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_DEVICES {
            get {
                return ResourceManager.GetString("MENU_DEVICES", resourceCulture);
            }
        }
        
        public static string MENU_DEVICES_BARCODE_READER {
            get {
                return ResourceManager.GetString("MENU_DEVICES_BARCODE_READER", resourceCulture);
            }
        }
        
        public static string MENU_DEVICES_BARCODE_READER_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_DEVICES_BARCODE_READER_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_DEVICES_FISCAL_PRINTER {
            get {
                return ResourceManager.GetString("MENU_DEVICES_FISCAL_PRINTER", resourceCulture);
            }
        }
        
        public static string MENU_DEVICES_FISCAL_PRINTER_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_DEVICES_FISCAL_PRINTER_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_DEVICES_SIGNATURE_PAD {
            get {
                return ResourceManager.GetString("MENU_DEVICES_SIGNATURE_PAD", resourceCulture);
            }
        }
        
        public static string MENU_DEVICES_SIGNATURE_PAD_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_DEVICES_SIGNATURE_PAD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_DEVICES_SMS_SENDER {
            get {
                return ResourceManager.GetString("MENU_DEVICES_SMS_SENDER", resourceCulture);
            }
        }
        
        public static string MENU_DEVICES_SMS_SENDER_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_DEVICES_SMS_SENDER_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_EDITOR {
            get {
                return ResourceManager.GetString("MENU_EDITOR", resourceCulture);
            }
        }
        
        public static string MENU_EDITOR_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_EDITOR_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_HELP {
            get {
                return ResourceManager.GetString("MENU_HELP", resourceCulture);
            }
        }
        
        public static string MENU_HELP_CHANGE_LOG {
            get {
                return ResourceManager.GetString("MENU_HELP_CHANGE_LOG", resourceCulture);
            }
        }
        
        public static string MENU_HELP_CHANGE_LOG_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_HELP_CHANGE_LOG_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_HELP_INSTALATION {
            get {
                return ResourceManager.GetString("MENU_HELP_INSTALATION", resourceCulture);
            }
        }
        
        public static string MENU_HELP_INSTALATION_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_HELP_INSTALATION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_HELP_NEW_REGULATIONS {
            get {
                return ResourceManager.GetString("MENU_HELP_NEW_REGULATIONS", resourceCulture);
            }
        }
        
        public static string MENU_HELP_NEW_REGULATIONS_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_HELP_NEW_REGULATIONS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_HELP_STEP_BY_STEP {
            get {
                return ResourceManager.GetString("MENU_HELP_STEP_BY_STEP", resourceCulture);
            }
        }
        
        public static string MENU_HELP_STEP_BY_STEP_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_HELP_STEP_BY_STEP_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_HELP_TEMPLATES {
            get {
                return ResourceManager.GetString("MENU_HELP_TEMPLATES", resourceCulture);
            }
        }
        
        public static string MENU_HELP_TEMPLATES_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_HELP_TEMPLATES_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_HELP_USER_MANUAL {
            get {
                return ResourceManager.GetString("MENU_HELP_USER_MANUAL", resourceCulture);
            }
        }
        
        public static string MENU_HELP_USER_MANUAL_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_HELP_USER_MANUAL_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_LICENSE {
            get {
                return ResourceManager.GetString("MENU_LICENSE", resourceCulture);
            }
        }
        
        public static string MENU_LOGOUT {
            get {
                return ResourceManager.GetString("MENU_LOGOUT", resourceCulture);
            }
        }
        
        public static string MENU_NO_PERMISSION {
            get {
                return ResourceManager.GetString("MENU_NO_PERMISSION", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_0 {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_0", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_0_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_0_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_1 {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_1", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_1_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_1_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_2 {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_2", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_2_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_2_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_3 {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_3", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_3_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_3_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_4 {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_4", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_4_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_4_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_5 {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_5", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_5_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_5_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_6 {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_6", resourceCulture);
            }
        }
        
        public static string MENU_REGULATIONS_6_TOOLTIP {
            get {
                return ResourceManager.GetString("MENU_REGULATIONS_6_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MENU_TECHNICAL_SETTINGS {
            get {
                return ResourceManager.GetString("MENU_TECHNICAL_SETTINGS", resourceCulture);
            }
        }
        
        public static string MENU_UPDATES {
            get {
                return ResourceManager.GetString("MENU_UPDATES", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_CASHSTATE {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_CASHSTATE", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_CASHSTATE_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_CASHSTATE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_DAILY {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_DAILY", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_DAILY_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_DAILY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_EXPENSES {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_EXPENSES", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_EXPENSES_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_EXPENSES_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_PAYMENTS {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_PAYMENTS", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_PAYMENTS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_PAYMENTS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_REFUNDS {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_REFUNDS", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_REFUNDS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_REFUNDS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_REPORTS {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_REPORTS", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_REPORTS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_REPORTS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_SALES {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_SALES", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_SALES_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_SALES_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_ACCOUNTING_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_ACCOUNTING_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CONFIGURATION {
            get {
                return ResourceManager.GetString("MODULE_CONFIGURATION", resourceCulture);
            }
        }
        
        public static string MODULE_CONFIGURATION_COMPANY {
            get {
                return ResourceManager.GetString("MODULE_CONFIGURATION_COMPANY", resourceCulture);
            }
        }
        
        public static string MODULE_CONFIGURATION_COMPANY_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CONFIGURATION_COMPANY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CONFIGURATION_OTHERS {
            get {
                return ResourceManager.GetString("MODULE_CONFIGURATION_OTHERS", resourceCulture);
            }
        }
        
        public static string MODULE_CONFIGURATION_OTHERS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CONFIGURATION_OTHERS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CONFIGURATION_SCHEMES {
            get {
                return ResourceManager.GetString("MODULE_CONFIGURATION_SCHEMES", resourceCulture);
            }
        }
        
        public static string MODULE_CONFIGURATION_SCHEMES_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CONFIGURATION_SCHEMES_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CONFIGURATION_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CONFIGURATION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_DETAILS {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_DETAILS", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_DETAILS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_DETAILS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_LOAN_DETAILS {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_LOAN_DETAILS", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_LOAN_DETAILS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_LOAN_DETAILS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_LOANS {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_LOANS", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_LOANS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_LOANS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_PURCHASE_DETAILS {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_PURCHASE_DETAILS", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_PURCHASE_DETAILS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_PURCHASE_DETAILS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_PURCHASES {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_PURCHASES", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_PURCHASES_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_PURCHASES_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_REGISTRY {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_REGISTRY", resourceCulture);
            }
        }
        
        public static string MODULE_CONTRACT_REGISTRY_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CONTRACT_REGISTRY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CUSTOMERS {
            get {
                return ResourceManager.GetString("MODULE_CUSTOMERS", resourceCulture);
            }
        }
        
        public static string MODULE_CUSTOMERS_LOANS {
            get {
                return ResourceManager.GetString("MODULE_CUSTOMERS_LOANS", resourceCulture);
            }
        }
        
        public static string MODULE_CUSTOMERS_LOANS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CUSTOMERS_LOANS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CUSTOMERS_REGISTRY {
            get {
                return ResourceManager.GetString("MODULE_CUSTOMERS_REGISTRY", resourceCulture);
            }
        }
        
        public static string MODULE_CUSTOMERS_REGISTRY_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CUSTOMERS_REGISTRY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_CUSTOMERS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_CUSTOMERS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_SCHEDULE {
            get {
                return ResourceManager.GetString("MODULE_SCHEDULE", resourceCulture);
            }
        }
        
        public static string MODULE_SCHEDULE_HISTORY {
            get {
                return ResourceManager.GetString("MODULE_SCHEDULE_HISTORY", resourceCulture);
            }
        }
        
        public static string MODULE_SCHEDULE_HISTORY_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_SCHEDULE_HISTORY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_SCHEDULE_PLANNING {
            get {
                return ResourceManager.GetString("MODULE_SCHEDULE_PLANNING", resourceCulture);
            }
        }
        
        public static string MODULE_SCHEDULE_PLANNING_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_SCHEDULE_PLANNING_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_SCHEDULE_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_SCHEDULE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS_COMMITMENT {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS_COMMITMENT", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS_COMMITMENT_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS_COMMITMENT_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS_CONTRACT_QUANTITY {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS_CONTRACT_QUANTITY", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS_CONTRACT_QUANTITY_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS_CONTRACT_QUANTITY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS_EVENTS_STORY {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS_EVENTS_STORY", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS_EVENTS_STORY_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS_EVENTS_STORY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS_SALES_BY_CATEGORY {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS_SALES_BY_CATEGORY", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS_SALES_BY_CATEGORY_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS_SALES_BY_CATEGORY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS_VALUES {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS_VALUES", resourceCulture);
            }
        }
        
        public static string MODULE_STATISTICS_VALUES_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STATISTICS_VALUES_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STORE {
            get {
                return ResourceManager.GetString("MODULE_STORE", resourceCulture);
            }
        }
        
        public static string MODULE_STORE_ALENATION {
            get {
                return ResourceManager.GetString("MODULE_STORE_ALENATION", resourceCulture);
            }
        }
        
        public static string MODULE_STORE_ALENATION_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STORE_ALENATION_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STORE_HISTORY {
            get {
                return ResourceManager.GetString("MODULE_STORE_HISTORY", resourceCulture);
            }
        }
        
        public static string MODULE_STORE_HISTORY_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STORE_HISTORY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STORE_INVENTORY {
            get {
                return ResourceManager.GetString("MODULE_STORE_INVENTORY", resourceCulture);
            }
        }
        
        public static string MODULE_STORE_INVENTORY_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STORE_INVENTORY_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STORE_PRECIOUS_METALS {
            get {
                return ResourceManager.GetString("MODULE_STORE_PRECIOUS_METALS", resourceCulture);
            }
        }
        
        public static string MODULE_STORE_PRECIOUS_METALS_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STORE_PRECIOUS_METALS_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STORE_STATE {
            get {
                return ResourceManager.GetString("MODULE_STORE_STATE", resourceCulture);
            }
        }
        
        public static string MODULE_STORE_STATE_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STORE_STATE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MODULE_STORE_TOOLTIP {
            get {
                return ResourceManager.GetString("MODULE_STORE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string MONTHLY {
            get {
                return ResourceManager.GetString("MONTHLY", resourceCulture);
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
        
        public static string OPERATION_TYPE {
            get {
                return ResourceManager.GetString("OPERATION_TYPE", resourceCulture);
            }
        }
        
        public static string PAWNS_DESCRIPTION {
            get {
                return ResourceManager.GetString("PAWNS_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string PAWNS_QUANTITY {
            get {
                return ResourceManager.GetString("PAWNS_QUANTITY", resourceCulture);
            }
        }
        
        public static string PAWNS_TOTAL_VALUE1 {
            get {
                return ResourceManager.GetString("PAWNS_TOTAL_VALUE1", resourceCulture);
            }
        }
        
        public static string PAWNS_TOTAL_VALUE2 {
            get {
                return ResourceManager.GetString("PAWNS_TOTAL_VALUE2", resourceCulture);
            }
        }
        
        public static string PAWNS_VALUE1 {
            get {
                return ResourceManager.GetString("PAWNS_VALUE1", resourceCulture);
            }
        }
        
        public static string PAWNS_VALUE2 {
            get {
                return ResourceManager.GetString("PAWNS_VALUE2", resourceCulture);
            }
        }
        
        public static string PAWNS_VALUE3 {
            get {
                return ResourceManager.GetString("PAWNS_VALUE3", resourceCulture);
            }
        }
        
        public static string PAWNS_VALUE4 {
            get {
                return ResourceManager.GetString("PAWNS_VALUE4", resourceCulture);
            }
        }
        
        public static string PAWNSHOP_DATA {
            get {
                return ResourceManager.GetString("PAWNSHOP_DATA", resourceCulture);
            }
        }
        
        public static string PAYMENT_DATE {
            get {
                return ResourceManager.GetString("PAYMENT_DATE", resourceCulture);
            }
        }
        
        public static string PAYMENT_FORM {
            get {
                return ResourceManager.GetString("PAYMENT_FORM", resourceCulture);
            }
        }
        
        public static string PAYMENT_NUMBER {
            get {
                return ResourceManager.GetString("PAYMENT_NUMBER", resourceCulture);
            }
        }
        
        public static string PAYMENT_OF_INTEREST_CHARGES {
            get {
                return ResourceManager.GetString("PAYMENT_OF_INTEREST_CHARGES", resourceCulture);
            }
        }
        
        public static string PAYMENT_OF_LOAN {
            get {
                return ResourceManager.GetString("PAYMENT_OF_LOAN", resourceCulture);
            }
        }
        
        public static string PAYMENT_QUANTITY {
            get {
                return ResourceManager.GetString("PAYMENT_QUANTITY", resourceCulture);
            }
        }
        
        public static string PAYMENT_TOTAL {
            get {
                return ResourceManager.GetString("PAYMENT_TOTAL", resourceCulture);
            }
        }
        
        public static string PLEASE_WAIT {
            get {
                return ResourceManager.GetString("PLEASE_WAIT", resourceCulture);
            }
        }
        
        public static string PRECIOUS_METALS_HEADER {
            get {
                return ResourceManager.GetString("PRECIOUS_METALS_HEADER", resourceCulture);
            }
        }
        
        public static string PRECIOUS_METALS_HEADER_FILTER {
            get {
                return ResourceManager.GetString("PRECIOUS_METALS_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string PRECIOUS_METALS_SHOW_DETAILS {
            get {
                return ResourceManager.GetString("PRECIOUS_METALS_SHOW_DETAILS", resourceCulture);
            }
        }
        
        public static string PROFIT_LOSS {
            get {
                return ResourceManager.GetString("PROFIT_LOSS", resourceCulture);
            }
        }
        
        public static string PURCHASE_AMOUNT {
            get {
                return ResourceManager.GetString("PURCHASE_AMOUNT", resourceCulture);
            }
        }
        
        public static string PURCHASE_THINGS_QUANTITY {
            get {
                return ResourceManager.GetString("PURCHASE_THINGS_QUANTITY", resourceCulture);
            }
        }
        
        public static string PURCHASE_THINGS_VALUE {
            get {
                return ResourceManager.GetString("PURCHASE_THINGS_VALUE", resourceCulture);
            }
        }
        
        public static string QUANTITY {
            get {
                return ResourceManager.GetString("QUANTITY", resourceCulture);
            }
        }
        
        public static string QUANTITY_REF {
            get {
                return ResourceManager.GetString("QUANTITY_REF", resourceCulture);
            }
        }
        
        public static string REFUND_AMOUNT {
            get {
                return ResourceManager.GetString("REFUND_AMOUNT", resourceCulture);
            }
        }
        
        public static string REFUND_DATE {
            get {
                return ResourceManager.GetString("REFUND_DATE", resourceCulture);
            }
        }
        
        public static string REFUND_NUMBER {
            get {
                return ResourceManager.GetString("REFUND_NUMBER", resourceCulture);
            }
        }
        
        public static string REFUND_SURPLUS {
            get {
                return ResourceManager.GetString("REFUND_SURPLUS", resourceCulture);
            }
        }
        
        public static string REFUND_SURPLUS_FEE {
            get {
                return ResourceManager.GetString("REFUND_SURPLUS_FEE", resourceCulture);
            }
        }
        
        public static string REPORT_TYPE {
            get {
                return ResourceManager.GetString("REPORT_TYPE", resourceCulture);
            }
        }
        
        public static string RIBBONCOMMANDS_MODULEGROUPNAME_CONFIG {
            get {
                return ResourceManager.GetString("RIBBONCOMMANDS_MODULEGROUPNAME_CONFIG", resourceCulture);
            }
        }
        
        public static string SALE_AMOUNT {
            get {
                return ResourceManager.GetString("SALE_AMOUNT", resourceCulture);
            }
        }
        
        public static string SALE_DATE {
            get {
                return ResourceManager.GetString("SALE_DATE", resourceCulture);
            }
        }
        
        public static string SALE_FISCAL_RECEIPT_NO {
            get {
                return ResourceManager.GetString("SALE_FISCAL_RECEIPT_NO", resourceCulture);
            }
        }
        
        public static string SALE_INVOICE_NUMBER {
            get {
                return ResourceManager.GetString("SALE_INVOICE_NUMBER", resourceCulture);
            }
        }
        
        public static string SALE_PROFIT {
            get {
                return ResourceManager.GetString("SALE_PROFIT", resourceCulture);
            }
        }
        
        public static string SALE_PROFIT_NET {
            get {
                return ResourceManager.GetString("SALE_PROFIT_NET", resourceCulture);
            }
        }
        
        public static string SALE_REMARKS {
            get {
                return ResourceManager.GetString("SALE_REMARKS", resourceCulture);
            }
        }
        
        public static string SALE_THINGS_QUANTITY {
            get {
                return ResourceManager.GetString("SALE_THINGS_QUANTITY", resourceCulture);
            }
        }
        
        public static string SALE_THINGS_VALUE {
            get {
                return ResourceManager.GetString("SALE_THINGS_VALUE", resourceCulture);
            }
        }
        
        public static string SALE_VAT_GTU {
            get {
                return ResourceManager.GetString("SALE_VAT_GTU", resourceCulture);
            }
        }
        
        public static string SALE_VAT_OT {
            get {
                return ResourceManager.GetString("SALE_VAT_OT", resourceCulture);
            }
        }
        
        public static string SALE_VAT_VALUE {
            get {
                return ResourceManager.GetString("SALE_VAT_VALUE", resourceCulture);
            }
        }
        
        public static string SALES_ADDITIONAL_INFO {
            get {
                return ResourceManager.GetString("SALES_ADDITIONAL_INFO", resourceCulture);
            }
        }
        
        public static string SETTINGS_CHARGES_CHARGES_INFO {
            get {
                return ResourceManager.GetString("SETTINGS_CHARGES_CHARGES_INFO", resourceCulture);
            }
        }
        
        public static string SETTINGS_CHARGES_CHARGES_VALUE {
            get {
                return ResourceManager.GetString("SETTINGS_CHARGES_CHARGES_VALUE", resourceCulture);
            }
        }
        
        public static string SETTINGS_CHARGES_CHART {
            get {
                return ResourceManager.GetString("SETTINGS_CHARGES_CHART", resourceCulture);
            }
        }
        
        public static string SETTINGS_CHARGES_TOTAL_PRECENT_IN_PERIOD {
            get {
                return ResourceManager.GetString("SETTINGS_CHARGES_TOTAL_PRECENT_IN_PERIOD", resourceCulture);
            }
        }
        
        public static string SETTINGS_CUSTOMER_ADDITIONAL_DATA {
            get {
                return ResourceManager.GetString("SETTINGS_CUSTOMER_ADDITIONAL_DATA", resourceCulture);
            }
        }
        
        public static string SETTINGS_CUSTOMER_PARAMETER_NAME {
            get {
                return ResourceManager.GetString("SETTINGS_CUSTOMER_PARAMETER_NAME", resourceCulture);
            }
        }
        
        public static string SETTINGS_INPUT_CUSTOMER_ADDITIONAL_DATA {
            get {
                return ResourceManager.GetString("SETTINGS_INPUT_CUSTOMER_ADDITIONAL_DATA", resourceCulture);
            }
        }
        
        public static string SETTINGS_INPUT_OVERDUE_LEVELS {
            get {
                return ResourceManager.GetString("SETTINGS_INPUT_OVERDUE_LEVELS", resourceCulture);
            }
        }
        
        public static string SETTINGS_OVERDUE_LEVELS_DAYS {
            get {
                return ResourceManager.GetString("SETTINGS_OVERDUE_LEVELS_DAYS", resourceCulture);
            }
        }
        
        public static string SETTINGS_OVERDUE_LEVELS_DAYS_AND_NAMES {
            get {
                return ResourceManager.GetString("SETTINGS_OVERDUE_LEVELS_DAYS_AND_NAMES", resourceCulture);
            }
        }
        
        public static string SETTINGS_OVERDUE_LEVELS_NAME {
            get {
                return ResourceManager.GetString("SETTINGS_OVERDUE_LEVELS_NAME", resourceCulture);
            }
        }
        
        public static string STATE_FOR_DAY {
            get {
                return ResourceManager.GetString("STATE_FOR_DAY", resourceCulture);
            }
        }
        
        public static string STATICSICS_SALES_HEADER {
            get {
                return ResourceManager.GetString("STATICSICS_SALES_HEADER", resourceCulture);
            }
        }
        
        public static string STATICSICS_SALES_HEADER_FILTER {
            get {
                return ResourceManager.GetString("STATICSICS_SALES_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string STATISTICS_CASH {
            get {
                return ResourceManager.GetString("STATISTICS_CASH", resourceCulture);
            }
        }
        
        public static string STATISTICS_COMMITMENT {
            get {
                return ResourceManager.GetString("STATISTICS_COMMITMENT", resourceCulture);
            }
        }
        
        public static string STATISTICS_HEADER {
            get {
                return ResourceManager.GetString("STATISTICS_HEADER", resourceCulture);
            }
        }
        
        public static string STATISTICS_HEADER_FILTER {
            get {
                return ResourceManager.GetString("STATISTICS_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string STATISTICS_LOANS {
            get {
                return ResourceManager.GetString("STATISTICS_LOANS", resourceCulture);
            }
        }
        
        public static string STATISTICS_LOANS_CURRENT {
            get {
                return ResourceManager.GetString("STATISTICS_LOANS_CURRENT", resourceCulture);
            }
        }
        
        public static string STATISTICS_LOANS_OVERDUE {
            get {
                return ResourceManager.GetString("STATISTICS_LOANS_OVERDUE", resourceCulture);
            }
        }
        
        public static string STATISTICS_SUMMARY {
            get {
                return ResourceManager.GetString("STATISTICS_SUMMARY", resourceCulture);
            }
        }
        
        public static string STATISTICS_THINGS {
            get {
                return ResourceManager.GetString("STATISTICS_THINGS", resourceCulture);
            }
        }
        
        public static string STATISTICS_THINGS_FROM_LOANS {
            get {
                return ResourceManager.GetString("STATISTICS_THINGS_FROM_LOANS", resourceCulture);
            }
        }
        
        public static string STATISTICS_THINGS_OTHERS {
            get {
                return ResourceManager.GetString("STATISTICS_THINGS_OTHERS", resourceCulture);
            }
        }
        
        public static string STATISTICS_THINGS_PURCHASED {
            get {
                return ResourceManager.GetString("STATISTICS_THINGS_PURCHASED", resourceCulture);
            }
        }
        
        public static string STATUS_CASHSTATE {
            get {
                return ResourceManager.GetString("STATUS_CASHSTATE", resourceCulture);
            }
        }
        
        public static string STATUS_CASHSTATE_TOOLTIP {
            get {
                return ResourceManager.GetString("STATUS_CASHSTATE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string STATUS_COLORS_BLUE {
            get {
                return ResourceManager.GetString("STATUS_COLORS_BLUE", resourceCulture);
            }
        }
        
        public static string STATUS_COLORS_GRAY {
            get {
                return ResourceManager.GetString("STATUS_COLORS_GRAY", resourceCulture);
            }
        }
        
        public static string STATUS_POINT {
            get {
                return ResourceManager.GetString("STATUS_POINT", resourceCulture);
            }
        }
        
        public static string STATUS_REGISTERED {
            get {
                return ResourceManager.GetString("STATUS_REGISTERED", resourceCulture);
            }
        }
        
        public static string STATUS_USER {
            get {
                return ResourceManager.GetString("STATUS_USER", resourceCulture);
            }
        }
        
        public static string STORE_ALENATION_DATE {
            get {
                return ResourceManager.GetString("STORE_ALENATION_DATE", resourceCulture);
            }
        }
        
        public static string STORE_ALIENATION_HEADER {
            get {
                return ResourceManager.GetString("STORE_ALIENATION_HEADER", resourceCulture);
            }
        }
        
        public static string STORE_ALIENATION_HEADER_FILTER {
            get {
                return ResourceManager.GetString("STORE_ALIENATION_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string STORE_CUSTOMER {
            get {
                return ResourceManager.GetString("STORE_CUSTOMER", resourceCulture);
            }
        }
        
        public static string STORE_HEADER {
            get {
                return ResourceManager.GetString("STORE_HEADER", resourceCulture);
            }
        }
        
        public static string STORE_HEADER_FILTER {
            get {
                return ResourceManager.GetString("STORE_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string STORE_HISTORY_HEADER {
            get {
                return ResourceManager.GetString("STORE_HISTORY_HEADER", resourceCulture);
            }
        }
        
        public static string STORE_HISTORY_HEADER_FILTER {
            get {
                return ResourceManager.GetString("STORE_HISTORY_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string STORE_INVENTORY_CANNOT_FIND_THING {
            get {
                return ResourceManager.GetString("STORE_INVENTORY_CANNOT_FIND_THING", resourceCulture);
            }
        }
        
        public static string STORE_INVENTORY_DISPLAY {
            get {
                return ResourceManager.GetString("STORE_INVENTORY_DISPLAY", resourceCulture);
            }
        }
        
        public static string STORE_INVENTORY_HEADER_FILTER {
            get {
                return ResourceManager.GetString("STORE_INVENTORY_HEADER_FILTER", resourceCulture);
            }
        }
        
        public static string STORE_INVENTORY_STATE_ON_DAY {
            get {
                return ResourceManager.GetString("STORE_INVENTORY_STATE_ON_DAY", resourceCulture);
            }
        }
        
        public static string STORE_INVENTORY_THING_MARKED {
            get {
                return ResourceManager.GetString("STORE_INVENTORY_THING_MARKED", resourceCulture);
            }
        }
        
        public static string STORE_INVENTORY_THING_RETURNED {
            get {
                return ResourceManager.GetString("STORE_INVENTORY_THING_RETURNED", resourceCulture);
            }
        }
        
        public static string STORE_INVENTORY_THING_SOLD {
            get {
                return ResourceManager.GetString("STORE_INVENTORY_THING_SOLD", resourceCulture);
            }
        }
        
        public static string STORE_PRECIOUS_METALS {
            get {
                return ResourceManager.GetString("STORE_PRECIOUS_METALS", resourceCulture);
            }
        }
        
        public static string STORE_PROFIT_GROSS {
            get {
                return ResourceManager.GetString("STORE_PROFIT_GROSS", resourceCulture);
            }
        }
        
        public static string STORE_PURCHASE_AVERAGE_PRICE {
            get {
                return ResourceManager.GetString("STORE_PURCHASE_AVERAGE_PRICE", resourceCulture);
            }
        }
        
        public static string STORE_PURCHASE_PRICE {
            get {
                return ResourceManager.GetString("STORE_PURCHASE_PRICE", resourceCulture);
            }
        }
        
        public static string STORE_PURCHASE_TYPE {
            get {
                return ResourceManager.GetString("STORE_PURCHASE_TYPE", resourceCulture);
            }
        }
        
        public static string STORE_PURCHASE_VALUE {
            get {
                return ResourceManager.GetString("STORE_PURCHASE_VALUE", resourceCulture);
            }
        }
        
        public static string STORE_PURCHASE_VALUE_ON_STATE {
            get {
                return ResourceManager.GetString("STORE_PURCHASE_VALUE_ON_STATE", resourceCulture);
            }
        }
        
        public static string STORE_SALE_VALUE {
            get {
                return ResourceManager.GetString("STORE_SALE_VALUE", resourceCulture);
            }
        }
        
        public static string STORE_SHOW_PRECIOUS_METALS {
            get {
                return ResourceManager.GetString("STORE_SHOW_PRECIOUS_METALS", resourceCulture);
            }
        }
        
        public static string STORE_STATUS {
            get {
                return ResourceManager.GetString("STORE_STATUS", resourceCulture);
            }
        }
        
        public static string STORE_SUGESTED_PRICE {
            get {
                return ResourceManager.GetString("STORE_SUGESTED_PRICE", resourceCulture);
            }
        }
        
        public static string STORE_THINGS {
            get {
                return ResourceManager.GetString("STORE_THINGS", resourceCulture);
            }
        }
        
        public static string STORE_TRIAL_NAME {
            get {
                return ResourceManager.GetString("STORE_TRIAL_NAME", resourceCulture);
            }
        }
        
        public static string STORE_TRIAL_REF_NAME {
            get {
                return ResourceManager.GetString("STORE_TRIAL_REF_NAME", resourceCulture);
            }
        }
        
        public static string STORE_TYPE {
            get {
                return ResourceManager.GetString("STORE_TYPE", resourceCulture);
            }
        }
        
        public static string TAX_DATA {
            get {
                return ResourceManager.GetString("TAX_DATA", resourceCulture);
            }
        }
        
        public static string THING_STATUS {
            get {
                return ResourceManager.GetString("THING_STATUS", resourceCulture);
            }
        }
        
        public static string THINGS_ADDITIONAL_MARKS {
            get {
                return ResourceManager.GetString("THINGS_ADDITIONAL_MARKS", resourceCulture);
            }
        }
        
        public static string THINGS_AUCTIONS {
            get {
                return ResourceManager.GetString("THINGS_AUCTIONS", resourceCulture);
            }
        }
        
        public static string THINGS_BARCODE {
            get {
                return ResourceManager.GetString("THINGS_BARCODE", resourceCulture);
            }
        }
        
        public static string THINGS_CATEGORY {
            get {
                return ResourceManager.GetString("THINGS_CATEGORY", resourceCulture);
            }
        }
        
        public static string THINGS_DATE_IN {
            get {
                return ResourceManager.GetString("THINGS_DATE_IN", resourceCulture);
            }
        }
        
        public static string THINGS_DESCRIPTION {
            get {
                return ResourceManager.GetString("THINGS_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string THINGS_KIND {
            get {
                return ResourceManager.GetString("THINGS_KIND", resourceCulture);
            }
        }
        
        public static string THINGS_MARK {
            get {
                return ResourceManager.GetString("THINGS_MARK", resourceCulture);
            }
        }
        
        public static string TO_DATE {
            get {
                return ResourceManager.GetString("TO_DATE", resourceCulture);
            }
        }
        
        public static string TOTAL {
            get {
                return ResourceManager.GetString("TOTAL", resourceCulture);
            }
        }
        
        public static string UNIT_PRICE {
            get {
                return ResourceManager.GetString("UNIT_PRICE", resourceCulture);
            }
        }
        
        public static string USER {
            get {
                return ResourceManager.GetString("USER", resourceCulture);
            }
        }
        
        public static string VALUE {
            get {
                return ResourceManager.GetString("VALUE", resourceCulture);
            }
        }
    }
}
