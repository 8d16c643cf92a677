/*
 * Serializable holder for five free-form string parameters. Copy returns a new instance with the
 * same five values. Because strings are immutable, later changes to either object's properties
 * never show in the other.
 */
using System;

namespace Ellenia.Core.Services.Model.Customers
{
    [Serializable]
    public class CustomizedDescription
    {
        public string Parameter1 { get; set; }

        public string Parameter2 { get; set; }

        public string Parameter3 { get; set; }

        public string Parameter4 { get; set; }

        public string Parameter5 { get; set; }

        public CustomizedDescription Copy()
        {
            return new CustomizedDescription()
            {
                Parameter1 = Parameter1,
                Parameter2 = Parameter2,
                Parameter3 = Parameter3,
                Parameter4 = Parameter4,
                Parameter5 = Parameter5
            };
        }
    }
}
