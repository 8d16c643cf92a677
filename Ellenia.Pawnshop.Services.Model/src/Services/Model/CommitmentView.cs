/*
 * Serializable row for one commitment of a contract, with its date, due date, status date, a
 * numeric Status code, the amount due and the amount paid.
 */
namespace Ellenia.Pawnshop.Services.Model
{
    using System;

    [Serializable]
    public class CommitmentView
    {
        public int Id { get; set; }

        public int IdCompany { get; set; }
        public int IdContract { get; set; }

        public DateTime Date { get; set; }
        public DateTime DueDate { get; set; }
        public DateTime StatusDate { get; set; }

        public int Status { get; set; }

        public decimal Amount { get; set; }
        public decimal Paid { get; set; }
    }
}
