/*
 * Holds one postal address as plain text fields and builds display strings from them. The copy
 * constructor and Copy transfer the eight text fields but not Id, while Duplicate also carries Id
 * over, so a caller chooses between a new row and a clone of the same row. HouseNo and ApartmentNo
 * split Number on its first slash or backslash. IsEmpty and Clear cover the same eight fields and
 * ignore Id.
 */
namespace Ellenia.Core.Services.Model.Customers
{
	using System;

	[Serializable]
	public class Address
	{
		public Address()
		{
		}

		public Address(Address source)
		{
			City = source.City;
			Street = source.Street;
			Number = source.Number;
			PostCode = source.PostCode;
			PostOffice = source.PostOffice;
			County = source.County;
			Commune = source.Commune;
			Voivodoship = source.Voivodoship;
		}

		/// <summary>
		/// Id is left out of XML, so an address read back from XML has Id 0.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public int Id { get; set; }
		public string City { get; set; }
		public string Street { get; set; }
		public string Number { get; set; }
		public string PostCode { get; set; }

		public override string ToString()
		{
			return City + ", " + Street + " " + Number;
		}

		/// <summary>
		/// Same text as ToString, "City, Street Number", whereas AddressWithPostCode puts the
		/// street first and the post code before the city.
		/// </summary>
		public string FullAddress
		{
			get { return ToString(); }
		}

		public string AddressWithPostCode
		{
			get { return Street + " " + Number + ", " + PostCode + " " + City; }
		}

		public string AddressWithPostCode2Lines
		{
			get { return String.Concat(Street, " ", Number, Environment.NewLine, PostCode, " ", City); }
		}

		public string Voivodoship { get; set; }
		public string County { get; set; }
		public string Commune { get; set; }
		public string PostOffice { get; set; }

		public string HouseNo
		{
			get
			{
				if (!String.IsNullOrEmpty(Number))
				{
				    // For "12/4" the separator is at index 2, giving "12". A separator at index 0
				    // does not count as a split, so the whole Number is returned.
				    var idx = Number.IndexOfAny(new[] {'\\', '/'});
					if (idx > 0)
						return Number.Substring(0, idx);
				}

				return Number;
			}
		}

		public string ApartmentNo
		{
			get
			{
				if (!String.IsNullOrEmpty(Number))
				{
					// For "12/4" this yields "4". A non-empty Number with no separator after its
					// first character yields null, while a null or empty Number is passed back
					// unchanged.
					var idx = Number.IndexOfAny(new[] { '\\', '/' });
				    if (idx > 0)
						return Number.Substring(idx + 1);
				    return null;
				}

				return Number;
			}
		}

		/// <summary>
		/// Clones object instance, keeping its ID value.
		/// </summary>
		/// <returns>Clone of the original object</returns>
		public Address Duplicate()
		{
			return new Address(this) { Id = this.Id };
		}

		public void Copy(Address source)
		{
			City = source.City;
			Street = source.Street;
			Number = source.Number;
			PostCode = source.PostCode;
			PostOffice = source.PostOffice;
			County = source.County;
			Commune = source.Commune;
			Voivodoship = source.Voivodoship;
		}

		public bool IsEmpty()
		{
			bool empty = String.IsNullOrEmpty(City)
							   && String.IsNullOrEmpty(Street)
							   && String.IsNullOrEmpty(Number);

			// Underscores are trimmed from both ends first, so a post code made only of
			// underscores, e.g. "_____", does not make the address count as filled in.
			string tmpCode = PostCode != null ? PostCode.Trim(new[] { '_' }) : null;
			
			if (!String.IsNullOrEmpty(tmpCode))
				empty = false;
				
			return empty
			    && String.IsNullOrEmpty(PostOffice)
				&& String.IsNullOrEmpty(County)
				&& String.IsNullOrEmpty(Commune)
				&& String.IsNullOrEmpty(Voivodoship);
		}

		public void Clear()
		{
			City = null;
			Street = null;
			Number = null;
			PostCode = null;
			PostOffice = null;
			County = null;
			Commune = null;
			Voivodoship = null;
		}
	}
}
