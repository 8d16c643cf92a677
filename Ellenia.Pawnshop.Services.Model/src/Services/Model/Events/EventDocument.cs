using System;
using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Zdarzenie dokumentu'.</summary>
    [Serializable]
    public class EventDocument
    {
        /// <summary>Identyfikator dokumentu.</summary>
        /// <remarks>Pole bazy danych - EventDocuments.IdDocument</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdDocument { get; set; }

        /// <summary>Identyfikator 'zdarzenia' dla którego została odnotowana zmiana w dokumencie.</summary>
        /// <remarks>Pole bazy danych - EventDocuments.IdEvent</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdEvent { get; set; }




        /// <summary>Sprawdza równość dwóch obiektów.</summary>
        /// <param name="obj">Obiekt porównywany z obiektem bierzącym.</param>
        /// <returns>Wartość <b>true</b> - obiekty są identyczne. Wartość <b>false</b> - obiekty nie są identyczne.</returns>
        public override bool Equals(object obj)
        {
            // Only another EventDocument can be equal; any other type or null gives false.
            EventDocument op = obj as EventDocument;

            // Identity is the pair of event and document, so the same document linked to two
            // events gives two distinct records.
            return op != null && op.IdEvent == this.IdEvent && op.IdDocument == this.IdDocument;
        }
        
        /// <summary>Algorytm wykorzystywany do serializacji obiektu.</summary>
        /// <returns>Wygenerowany kod mieszania.</returns>
        public override int GetHashCode()
        {
            // The hash uses the same two fields as Equals, so both must change together to keep
            // hashed collections consistent.
            return HashCodeHelper.Get(IdDocument, IdEvent);
        }

        /// <summary>Konstruktor inicjuje pusty obiekt typu <b>EventDocument</b>.</summary>
        public EventDocument()
        {
            
        }
    }
}
