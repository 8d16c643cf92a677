/*
 * Holds one company's data together with three Address references. Each address setter copies that
 * address's Id into IdAddress, IdOwnerAddress or IdMainAddress, and the constructor goes through
 * those setters. IsCurrent checks the record against the signed-in identity from PrincipalHelper.
 * NewPoint copies the business fields into a new non-main record. Identification names a record by
 * its point name, or else by its address.
 */
using System;
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Core.Services.Model.Config
{
    [Serializable]
    public class Company
    {
        Address _address;
        Address _ownerAddress;
        Address _mainAddress;

        /// <summary>
        /// Assigning through the properties, not the fields, means each Id field takes the Id of
        /// its new empty address. No address getter returns null until null is set explicitly.
        /// </summary>
        public Company()
        {
            Address = new Customers.Address();
            OwnerAddress = new Customers.Address();
            MainAddress = new Customers.Address();
        }

        public int Id { get; set; }

        public bool IsMain { get; set; }

        public int IdAddress { get; set; }

        public int IdOwnerAddress { get; set; }

        public int IdMainAddress { get; set; }

        public string Symbol { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Null names become empty text in the concatenation, so with both names missing the result
        /// is a single space.
        /// </summary>
        public string Owner
        {
            get { return FirstName + " " + LastName; }
        }

        public string Phone { get; set; }

        public string Email { get; set; }

        public string Www { get; set; }

        public string Nip { get; set; }

        public string Regon { get; set; }

        public string BankName { get; set; }

        public string BankAccount { get; set; }

        public string Hours { get; set; }

        public bool VatPayer { get; set; }

        /// <summary>
        /// False when nobody is signed in or the identity has no company. Otherwise it is a plain
        /// Id comparison, so any record with the same Id counts as current.
        /// </summary>
        public bool IsCurrent
        {
            get
            {
                var identity = PrincipalHelper.Identity;
                return identity != null && identity.Company != null && Id == identity.Company.Id;
            }
        }

        public Address Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                // A null address clears the reference but keeps the previous IdAddress, so the Id
                // field can still point at an address the object no longer holds. OwnerAddress and
                // MainAddress behave the same way.
                if (value != null)
                {
                    IdAddress = value.Id;
                }
            }
        }

        public Address OwnerAddress
        {
            get
            {
                return _ownerAddress;
            }
            set
            {
                _ownerAddress = value;
                if (value != null)
                {
                    IdOwnerAddress = value.Id;
                }
            }
        }

        public Address MainAddress
        {
            get
            {
                return _mainAddress;
            }
            set
            {
                _mainAddress = value;
                if (value != null)
                {
                    IdMainAddress = value.Id;
                }
            }
        }

        public Company Main { get; set; }

        public int TotalCount { get; set; }

        public int Type { get; set; }

        public string TaxOffice { get; set; }

        public string TaxCode { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Description1 { get; set; }

        public string Description2 { get; set; }

        public bool ChangeMainData { get; set; }

        public string PlenipotentiaryFirstName { get; set; }

        public string PlenipotentiaryLastName { get; set; }

        public string PointName { get; set; }

        public string RegistrationNumber { get; set; }

        /// <summary>
        /// The new record keeps the business and tax data and PointName. It does not get Id,
        /// Symbol, Phone, Email, Hours, Main, Users or TotalCount, and it takes fresh empty
        /// addresses from the constructor, so it is unsaved and not linked to this record.
        /// </summary>
        public Company NewPoint()
        {
            return new Company()
                       {
                           IsMain = false,
                           ChangeMainData = false,
                           Name = Name,
                           BankName = BankName,
                           BankAccount = BankAccount,
                           Www = Www,
                           Nip = Nip,
                           Type = Type,
                           TaxOffice = TaxOffice,
                           TaxCode = TaxCode,
                           Regon = Regon,
                           VatPayer = VatPayer,
                           FirstName = FirstName,
                           LastName = LastName,
                           Description1 = Description1,
                           Description2 = Description2,
                           PlenipotentiaryFirstName = PlenipotentiaryFirstName,
                           PlenipotentiaryLastName = PlenipotentiaryLastName,
                           PointName = PointName,
                           RegistrationNumber = RegistrationNumber
                       };
        }

        public IList<User> Users { get; set; }

        public string Identification
        {
            get
            {
                // A null or empty PointName falls back to the address text, so Address must not be
                // null at that point or the call throws.
                if (!string.IsNullOrEmpty(PointName))
                {
                    return PointName;
                }
                return Address.ToString();
            }
        }

    }
}
