/*
 * Models a customer, either a person or a company as told by Type, together with its addresses and
 * its linked income, description and audit records. The constructor builds a person with an empty
 * Address and fresh linked objects, and the audit record points back to the new customer. Setting
 * Address or MailingAddress also copies that address's Id into IdAddress or IdMailingAddress. Copy
 * duplicates the addresses but shares the other linked objects, and Anonimize masks personal text
 * in place, including inside those shared objects.
 */
namespace Ellenia.Core.Services.Model.Customers
{
	using System;
	using System.Linq;

	[Serializable]
	public class Customer
	{
		public const int PERSON = 1; // nr 1 to osoba fizyczna
		public const int COMPANY = 2; // 2 to firma

		private Address _address;
		private Address _mailingAddress;

		public Customer()
		{
			// Type 1 equals PERSON, so a new customer starts as a person.
			this.Type = 1;
			this.DocType = "Dowód osobisty";
			this.Address = new Address();

			SourceOfIncome = new SourceOfIncome();
			CustomizedDescription = new CustomizedDescription();
			Giodo = new CustomerGiodo(this);
		}

		[System.Xml.Serialization.XmlIgnore]
		public int Id { get; set; }

		public int Type { get; set; }

		public string Name { get; set; }

		public string FamilyName { get; set; }

		public string Pesel { get; set; }

		public string PeselDesc
		{
			// Null when Pesel is empty; otherwise the label follows Type, and any Type other than
			// PERSON gets the REGON label.
			get { return String.IsNullOrEmpty(Pesel) ? null : Type == PERSON ? "PESEL:" : "REGON:"; }
		}

		public string NipOrPesel
		{
			get
			{
				// NIP wins when both numbers are present; a company with no NIP yields null even
				// when Pesel is set.
				if (!String.IsNullOrEmpty(Nip))
					return "NIP: " + Nip;
				return Type == PERSON && !String.IsNullOrEmpty(Pesel) ? "PESEL: " + Pesel : null;
			}
		}

		public string Nip { get; set; }

		public string NormalizedNip { get; set; }

		public string DocType { get; set; }

		public string DocNumber { get; set; }

		public string Phone { get; set; }

		public string Info { get; set; }

		public string Contact { get; set; }

		/// 1 - loyalty card
		public int Status { get; set; }

		public string Email { get; set; }

		public bool SkipIdsVerification { get; set; }

		public bool LoyaltyCard
		{
			get { return Status == 1; }
		}

