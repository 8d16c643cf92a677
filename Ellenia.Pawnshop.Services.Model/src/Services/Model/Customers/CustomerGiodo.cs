/*
 * Holds a description of a customer with input and modification dates and user symbols, linked to
 * a Customer object.
 */
namespace Ellenia.Pawnshop.Services.Model.Customers
{
    using Ellenia.Pawnshop.Services.Model.Customers;
    using System;
    using System.Xml.Serialization;

    [Serializable]
    public class CustomerGiodo
    {
        private int _idCustomer;

        private Customer _customer;

        public CustomerGiodo()
        {
        }

        public CustomerGiodo(Customer customer)
        {
            this.Customer = customer;
        }

        /// <summary>
        /// Id and Customer are both left out of XML serialization.
        /// </summary>
        [XmlIgnore]
        public int Id { get; set; }

        public DateTime? InputDate { get; set; }

        public string InputUserSymbol { get; set; }
    
        public DateTime? ModifyDate { get; set; }
    
        public string ModifyUserSymbol { get; set; }
    
        public string Description { get; set; }

        [XmlIgnore]
        public Customer Customer
        {
            get { return _customer; }
            // Setting a customer also stores its id in _idCustomer; setting null clears the
            // reference but keeps the last stored id.
            set
            {
                _customer = value;
                if (value != null)
                {
                    _idCustomer = value.Id;
                }
            }
        }
    }
}
