/*
 * Serializable record pairing a correction reason's Id with its Description.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model.Store
{
    [Serializable]
    public class CorrectionReason
    {
        public int Id { get; set; }

        public string Description { get; set; }
    }
}
