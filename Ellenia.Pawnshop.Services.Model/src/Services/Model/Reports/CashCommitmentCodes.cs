/*
 * Turns one Commitment snapshot into a flat dictionary of named values for a report template. It
 * passes "stat" to the Codes base constructor, the same string the other statistics mappers here
 * pass.
 */
using System.Collections.Generic;

using Ellenia.Core.Service.Model.Reports;

namespace Ellenia.Pawnshop.Services.Model.Reports
{
    public class CashCommitmentCodes : Codes<Commitment>
    {
        public CashCommitmentCodes() : base("stat")
        { }

        /// <summary>
        /// Each call builds a new dictionary with nine fixed keys. Values are handed over
        /// unchanged, so how amounts are formatted is left to whatever consumes the dictionary.
        /// </summary>
        protected override IDictionary<string, object> GetCodes(Commitment item)
        {
            var dict = new Dictionary<string, object>
                {
                    // Płynność gotówkowa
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
            return dict;
        }
    }
}
