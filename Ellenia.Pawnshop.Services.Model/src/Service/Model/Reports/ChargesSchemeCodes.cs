using System.Collections.Generic;

using Ellenia.Core.Service.Model.Reports;

using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    /// <summary>
    /// Mon codes
    /// </summary>    
    public class ChargesSchemeCodes : Codes<ChargesScheme>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChargesSchemeCodes"/> class.
        /// </summary>
        public ChargesSchemeCodes()
            : base("mon")
        {
        }

        /// <summary>
        /// Gets the codes.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override IDictionary<string, object> GetCodes(ChargesScheme item)
        {
            // Shares the "mon" prefix with ChargesCodes, so templates use the same placeholder
            // names for the reminder scheme's name, fee and overdue days.
            return new Dictionary<string, object>
                       {
                           { "nazwa", item.Name }, 
                           { "kwota", item.ChargeAmount },
                           { "dni", item.OverdueDays }
                       };
        }
    }
}
