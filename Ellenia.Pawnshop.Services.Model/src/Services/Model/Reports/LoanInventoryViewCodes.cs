/*
 * Exposes one LoanInventoryView as named values under the "um" prefix. That is the prefix
 * LoanViewCodes uses, so keys such as nr_umowy, kwota and data carry the same names in both.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    public class LoanInventoryViewCodes : Codes<LoanInventoryView> 
    {
        public LoanInventoryViewCodes() : base("um")
        {
        }

        protected sealed override IDictionary<string, object> GetCodes(LoanInventoryView item)
        {
            // The combined customer text comes ready-made from CustomerAndAddress, while name and
            // address are also given separately. nr_umowy_dl is read from FullNumber instead of
            // being formatted here.
            return new Dictionary<string, object>
            {
                {"nr_umowy", item.ContractNo},
                {"nr_umowy_dl", item.FullNumber},
                
                {"klient", item.CustomerAndAddress},
                {"klient_nazwa", item.Customer},
                {"klient_adres", item.Address},

                {"data", item.Date},
                {"kwota", item.Amount},
                {"kwota_przej", item.AlienationAmount},
                {"towary", item.Things},
                {"towary_przej", item.AlienationThings},
            };
        }
    }
}
