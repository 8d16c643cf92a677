using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Wydatek'.</summary> 
    [Serializable]
    public class Expense : Event
    {
        /// <summary>Kwota wydatku.</summary>
        /// <remarks>Pole bazy danych - Expenses.Amount</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Amount { get; set; }

        /// <summary>Wyklusza wydatek z raportu rozliczeniowego.</summary>
        /// <remarks>Pole bazy danych - Expenses.SkipInSettlement</remarks>
        /// <value>Wartość skalarna: <see cref="System.Boolean" />.</value>
        public bool SkipInSettlement { get; set; }

        /// <summary>Identyfikator dowodu księgowego powiązanego z tym wydatkiem.</summary>
        public Number DocumentNo { get; set; }

        /// <summary>Numer dowodu księgowego.</summary>
        public override string Identifier
        {
            // Null when no document number is assigned.
            get { return DocumentNo?.ToString(); }
        }

        /// <summary>Określa typ zdarzenia  jako operację kasową.</summary>
        public override string Operation
        {
            // This label is the fixed operation name for every expense.
            get { return "Wydatek"; }
        }

        /// <summary>Konstruktor inicjuje pusty obiekt typu <b>Expense</b>.</summary>
        public Expense()
        {
        }
    }
}
