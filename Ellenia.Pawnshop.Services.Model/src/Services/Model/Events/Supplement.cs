using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Uzupełnienie'.</summary>
    [Serializable]
    public class Supplement : Event
    {
        /// <summary>Numer dowodu księgowego.</summary>
        public Number DocumentNo { get; set; }

        /// <summary>Kwota uzupełnienia.</summary>
        /// <remarks>Pole bazy danych - Events.Amount</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Amount { get; set; }

        /// <summary>Wyklusza uzupełnienie z rozliczeń klienta.</summary>
        /// <remarks>Pole bazy danych - Supplements.SkipInSettlement</remarks>
        /// <value>Wartość skalarna: <see cref="System.Boolean" />.</value>
        public bool SkipInSettlement { get; set; }

        /// <summary>Numer dokumentu źródłowego. W przypadku formy płatności przelewem jest to identyfikator nadany przez bank, przekaz pocztowy, inny identyfikator dokumentu księgowego.</summary>
        public override string Identifier { get { return DocumentNo?.ToString(); } }

        /// <summary>Typ zdarzenia z operacją na kasie.</summary>
        public override string Operation { get { return "Uzupełnienie"; } }
    }
}
