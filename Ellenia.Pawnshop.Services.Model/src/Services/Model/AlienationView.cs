/*
 * Serializable record of one alienation, with the contract reference, alienation date and values,
 * quantity and unit, category and customer fields. Customer name and address are kept raw in
 * private fields and are only read back through PersonalDataAccess.AuthorizedAccess, keyed by
 * IdCustomer, so IdCustomer should be set before either is read.
 */
#region

using System;
using Ellenia.Core.Services.Model;

using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Services.Model.Contracts;

#endregion

namespace Ellenia.Pawnshop.Services.Model
{
    [Serializable]
    public class AlienationView
    {
        private string _customer = null;
        private string _customerAddress = null;

        public int Id { get; set; }
        public int IdCompany { get; set; }
        public int IdContract { get; set; }

        public Number ContractNo { get; set; }
        public DateTime? ContractDate { get; set; }

        public DateTime? AlienationDate { get; set; }


        public decimal? AlienationValue { get; set; }

        public decimal? Quantity { get; set; }
        public int Unit { get; set; }

        public string QuantityDescription
        {
            // Recomputed on every read from Unit and Quantity through Thing.GetQuantityDesc, so it
            // follows later changes to either.
            get { return Thing.GetQuantityDesc(Unit, Quantity); }
        }

        public decimal? AlienationTotalValue { get; set; }

        public string Description { get; set; }

        public int Category { get; set; }
        public int? CategoryParent { get; set; }
        public string CategoryDescription { get; set; }

        public int IdCustomer { get; set; }

        public string Customer
        {
            // A null stored name returns null without calling the access check; otherwise the
            // stored value and IdCustomer go to PersonalDataAccess.AuthorizedAccess and its result
            // is what callers see, while the setter keeps the raw value.
            get { return _customer == null ? null : PersonalDataAccess.AuthorizedAccess(_customer, IdCustomer); }
            set { _customer = value; }
        }

        public string CustomerAddress
        {
            get { return _customerAddress == null ? null : PersonalDataAccess.AuthorizedAccess(_customerAddress, IdCustomer); }
            set { _customerAddress = value; }
        }

        public string ContractInfo { get; set; }
        
        public int ContractType { get; set; }
        public int ContractSubType { get; set; }

        public int ThingType { get; set; }

        public int IdMark { get; set; }

    }
}
