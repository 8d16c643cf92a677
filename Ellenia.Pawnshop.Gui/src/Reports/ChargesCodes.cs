/*
 * Holds two mappers that share the "mon" prefix. One maps Charge records: overdue amounts and
 * days, the document number and the user symbol. The other maps ChargesScheme entries: a name, an
 * amount and a day count.
 */
using System.Collections.Generic;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Reports
{
    public class ChargesCodes : Codes<Charge>
    {
        public ChargesCodes()
            : base("mon")
        {
        }

        protected override IDictionary<string, object> GetCodes(Charge item)
        {
            return new Dictionary<string, object> {
                { "data", item.Date },
                { "termin", item.OverdueDate },
                { "zal_pozyczka", item.OverdueLoan },
                { "zal_oplaty", item.OverdueCosts },
                { "oplata", item.ChargeAmount },
                { "do_zaplaty", item.TotalAmount },
                { "numer", item.DocumentNo?.ToFullString() },
                { "przeterminowano", item.OverdueDays },
                { "opis", item.RegDescription },
                { "uzt", item.UserSymbol }
            };
        }
    }

    /// <summary>
    /// Charge and ChargesScheme both expose ChargeAmount and OverdueDays. This mapper puts them
    /// under "kwota" and "dni" instead of "oplata" and "przeterminowano", so templates for the two
    /// differ.
    /// </summary>
    public class ChargesSchemeCodes : Codes<ChargesScheme>
    {
        public ChargesSchemeCodes()
            : base("mon")
        {
        }

        protected override IDictionary<string, object> GetCodes(ChargesScheme item)
        {
            return new Dictionary<string, object>
            {
                { "nazwa", item.Name },
                { "kwota", item.ChargeAmount },
                { "dni", item.OverdueDays }
            };
        }
    }
}
