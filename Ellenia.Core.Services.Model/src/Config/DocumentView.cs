/*
 * Serializable link between a document and an event. Two views are equal when IdEvent, IdDocument
 * and Type all match, whatever their titles, and they hash through HashCodeHelper on those same
 * three values.
 */
using System;

namespace Ellenia.Core.Services.Model.Config
{
    [Serializable]
    public class DocumentView
    {
        public int Type { get; set; }

        public int IdEvent { get; set; }

        public int IdDocument { get; set; }

        public string Title { get; set; }

        public override bool Equals(object obj)
        {
            var doc = obj as DocumentView;
            return doc != null && doc.IdEvent == IdEvent && doc.IdDocument == IdDocument && doc.Type == Type;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.Get(IdEvent, IdDocument, Type);
        }

    }
}
