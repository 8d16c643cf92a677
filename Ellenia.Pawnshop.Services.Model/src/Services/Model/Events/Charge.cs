using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>
    /// Extra charge of a loan (a reminder, "opłata inna"), with the arrears it was charged on.
    /// </summary>
    [Serializable]
    public class Charge : Event
    {
        public Number DocumentNo { get; set; }
        public decimal ChargeAmount { get; set; }
        public DateTime OverdueDate { get; set; }
        public int OverdueDays { get; set; }
        public decimal OverdueLoan { get; set; }
        public decimal OverdueCosts { get; set; }

        public decimal TotalAmount => OverdueLoan + OverdueCosts + ChargeAmount;

        public override string Identifier => DocumentNo?.ToString();

        public override string Operation => "Opłata";
    }
}
