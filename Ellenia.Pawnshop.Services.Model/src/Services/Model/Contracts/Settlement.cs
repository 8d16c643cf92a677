using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    /// <summary>
    /// What is due on one kind of amount and what has been paid of it.
    /// </summary>
    [Serializable]
    public class Settlement
    {
        public Settlement()
        {
        }

        public Settlement(decimal due, decimal paid)
        {
            Due = due;
            Paid = paid;
        }

        public decimal Due { get; set; }
        public decimal Paid { get; set; }

        /// <summary>
        /// Lowest amount of the contract (minimum charges of a loan, minimum profit of a purchase),
        /// kept for display; the calculators do not apply it.
        /// </summary>
        public decimal MinCharges { get; set; }

        /// <summary>Negative when more was paid than is due.</summary>
        public decimal ToPay => Due - Paid;

        public void AddDue(decimal amount)
        {
            Due += amount;
        }

        public static Settlement operator +(Settlement a, Settlement b) => new Settlement(a.Due + b.Due, a.Paid + b.Paid);
    }
}
