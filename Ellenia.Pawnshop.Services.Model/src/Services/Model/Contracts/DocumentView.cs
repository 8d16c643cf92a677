/*
 * Read-only view of a document tied to an event, identified by event, document and type together,
 * so views work as keys in hashed collections.
 */
namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    using System;

    [Serializable]
    public class DocumentView
    {
        private int _type;

        private int _idEvent;

        private int _idDocument;

        private string _title;

        public int Type { get { return _type; } }

        public int IdEvent { get { return _idEvent; } }

        public int IdDocument { get { return _idDocument; } }

        public string Title { get { return _title; } }

        /// <summary>
        /// Two views equal when event, document and type all match; GetHashCode uses the same fields,
        /// so equal views hash alike.
        /// </summary>
        public override bool Equals(object obj)
        {
            var doc = obj as DocumentView;
            // Title is not compared, so views differing only in title are equal.
            return doc != null && doc.IdEvent == this.IdEvent && doc.IdDocument == this.IdDocument && doc.Type == this.Type;
        }

        public override int GetHashCode()
        {
            // Overflow wraps instead of throwing; e.g. event 1, document 2, type 3 gives
            // ((17*31+1)*31+2)*31+3 = 507473.
            unchecked
            {
                int hash = 17;
                hash = hash * 31 + this.IdEvent;
                hash = hash * 31 + this.IdDocument;
                hash = hash * 31 + this.Type;
                return hash;
            }
        }
    }
}
