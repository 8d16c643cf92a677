/*
 * Serializable document carrying a title and raw bytes; Id is read-only and comes from the private
 * field.
 */
namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    using System;

    [Serializable]
    public class Document
    {
        private int _id;

        public int Id
        {
            get { return _id; }
        }
    
        public string Title { get; set; }

        public byte[] Data { get; set; }
    }
}
