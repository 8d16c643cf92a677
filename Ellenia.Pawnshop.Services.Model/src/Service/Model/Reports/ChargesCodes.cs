/*
 * Turns one Charge into a flat dictionary of named values by overriding the GetCodes hook of the
 * generic Codes base, which receives the name "mon" from the constructor. Each key holds one
 * Charge property as it is, except the document number, which is rendered as its full string.
 */
using System.Collections.Generic;

using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model.Events;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Mon codes
    /// </summary>
    public class ChargesCodes : Codes<Charge>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChargesCodes"/> class.
        /// </summary>
        public ChargesCodes()
            : base("mon")
        {
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(Charge item)
        {
            // The document number is optional. When DocumentNo is null, "numer" maps to null
            // instead of throwing, and every other key is still present.
            return new Dictionary<string, object>
                       {
                           { "data", item.Date },
                           { "termin", item.OverdueDate },
                           { "zal_pozyczka", item.OverdueLoan },
                           { "zal_oplaty", item.OverdueCosts },
                           { "oplata", item.ChargeAmount },
                           { "do_zaplaty", item.TotalAmount },
                           { "numer", item.DocumentNo != null ? item.DocumentNo.ToFullString() : null },
                           { "przeterminowano", item.OverdueDays },
                           { "opis", item.RegDescription },
                           { "uzt", item.UserSymbol }
                       };
        }
    }
}
