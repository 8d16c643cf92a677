/*
 * Holds statistics rows, each with two groups of count, amount and costs, where a group's total is
 * its amount plus its costs. The subclasses change only Description. A Date equal to
 * DateTime.MinValue yields a fixed summary label for a totals row, and any other date is formatted
 * per day or per month. All the types are marked serializable.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class Statisticts
    {
        private DateTime _date;

        public DateTime Date { get { return _date; } }
        /// <summary>
        /// Empty in the base class; the subclasses override it to label the row.
        /// </summary>
        public virtual string Description { get { return ""; } }
        /// <summary>
        /// Four-digit year followed by the current culture's abbreviated month name.
        /// </summary>
        public string YearMonth { get { return Date.ToString("yyyy MMM"); } }
        public int Count1 { get; set; }
        public decimal Amount1 { get; set; }
        public decimal Costs1 { get; set; }
        /// <summary>
        /// Computed on each read, e.g. Amount1 100 plus Costs1 15 gives 115.
        /// </summary>
        public decimal Total1 { get { return Amount1 + Costs1; } }
        public int Count2 { get; set; }
        public decimal Amount2 { get; set; }
        public decimal Costs2 { get; set; }
        public decimal Total2 { get { return Amount2 + Costs2; } }

    }
    [Serializable]
    public class LoansPaymentsPerDay : Statisticts
    {
        public override string Description
        {
            // DateTime.MinValue marks the totals row; "d" is the current culture's short date
            // pattern.
            get { return Date == DateTime.MinValue ? "Ł Ą C Z N I E:" : Date.ToString("d"); }
        }
    }
    [Serializable]
    public class LoansPaymentsPerMonth : Statisticts
    {
        public override string Description
        {
            // Full month name after the year, so each row labels one month.
            get { return Date == DateTime.MinValue ? "Ł Ą C Z N I E:" : Date.ToString("yyyy MMMM"); }
        }
    }
    [Serializable]
    public class PurchasesSalesPerDay : Statisticts
    {
        public override string Description
        {
            get { return Date == DateTime.MinValue ? "Ł Ą C Z N I E:" : Date.ToString("d"); }
        }
    }
    [Serializable]
    public class PurchasesSalesPerMonth : Statisticts
    {
        public override string Description
        {
            get { return Date == DateTime.MinValue ? "Ł Ą C Z N I E:" : Date.ToString("yyyy MMMM"); }
        }
    }


}
