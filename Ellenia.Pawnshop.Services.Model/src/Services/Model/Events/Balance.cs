/*
 * Event subclass carrying optional period totals of loans, payments, purchases, sales, expenses,
 * supplements and refunds. Any of them may be null when not set.
 */
using System;
using Ellenia.Core.Services;
using Ellenia.Pawnshop.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    [Serializable]
    public class Balance: Event
    {

        public decimal? Loans { get; set; }

        public decimal? Payments { get; set; }

        public decimal? Purchases { get; set; }

        public decimal? Sales { get; set; }

        public decimal? Expenses { get; set; }

        public decimal? Supplements { get; set; }

        public decimal? Refunds { get; set; }

        /// <summary>
        /// Fixed label for this event kind.
        /// </summary>
        public override string Operation { get { return "Saldo"; } }

    }

}
