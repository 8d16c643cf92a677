/*
 * Turns one Commitment into a dictionary of nine fixed string keys holding its loan counts
 * (current and overdue), goods figures (purchases, inputs, alienations), cash state and total, for
 * the "stat" Codes base. Every value is copied from the item without calculation or null handling.
 */
using System.Collections.Generic;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Service.Model.Reports
{
    public class CashCommitmentCodes : Codes<Commitment>
    {
        public CashCommitmentCodes()
            : base("stat")
        {
        }

        protected override IDictionary<string, object> GetCodes(Commitment item)
        {
            return new Dictionary<string, object>
            {
                { "pozyczki", item.Loans },
                { "pozyczki_biez", item.LoansCurrent },
                { "pozyczki_przet", item.LoansOverdue },
                { "towary", item.Things },
                { "towary_zak", item.ThingsPurchases },
                { "towary_przy", item.ThingsInputs },
                { "towary_prze", item.ThingsAlienations },
                { "kasa", item.CashState },
                { "razem", item.Total }
            };
        }
    }
}
