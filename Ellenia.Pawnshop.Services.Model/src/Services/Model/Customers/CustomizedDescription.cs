/*
 * Holds five free-form text parameters that extend a customer's description.
 */
namespace Ellenia.Pawnshop.Services.Model.Customers
{
    using System;

    [Serializable]
    public class CustomizedDescription
    {
        public string Parameter1 { get; set; }

        public string Parameter2 { get; set; }

        public string Parameter3 { get; set; }

        public string Parameter4 { get; set; }

        public string Parameter5 { get; set; }

        /// <summary>
        /// Returns a new instance with the same five strings; since strings are immutable, sharing
        /// them keeps the copy independent.
        /// </summary>
        public CustomizedDescription Copy()
        {
            return new CustomizedDescription()
            {
                Parameter1 = this.Parameter1,
                Parameter2 = this.Parameter2,
                Parameter3 = this.Parameter3,
                Parameter4 = this.Parameter4,
                Parameter5 = this.Parameter5
            };
        }
    }
}
