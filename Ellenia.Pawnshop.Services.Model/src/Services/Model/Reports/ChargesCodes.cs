/*
 * Flattens one Charge into a dictionary of named values for a Codes base built with the "mon"
 * prefix. Each GetCodes call builds a new dictionary from the charge's current properties.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Services.Model.Reports 
{    
    public class ChargesCodes : Codes<Charge> 
    {
        public ChargesCodes() : base("mon")
        {
        }

        protected sealed override IDictionary<string, object> GetCodes(Charge item)
        {
            // numer uses a null-conditional ToFullString, so it is null for a charge with no
            // document number. Every other entry is the raw property value.
            return new Dictionary<string, object>
            {
                {"data", item.Date},
                {"termin", item.OverdueDate},

                {"zal_pozyczka", item.OverdueLoan},
                {"zal_oplaty", item.OverdueCosts},
                {"oplata", item.ChargeAmount},
                {"do_zaplaty", item.TotalAmount},

                {"numer", item.DocumentNo?.ToFullString()},
                {"przeterminowano", item.OverdueDays},
                {"opis", item.RegDescription},
                {"uzt", item.UserSymbol},
            };
        }
    }
}
