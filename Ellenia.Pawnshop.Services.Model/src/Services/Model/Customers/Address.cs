/*
 * Holds a postal address and formats it in several ways. HouseNo and ApartmentNo split Number at
 * its first slash or backslash, and Copy gives a field-by-field duplicate that keeps the private
 * id.
 */
namespace Ellenia.Pawnshop.Services.Model.Customers
{
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class Address
    {
        private int _id;

        public Address()
        {
            // New addresses start with the street prefix "ul. ", so Street is not null until it is
            // reassigned.
            Street = "ul. ";
        }

        [XmlIgnore]
        public int Id
        {
            get { return _id; }
        }

        public string City { get; set; }

        public string Street { get; set; }

        public string Number { get; set; }

        public string PostCode { get; set; }

        /// <summary>
        /// Formats as city, street and number, e.g. "Kraków, ul. Długa 12/4"; FullAddress returns
        /// the same text.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}, {1} {2}", this.City, this.Street, this.Number);
        }

        public string FullAddress
        {
            get
            {
                return this.ToString();
            }
        }

        public string AddressWithPostCode
        {
            get
            {
                // Street and number first, then post code and city, e.g. "ul. Długa 12/4, 30-001
                // Kraków".
                return string.Format("{0} {1}, {2} {3}", this.Street, this.Number, this.PostCode, this.City);
            }
        }

        public string AddressWithPostCode2Lines
        {
            get
            {
                // Street and number on the first line, post code and city on the second, split by
                // the platform's newline.
                return string.Format("{0} {1}{2}{3} {4}", this.Street, this.Number, Environment.NewLine, this.PostCode, this.City);
            }
        }

        public string Voivodoship { get; set; }

        public string County { get; set; }

        public string Commune { get; set; }

        public string PostOffice { get; set; }

        /// <summary>
        /// Numer domu
        /// </summary>
        public string HouseNo
        {
            get
            {
                if (!string.IsNullOrEmpty(Number))
                {
                    // Finds the first separator, e.g. for "12/4" i is 2, so HouseNo is "12".
                    int i = Number.IndexOfAny(new char[] { '\\', '/' });
                    // i > 0 skips both a missing separator (-1) and one at position 0, so "/4" and
                    // "12" come back whole.
                    if (i > 0)
                    {
                        return Number.Substring(0, i);
                    }
                }

                return Number;
            }
        }

        /// <summary>
        /// Numer mieszkania
        /// </summary>
        public string ApartmentNo
        {
            get
            {
                if (!string.IsNullOrEmpty(Number))
                {
                    // For "12/4" the apartment is "4"; with no separator, as in "12", there is no
                    // apartment and null is returned.
                    int i = Number.IndexOfAny(new char[] { '\\', '/' });
                    if (i > 0)
                    {
                        return Number.Substring(i + 1);
                    }
                    return null;
                }

                // Reached only for a null or empty Number, which is returned unchanged.
                return Number;
            }
        }

        public Address Copy()
        {
            // Sets _id directly because Id has no setter.
            return new Address()
            {
                _id = this.Id,
                City = this.City,
                Street = this.Street,
                Number = this.Number,
                PostCode = this.PostCode,
                PostOffice = this.PostOffice,
                County = this.County,
                Commune = this.Commune,
                Voivodoship = this.Voivodoship
            };
        }
    }
}
