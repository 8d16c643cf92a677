/*
 * Serializable, read-only view of one customer. It joins identity data (name, family name, Pesel,
 * Nip, document number), contact data, a status, the address as a single string, bank account and
 * employment details, a flag for existing loans, and five free parameters. Every property is
 * get-only and backed by a private field that no code in this class assigns, so all values keep
 * their defaults unless the fields are filled from outside the class.
 */
namespace Ellenia.Pawnshop.Services.Model.Customers
{
    using System;

    [Serializable]
    public class CustomerView
    {
        private int _id;

        private int _type;

        private string _name;

        private string _familyName;

        private string _pesel;

        private string _nip;

        private string _docNumber;

        private string _phone;

        private string _info;

        private int _status;

        /// <summary>
        /// Unlike the structured Address class, the address here is one ready-made string.
        /// </summary>
        private string _address;

        private string _bankAccount;

        private string _employerName;
        private string _employerAddress;

        /// <summary>
        /// Tells whether the customer has any loans, so callers need not load them.
        /// </summary>
        private bool _hasLoans;

        private string _employerAdditionalInfo;
        private string _durationOfContract;
        private string _formOfEmployment;
        private string _salary;

        /// <summary>
        /// The five free parameters correspond to those in CustomizedDescription.
        /// </summary>
        private string _parameter1;
        private string _parameter2;
        private string _parameter3;
        private string _parameter4;
        private string _parameter5;

        public int Id
        {
            get { return _id; }
        }

        public int Type
        {
            get { return _type; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string FamilyName
        {
            get { return _familyName; }
        }

        public string Pesel
        {
            get { return _pesel; }
        }

        public string Nip
        {
            get { return _nip; }
        }

        public string DocNumber
        {
            get { return _docNumber; }
        }

        public string Phone
        {
            get { return _phone; }
        }

        public string Info
        {
            get { return _info; }
        }

        public int Status
        {
            get { return _status; }
        }

        public string Address
        {
            get { return _address; }
        }

        public string BankAccount
        {
            get { return _bankAccount; }
        }

        public string EmployerName
        {
            get { return _employerName; }
        }

        public string EmployerAddress
        {
            get { return _employerAddress; }
        }

        public bool HasLoans
        {
            get { return _hasLoans; }
        }

        public string EmployerAdditionalInfo
        {
            get { return _employerAdditionalInfo; }
        }

        public string DurationOfContract
        {
            get { return _durationOfContract; }
        }

        public string FormOfEmployment
        {
            get { return _formOfEmployment; }
        }

        public string Salary
        {
            get { return _salary; }
        }

        public string Parameter1
        {
            get { return _parameter1; }
        }
            
        public string Parameter2
        {
            get { return _parameter2; }
        }

        public string Parameter3
        {
            get { return _parameter3; }
        }

        public string Parameter4
        {
            get { return _parameter4; }
        }

        public string Parameter5
        {
            get { return _parameter5; }
        }
    }
}
