/*
 * Serializable record of a document: its id, title, type text and raw byte content.
 */
using System;

namespace Ellenia.Core.Services.Model.Config
{
    [Serializable]
    public class Document
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public string Type { get; set; }

        public byte[] Data { get; set; }
    }
}