		[System.Xml.Serialization.XmlIgnore]
		public byte[] Signature { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public int IdAddress { get; set; }

		public Address Address
		{
			get { return _address; }
			set
			{
				_address = value;
				// Assigning null leaves IdAddress as it was.
				if (value != null)
					IdAddress = value.Id;
			}
		}

		[System.Xml.Serialization.XmlIgnore]
		public int IdMailingAddress { get; set; }

		public Address MailingAddress
		{
			get { return _mailingAddress; }
			set
			{
				_mailingAddress = value;
				if (value != null)
					IdMailingAddress = value.Id;
			}
		}

		/// <summary>
		///     Returns information whether this customer has mailing address or not.
		/// </summary>
		public bool HasMailingAddress
		{
			get { return _mailingAddress != null; }
		}

		/// <summary>
		///     Returns mailing address as a string with some special information pattern.
		/// </summary>
		public string MailingAddressInfo
		{
			get
			{
				if (!HasMailingAddress)
					return null;

				// The address is formatted by Address.ToString, as "City, Street Number".
				return string.Format("Adres korespondencyjny: {0}", MailingAddress);
			}
		}

		public bool SmsConsent { get; set; }

		public CustomerGiodo Giodo { get; set; }

		public SourceOfIncome SourceOfIncome { get; set; }

		public CustomizedDescription CustomizedDescription { get; set; }

		public Customer Copy()
		{
			// IdAddress is set before Address in this initializer, so when Address is not null its
			// setter overwrites IdAddress with the duplicate's Id, which Duplicate keeps equal to
			// the source's Id. FamilyName, NormalizedNip and Signature are not carried over.
			// Giodo, SourceOfIncome and CustomizedDescription are the same instances as in the
			// source, and Giodo.Customer still refers to the source customer.
			return new Customer
			{
				Id = this.Id,
				Type = this.Type,
				Name = this.Name,
				Pesel = this.Pesel,
				Nip = this.Nip,
				DocNumber = this.DocNumber,
				DocType = this.DocType,
				Phone = this.Phone,
				Info = this.Info,
				Contact = this.Contact,
				Status = this.Status,
				IdAddress = this.IdAddress,
				Email = this.Email,
				Address = this.Address == null ? null : this.Address.Duplicate(),
				MailingAddress = this.MailingAddress == null ? null : this.MailingAddress.Duplicate(),
				Giodo = Giodo,
				SourceOfIncome = this.SourceOfIncome,
				CustomizedDescription = this.CustomizedDescription,
				SkipIdsVerification = this.SkipIdsVerification,
				SmsConsent = this.SmsConsent
			};
		}

		public void Anonimize(string pattern = "***")
		{
			// Null and empty values stay as they are, so a masked record still shows which fields
			// were blank; any other value, whatever its length, becomes the pattern.
			Func<string, string> Ret = (x) => String.IsNullOrEmpty(x) ? x : pattern;

			Name = Ret(Name);
			FamilyName = Ret(FamilyName);
			Pesel = Ret(Pesel);
			Nip = Ret(Nip);
			NormalizedNip = Ret(NormalizedNip);
			Signature = null;
			DocNumber = Ret(DocNumber);
			Phone = Ret(Phone);
			Info = Ret(Info);
			Contact = Ret(Contact);
			Email = Ret(Email);
			SkipIdsVerification = true;

			// Only city, street, number and post code are masked; post office, county, commune and
			// voivodoship keep their values.
			if(Address != null)
			{
				Address.City = Ret(Address.City);
				Address.Street = Ret(Address.Street);
				Address.Number = Ret(Address.Number);
				Address.PostCode = Ret(Address.PostCode);
			}

			if (MailingAddress != null)
			{
				MailingAddress.City = Ret(MailingAddress.City);
				MailingAddress.Street = Ret(MailingAddress.Street);
				MailingAddress.Number = Ret(MailingAddress.Number);
				MailingAddress.PostCode = Ret(MailingAddress.PostCode);
			}

			// These objects may be shared with a customer made by Copy, so masking one customer
			// also masks them for the other.
			if(SourceOfIncome != null)
			{
				SourceOfIncome.EmployerName = Ret(SourceOfIncome.EmployerName);
				SourceOfIncome.EmployerAddress = Ret(SourceOfIncome.EmployerAddress);
				SourceOfIncome.EmployerAdditionalInfo = Ret(SourceOfIncome.EmployerAdditionalInfo);
				SourceOfIncome.DurationOfContract = Ret(SourceOfIncome.DurationOfContract);
				SourceOfIncome.BankAccount = Ret(SourceOfIncome.BankAccount);
				SourceOfIncome.FormOfEmployment = Ret(SourceOfIncome.FormOfEmployment);
				SourceOfIncome.Salary = Ret(SourceOfIncome.Salary);
			}

			if(CustomizedDescription != null)
			{
				CustomizedDescription.Parameter1 = Ret(CustomizedDescription.Parameter1);
				CustomizedDescription.Parameter2 = Ret(CustomizedDescription.Parameter2);
				CustomizedDescription.Parameter3 = Ret(CustomizedDescription.Parameter3);
				CustomizedDescription.Parameter4 = Ret(CustomizedDescription.Parameter4);
				CustomizedDescription.Parameter5 = Ret(CustomizedDescription.Parameter5);
			}
		}

		public string TypeDesc
		{
			get { return Type == PERSON ? "Osoba" : "Firma"; }
		}

		public string CustomerCode()
		{
			try
			{
				// For Name "Kowalski Jan" the first two words give "Kow" and "Jan", so the code is
				// "KOWJAN"; a word shorter than three letters is taken whole.
				if (Type == PERSON) // imię i nazwisko
				{
					var namePart = Name.Split(' ');
					if (namePart.Length > 1)
						return string.Concat(namePart.Take(2).Select(x => x.Substring(0, Math.Min(3, x.Length)))).ToUpper();
				}
				
                // Companies, and persons with a one-word name, get at most the first six
                // characters, so "Acme Trading" gives "ACME T". A null Name throws here and the
                // catch turns that into null.
                return Name.Substring(0, Math.Min(6, Name.Length)).ToUpper();
			}
			catch (Exception) { return null; }
		}
	}

	[Serializable]
	public class CustomerGiodo
	{
		public CustomerGiodo() { }

		public CustomerGiodo (Customer customer)
		{
			Customer = customer;
		}

		[System.Xml.Serialization.XmlIgnore]
		public int Id { get; set; }
		public DateTime? InputDate { get; set; }
		public string InputUserSymbol { get; set; }
		public DateTime? ModifyDate { get; set; }
		public string ModifyUserSymbol { get; set; }
		public string Description { get; set; }

		/// <summary>
		/// Left out of XML so that serializing a customer's Giodo does not follow this
		/// back-reference to the customer and loop.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public Customer Customer { get; set; }
	}
}
