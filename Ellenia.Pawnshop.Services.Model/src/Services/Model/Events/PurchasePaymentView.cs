using System;
using System.Security.Cryptography;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Security;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>Reprezentuje obiekt biznesu 'Widok spłaty kupna'.</summary>
    [Serializable]
    public class PurchasePaymentView
    {
        /// <summary>
        /// Raw customer data; read it through the access-checked properties.
        /// </summary>
        private string _customerName;
        private string _customerNip;
        private string _customerAddress;

        /// <summary>Identyfikator.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.Id</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int Id { get; set; }

        /// <summary>Identyfikator oddziału w którym wystawiono dowód księgowy spłaty.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.IdCompany</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdCompany { get; set; }

        /// <summary>Numer dowodu księgowego spłaty.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.PaymentNo</remarks>
        /// <value>Wartość całkowita.</value>
        public Number PaymentNo { get; set; }

        /// <summary>Numer umowy której dotyczy dowód księgowy spłaty.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.ContractNo</remarks>
        /// <value>Wartość całkowita.</value>
        public Number ContractNo { get; set; }

        /// <summary>Identyfikator umowy powiązanej z dokumentem spłaty.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.IdContract</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdContract { get; set; }

        /// <summary>Forma płatności.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.PaymentForm</remarks>
        /// <value>Wartość całkowita.</value>
        public int PaymentForm { get; set; }

        /// <summary>Opis formy płatności.</summary>
        /// <remarks>Pole widoku/> - PurchasePaymentView.PaymentFormDesc</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string PaymentFormDesc => Store.PaymentForm.GetPaymentFormDesc(PaymentForm);

        /// <summary>Data dowodu księgowego spłaty.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.Date</remarks>
        /// <value>Wartość skalarna: <see cref="System.DateTime" />.</value>
        public DateTime? Date { get; set; }

        /// <summary>Identyfikator klienta którego dotyczy dokument spłaty.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.IdCustomer</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdCustomer { get; set; }

        /// <summary>Nazwa i adres klienta prezentowana na wystawianym dokumencie.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.CustomerName</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string CustomerName
        {
            get
            {
                // Null stays null; any other value is checked against IdCustomer on each read.
                return _customerName == null ? null : PersonalDataAccess.AuthorizedAccess(_customerName, IdCustomer);
            }
            set
            {
                _customerName = value;
            }
        }

        /// <summary>Numer NIP klienta prezentowany na wystawianym dokumencie.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.CustomerNip</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string CustomerNip
        {
            get
            {
                // Same per-customer check as the name.
                return _customerNip == null ? null : PersonalDataAccess.AuthorizedAccess(_customerNip, IdCustomer);
            }
            set
            {
                _customerNip = value;
            }
        }

        /// <summary>Adres klienta prezentowany na wystawianym dokumencie.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.CustomerAddress</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string CustomerAddress
        {
            get
            {
                // Same per-customer check as the name.
                return _customerAddress == null ? null : PersonalDataAccess.AuthorizedAccess(_customerAddress, IdCustomer);
            }
            set
            {
                _customerAddress = value;
            }
        }

        /// <summary>
        /// This uses the checked getters, so an unauthorised caller gets the access-filtered
        /// values. An empty address gives the name alone; otherwise the address follows on a new
        /// line.
        /// </summary>
        public string CustomerAndAddress => string.IsNullOrEmpty(this.CustomerAddress) ? CustomerName : $"{CustomerName}\n{CustomerAddress}";

        /// <summary>Określa czy klient złożył prośbę o zamknięcie umowy kupna.</summary>
        public bool IsCancelation { get; set; }

        /// <summary>Poprzednie saldo umowy.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.ProlongateAmount</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal ProlongateAmount { get; set; }

        /// <summary>Wartość zaliczki.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.Advance</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Advance { get; set; }

        /// <summary>Wartość netto zaliczki.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.WithdrawalNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal WithdrawalNet { get; set; }

        /// <summary>Wartość VAT zaliczki.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.WithdrawalVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal WithdrawalVat { get; set; }

        /// <summary>Stawka VAT zaliczki.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.WithdrawalVatRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal WithdrawalVatRate { get; set; }

        /// <summary>Wartość brutto zaliczki.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.WithdrawalGross</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal WithdrawalGross { get; set; }

        /// <summary>Wartość łączna do spłaty.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.Total</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Total { get; set; }

        /// <summary>Liczba wykonanych transakcji.</summary>
        /// <value>Wartość <b>Int32</b>.</value>
        public int Count { get; set; }

        /// <summary>Saldo rozliczenia.</summary>
        /// <remarks>Pole widoku - PurchasePaymentView.Balance</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Balance { get; set; }
    }
}
