/*
 * Serializable base row holding two groups of count, amount and costs for one company and date.
 * Identity rests on company and date alone.
 */
using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class Statisticts
    {
        public DateTime Date { get; set; }
        public int IdCompany { get; set; }
        /// <summary>
        /// Empty here; subclasses supply the label.
        /// </summary>
        public virtual string Description { get { return ""; } }
        public string YearMonth { get { return Date.ToString("yyyy MMM"); } }
        public int Count1 { get; set; }
        public decimal Amount1 { get; set; }
        public decimal Costs1 { get; set; }
        /// <summary>
        /// Computed on each read; Total2 works the same way.
        /// </summary>
        public decimal Total1 { get { return this.Amount1 + this.Costs1; } }
        public int Count2 { get; set; }
        public decimal Amount2 { get; set; }
        public decimal Costs2 { get; set; }
        public decimal Total2 { get { return this.Amount2 + this.Costs2; } }

        /// <summary>
        /// Rows with the same company and date are equal whatever their counts and amounts. Null or
        /// other types give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            Statisticts other = obj as Statisticts;
            if (other == null)
                return false;
            return other.IdCompany == this.IdCompany && other.Date == this.Date;
        }

        /// <summary>
        /// Hashes the same two fields Equals compares, so equal rows hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCodeHelper.Get(this.IdCompany, this.Date.GetHashCode());
        }
    }
}
