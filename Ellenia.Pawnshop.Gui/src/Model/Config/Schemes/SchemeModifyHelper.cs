/*
 * Maps scheme categories to concrete scheme entities and their editing view models, and supplies
 * the list of categories for selection. CreateModel chooses a view model by the runtime type of an
 * existing scheme, and CreateScheme builds an empty scheme from a category code. The codes in
 * SchemeTypes are the constants declared here.
 */
using System.Collections.Generic;
using Ellenia.Core.Gui.Model.Config;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Config.Schemes
{
    public class SchemeModifyHelper : ISchemeHelper
    {
        public const int LOANS = 1;
        public const int LOANS_EVENTS = 2;
        public const int PURCHASES = 3;
        public const int SALES = 4;
        public const int CASH = 5;
        public const int STORE = 6;
        public const int CHARGES = 7;
        public const int CONTACTS = 8;
        public const int PURCHASES_EVENT = 9;
        
        /// <summary>
        /// Type tests run in order and the first match wins. An item matching none of them yields
        /// null, so callers must handle a null model. Duplicate is set by the object initializer
        /// after the constructor has run, so no constructor can see its value.
        /// </summary>
        public ISchemeUpdateViewModel CreateModel<T>(T item, bool duplicate) where T : Scheme
        {
            if (item is LoanScheme)
                return new LoanSchemeUpdateViewModel(item as LoanScheme) { Duplicate = duplicate };
            if (item is EventScheme)
                return new EventSchemeUpdateViewModel(item as EventScheme) { Duplicate = duplicate };
            if (item is SaleScheme)
                return new SaleSchemeUpdateViewModel(item as SaleScheme) { Duplicate = duplicate };
            if (item is PurchaseScheme)
                return new PurchaseSchemeUpdateViewModel(item as PurchaseScheme) { Duplicate = duplicate };
            if (item is PurchaseEventScheme)
                return new PurchaseEventSchemeUpdateViewModel(item as PurchaseEventScheme) { Duplicate = duplicate };
            if (item is OtherScheme)
                return new OtherSchemeUpdateViewModel(item as OtherScheme) { Duplicate = duplicate };
            if (item is InternalsScheme)
                return new StoreReceiptSchemeUpdateViewModel(item as InternalsScheme) { Duplicate = duplicate };

            if (item is ChargesScheme)
                return new ChargesSchemeUpdateViewModel(item as ChargesScheme) { Duplicate = duplicate };

            if (item is ContactScheme)
                return new ContactSchemeUpdateViewModel(item as ContactScheme) { Duplicate = duplicate };

            return null;
        }

        /// <summary>
        /// The case labels are the raw values of LOANS, PURCHASES, STORE, CASH, CHARGES and
        /// CONTACTS. Codes 2, 4 and 9, and any unknown code, return null. Those three codes are
        /// exactly the entries that SchemeTypes builds with false as the third argument.
        /// </summary>
        public Scheme CreateScheme(int type)
        {
            switch (type)
            {
                case 1:
                    return new LoanScheme();
                case 3:
                    return new PurchaseScheme();
                case 6:
                    return new InternalsScheme();
                case 5:
                    return new OtherScheme();
                case 7:
                    return new ChargesScheme();
                case 8:
                    return new ContactScheme();
                default:
                    return null;
            }
        }
        /// <summary>
        /// A new list is built on each read, so callers get their own copy. Entries follow display
        /// order rather than numeric order: code 9 comes right after code 3.
        /// </summary>
        public IList<SchemaTypeViewModel> SchemeTypes
        {
            get
            {
                return new List<SchemaTypeViewModel>{                                        
                    new SchemaTypeViewModel(LOANS, "Umowy pożyczek", true),
                    new SchemaTypeViewModel(LOANS_EVENTS, "Obsługa pożyczek", false),
                    new SchemaTypeViewModel(PURCHASES, "Umowy kupna-sprzedaży", true), 
                    new SchemaTypeViewModel(PURCHASES_EVENT, "Obsługa umów kupna-sprzedaży", false), 
                    new SchemaTypeViewModel(SALES, "Sprzedaż towarów", false),
                    new SchemaTypeViewModel(CASH, "Wydatki, uzupełnienia", true),
                    new SchemaTypeViewModel(STORE, "Operacje magazynowe", true),
                    new SchemaTypeViewModel(CHARGES, "Opłaty inne, monity", true),
                    new SchemaTypeViewModel(CONTACTS, "Kontakty z klientem", true),
                };
            }
        }
    }
}
