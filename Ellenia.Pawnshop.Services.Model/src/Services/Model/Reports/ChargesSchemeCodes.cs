/*
 * Maps a ChargesScheme to three named values: its name, charge amount and overdue days. It uses
 * the same "mon" prefix as ChargesCodes, so both register under one prefix.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    public class ChargesSchemeCodes : Codes<ChargesScheme> 
    {
        public ChargesSchemeCodes()
            : base("mon")
        {
        }

        protected sealed override IDictionary<string, object> GetCodes(ChargesScheme item)
        {
            return new Dictionary<string, object>
            {
                {"nazwa", item.Name},
                {"kwota", item.ChargeAmount},
                {"dni", item.OverdueDays},
            };
        }
    }
}
