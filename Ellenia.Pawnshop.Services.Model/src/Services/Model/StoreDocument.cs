/*
 * Serializable key that pairs a document with a receipt. Equals and GetHashCode both use IdReceipt
 * and IdDocument, so the pair can key sets and dictionaries.
 */
#region

using System;
using Ellenia.Core.Services.Model;

#endregion

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class StoreDocument
    {
        public int IdDocument { get; set; }

        public int IdReceipt { get; set; }

        public override bool Equals(object obj)
        {
            StoreDocument other = obj as StoreDocument;

            return other != null && other.IdReceipt == IdReceipt && other.IdDocument == IdDocument;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.Get(IdReceipt, IdDocument);
        }
    }
}
