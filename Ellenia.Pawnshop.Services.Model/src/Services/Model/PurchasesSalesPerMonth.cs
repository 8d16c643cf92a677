/*
 * Monthly statistics row labelled with the year and the month name in the current culture, or with
 * a totals label when Date is DateTime.MinValue.
 */
namespace Ellenia.Pawnshop.Services.Model
{
    using System;

    [Serializable]
    public class PurchasesSalesPerMonth : Statisticts
    {
        public override string Description
        {
            get { return Date != DateTime.MinValue ? Date.ToString("yyyy MMMM") : "Ł Ą C Z N I E:"; }
        }
    }
}
