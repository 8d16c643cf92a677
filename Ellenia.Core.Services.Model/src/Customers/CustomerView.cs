/*
 * Flat, serializable view of a customer, with addresses, employment data and custom parameters
 * held as plain strings. Every personal text property keeps its raw value in a private field and,
 * on each read, passes it with the current Id through PersonalDataAccess.AuthorizedAccess. What a
 * caller sees therefore depends on that check at the time of reading, not at the time the value
 * was set. Null values skip the check and read as null, and the caption properties derive their
 * text from Type.
 */
namespace Ellenia.Core.Services.Model.Customers
{
	using System;

	using Ellenia.Core.Services.Model.Security;

	[Serializable]
	public class CustomerView
	{
		/// <summary>
		/// Id is passed into every guarded getter, so it should be set before personal properties
		/// are read; if it is not, the check is asked about Id 0.
		/// </summary>
		public int Id { get; set; }
		public int Type { get; set; }

		/// <summary>
		/// The setter stores the value untouched and only the getter applies the access check, so
		/// this field always holds the value as it was set.
		/// </summary>
		private string _name;
		public string Name
		{
			get { return _name == null ? null : PersonalDataAccess.AuthorizedAccess(_name, Id); }
			set { _name = value; }
		}

		private string _familyName;
		public string FamilyName
		{
			get { return _familyName == null ? null : PersonalDataAccess.AuthorizedAccess(_familyName, Id); }
			set { _familyName = value; }
		}

		private string _pesel;
		public string Pesel
		{
			get { return _pesel == null ? null : PersonalDataAccess.AuthorizedAccess(_pesel, Id); }
			set { _pesel = value; }
		}

		private string _nip;
		public string Nip
		{
			get { return _nip == null ? null : PersonalDataAccess.AuthorizedAccess(_nip, Id); }
			set { _nip = value; }
		}

		private string _normalizedNip;
		public string NormalizedNip
		{
			get { return _normalizedNip == null ? null : PersonalDataAccess.AuthorizedAccess(_normalizedNip, Id); }
			set { _normalizedNip = value; }
		}

		/// <summary>
		/// DocType, like Id, Type, Status, HasLoans and the dates, is returned without the access
		/// check.
		/// </summary>
		public string DocType { get; set; }

		private string _docNumber;
		public string DocNumber
		{
			get { return _docNumber == null ? null : PersonalDataAccess.AuthorizedAccess(_docNumber, Id); }
			set { _docNumber = value; }
		}

		private string _phone;
		public string Phone
		{
			get { return _phone == null ? null : PersonalDataAccess.AuthorizedAccess(_phone, Id); }
			set { _phone = value; }
		}

		private string _email;
		public string Email
		{
			get { return _email == null ? null : PersonalDataAccess.AuthorizedAccess(_email, Id); }
			set { _email = value; }
		}

		private string _contact;
		public string Contact
		{
			get { return _contact == null ? null : PersonalDataAccess.AuthorizedAccess(_contact, Id); }
			set { _contact = value; }
		}

		private string _info;
		public string Info
		{
			get { return _info == null ? null : PersonalDataAccess.AuthorizedAccess(_info, Id); }
			set { _info = value; }
		}

		public int Status { get; set; }

		/// <summary>
		/// Address and Address2 are ready-made strings, unlike the Address objects on Customer.
		/// </summary>
		private string _address;
		public string Address
		{
			get { return _address == null ? null : PersonalDataAccess.AuthorizedAccess(_address, Id); }
			set { _address = value; }
		}

		private string _address2;
		public string Address2
		{
			get { return _address2 == null ? null : PersonalDataAccess.AuthorizedAccess(_address2, Id); }
			set { _address2 = value; }
		}

		private string _bankAccount;
		public string BankAccount
		{
			get { return _bankAccount == null ? null : PersonalDataAccess.AuthorizedAccess(_bankAccount, Id); }
			set { _bankAccount = value; }
		}

		private string _employerName;
		public string EmployerName
		{
			get { return _employerName == null ? null : PersonalDataAccess.AuthorizedAccess(_employerName, Id); }
			set { _employerName = value; }
		}

		private string _employerAddress;
		public string EmployerAddress
		{
			get { return _employerAddress == null ? null : PersonalDataAccess.AuthorizedAccess(_employerAddress, Id); }
			set { _employerAddress = value; }
		}

		public bool HasLoans { get; set; }

		private string _employerAdditionalInfo;
		public string EmployerAdditionalInfo
		{
			get { return _employerAdditionalInfo == null ? null : PersonalDataAccess.AuthorizedAccess(_employerAdditionalInfo, Id); }
			set { _employerAdditionalInfo = value; }
		}

		private string _durationOfContract;
		public string DurationOfContract
		{
			get { return _durationOfContract == null ? null : PersonalDataAccess.AuthorizedAccess(_durationOfContract, Id); }
			set { _durationOfContract = value; }
		}

		private string _formOfEmployment;
		public string FormOfEmployment
		{
			get { return _formOfEmployment == null ? null : PersonalDataAccess.AuthorizedAccess(_formOfEmployment, Id); }
			set { _formOfEmployment = value; }
		}

		private string _salary;
		public string Salary
		{
			get { return _salary == null ? null : PersonalDataAccess.AuthorizedAccess(_salary, Id); }
			set { _salary = value; }
		}

		private string _parameter1;
		public string Parameter1
		{
			get { return _parameter1 == null ? null : PersonalDataAccess.AuthorizedAccess(_parameter1, Id); }
			set { _parameter1 = value; }
		}

		private string _parameter2;
		public string Parameter2
		{
			get { return _parameter2 == null ? null : PersonalDataAccess.AuthorizedAccess(_parameter2, Id); }
			set { _parameter2 = value; }
		}

		private string _parameter3;
		public string Parameter3
		{
			get { return _parameter3 == null ? null : PersonalDataAccess.AuthorizedAccess(_parameter3, Id); }
			set { _parameter3 = value; }
		}

		private string _parameter4;
		public string Parameter4
		{
			get { return _parameter4 == null ? null : PersonalDataAccess.AuthorizedAccess(_parameter4, Id); }
			set { _parameter4 = value; }
		}

		private string _parameter5;
		public string Parameter5
		{
			get { return _parameter5 == null ? null : PersonalDataAccess.AuthorizedAccess(_parameter5, Id); }
			set { _parameter5 = value; }
		}

		public DateTime InputDate { get; set; }
		public DateTime? ModifyDate { get; set; }

		public string FamilyNameDesc
		{
			// Companies get an empty caption rather than null.
			get { return Type == Customer.PERSON ? "Nazwisko rodowe matki" : ""; }
		}

		public string NameDesc
		{
			get { return Type == Customer.PERSON ? "Nazwisko, imię" : "Nazwa"; }
		}

		public string TypeDesc
		{
			get { return Type == Customer.PERSON ? "Osoba fizyczna" : "Firma"; }
		}

		/// <summary>
		/// Unlike Customer.PeselDesc, this returns a caption even when no number is set.
		/// </summary>
		public string PeselDesc
		{
			get { return Type == Customer.PERSON ? "PESEL" : "REGON"; }
		}
	}
}
