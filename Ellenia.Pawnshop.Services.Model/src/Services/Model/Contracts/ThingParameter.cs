/*
 * Holds one store-specific parameter with an id, a description text and a sequence number.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
    [Serializable]
    public class ThingParameter
    {
        public int Id { get; set; }
        public int IdStore { get; set; }
        public String Description { get; set; }
        public int Sequence { get; set; }
    }
}
