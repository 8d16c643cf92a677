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
    /// <summary>Reprezentuje obiekt biznesu 'Widok spłat'.</summary>
    [Serializable]
    public class PaymentView
    {
        /// <summary>
        /// Customer fields are stored raw and exposed only through the access-checked getters
        /// below.
        /// </summary>
        private string _customerName;
        private string _customerNip;
        private string _customerAddress;

        /// <summary>Identyfikator.</summary>
        /// <remarks>Pole widoku - PaymentView.Id</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int Id { get; set; }

        /// <summary>Identyfikator oddziału w którym wystawiono dowód księgowy spłaty.</summary>
        /// <remarks>Pole widoku - PaymentView.IdCompany</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdCompany { get; set; }

        /// <summary>Numer dowodu księgowego spłaty.</summary>
        /// <remarks>Pole widoku - PaymentView.PaymentNo</remarks>
        /// <value>Wartość całkowita.</value>
        public Number PaymentNo { get; set; }

        /// <summary>Numer umowy której dotyczy dowód księgowy spłaty.</summary>
        /// <remarks>Pole widoku - PaymentView.ContractNo</remarks>
        /// <value>Wartość całkowita.</value>
        public Number ContractNo { get; set; }

        /// <summary>Typ umowy której dotyczy dowód księgowy spłaty.</summary>
        public int Type { get; set; }

        /// <summary>Identyfikator umowy powiązanej z dokumentem spłaty.</summary>
        /// <remarks>Pole widoku - PaymentView.IdContract</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdContract { get; set; }

        /// <summary>Forma płatności.</summary>
        /// <remarks>Pole widoku - PaymentView.PaymentForm</remarks>
        /// <value>Wartość całkowita.</value>
        public int PaymentForm { get; set; }

        /// <summary>Opis formy płatności.</summary>
        /// <remarks>Pole widoku/> - PaymentView.PaymentFormDesc</remarks>
        /// <value>Wartość skalarna: <see cref="System.String" />.</value>
        public string PaymentFormDesc => Store.PaymentForm.GetPaymentFormDesc(PaymentForm);

        /// <summary>Data dowodu księgowego spłaty.</summary>
        /// <remarks>Pole widoku - PaymentView.Date</remarks>
        /// <value>Wartość skalarna: <see cref="System.DateTime" />.</value>
        public DateTime? Date { get; set; }

        /// <summary>Identyfikator klienta którego dotyczy dokument spłaty.</summary>
        /// <remarks>Pole widoku - PaymentView.IdCustomer</remarks>
        /// <value>Wartość skalarna: <see cref="System.Int32" />.</value>
        public int IdCustomer { get; set; }

        /// <summary>Nazwa i adres klienta prezentowana na wystawianym dokumencie.</summary>
        /// <remarks>Pole widoku - PaymentView.CustomerName</remarks>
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
        /// <remarks>Pole widoku - PaymentView.CustomerNip</remarks>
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
        /// <remarks>Pole widoku - PaymentView.CustomerAddress</remarks>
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

        /// <summary>Należność główna do zapłaty.</summary>
        /// <remarks>Pole widoku - PaymentView.Loan</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Loan { get; set; }

        /// <summary>Wartość brutto odsetek.</summary>
        /// <remarks>Pole widoku - PaymentView.InterestGross</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InterestGross { get; set; }

        /// <summary>Wartość netto odsetek.</summary>
        /// <remarks>Pole widoku - PaymentView.InterestNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InterestNet { get; set; }

        /// <summary>Wartość naliczonego VAT od należnych odsetek.</summary>
        /// <remarks>Pole widoku - PaymentView.InterestVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InterestVat { get; set; }

        /// <summary>Stawka VAT dla odsetek.</summary>
        /// <remarks>Pole widoku - PaymentView.InterestVatRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InterestVatRate { get; set; }

        /// <summary>Wartość brutto należnej opłaty manipulacyjnej.</summary>
        /// <remarks>Pole widoku - PaymentView.InitialFeeGross</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InitialFeeGross { get; set; }

        /// <summary>Wartość netto należnej opłaty manipulacyjnej.</summary>
        /// <remarks>Pole widoku - PaymentView.InitialFeeNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InitialFeeNet { get; set; }

        /// <summary>Wartość naliczonego VAT od należnej opłaty manipulacyjnej.</summary>
        /// <remarks>Pole widoku - PaymentView.InitialFeeVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InitialFeeVat { get; set; }

        /// <summary>Stawka VAT dla opłaty manipulacyjnej.</summary>
        /// <remarks>Pole widoku - PaymentView.InitialFeeVatRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal InitialFeeVatRate { get; set; }

        /// <summary>Wartość brutto należnych opłat za przewłaszczenie.</summary>
        /// <remarks>Pole widoku - PaymentView.ChargesGross</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal ChargesGross { get; set; }

        /// <summary>Wartość netto należnych opłat za przewłaszczenie.</summary>
        /// <remarks>Pole widoku - PaymentView.ChargesNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal ChargesNet { get; set; }

        /// <summary>Wartość naliczonego VAT od należnej opłaty za przewłaszczenie.</summary>
        /// <remarks>Pole widoku - PaymentView.ChargesVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal ChargesVat { get; set; }

        /// <summary>Stawka VAT dla opłaty za przewłaszczenie.</summary>
        /// <remarks>Pole widoku - PaymentView.ChargesVatRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal ChargesVatRate { get; set; }

        /// <summary>Wartość brutto należnych opłat stałych.</summary>
        /// <remarks>Pole widoku - PaymentView.FixedCostsGross</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal FixedCostsGross { get; set; }

        /// <summary>Wartość netto należnej opłaty stałej.</summary>
        /// <remarks>Pole widoku - PaymentView.FixedCostsNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal FixedCostsNet { get; set; }

        /// <summary>Wartość naliczonego VAT od należnej opłaty stałej.</summary>
        /// <remarks>Pole widoku - PaymentView.FixedCostsVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal FixedCostsVat { get; set; }

        /// <summary>Stawka VAT dla opłaty stałej.</summary>
        /// <remarks>Pole widoku - PaymentView.FixedCostsVatRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal FixedCostsVatRate { get; set; }

        /// <summary>Wartość brutto należnych opłaty za uchybienie terminu płatności.</summary>
        /// <remarks>Pole widoku - PaymentView.LatePaymentFeeGross</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal LatePaymentFeeGross { get; set; }

        /// <summary>Wartość netto opłaty za uchybienie terminu płatności.</summary>
        /// <remarks>Pole widoku - PaymentView.LatePaymentFeeNet</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal LatePaymentFeeNet { get; set; }

        /// <summary>Wartość naliczonego VAT od należnej opłaty za uchybienie terminu płatności.</summary>
        /// <remarks>Pole widoku - PaymentView.LatePaymentFeeVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal LatePaymentFeeVat { get; set; }

        /// <summary>Stawka VAT dla opłaty za uchybienie terminu płatności.</summary>
        /// <remarks>Pole widoku - PaymentView.LatePaymentFeeVatRate</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal LatePaymentFeeVatRate { get; set; }

        /// <summary>Wartość łączna kosztów wyrażona w brutto.</summary>
        /// <remarks>Pole widoku - PaymentView.TotalCosts</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal TotalCosts { get; set; }

        /// <summary>Wartość łączna do spłaty wyrażona w brutto.</summary>
        /// <remarks>Pole widoku - PaymentView.Total</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Total { get; set; }

        /// <summary>Wartość łączna naliczonego VAT.</summary>
        /// <remarks>Pole widoku - PaymentView.TotalVat</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal TotalVat { get; set; }

        /// <summary>Saldo rozliczenia.</summary>
        /// <remarks>Pole widoku - PaymentView.Balance</remarks>
        /// <value>Wartość skalarna: <see cref="System.Decimal" />.</value>
        public decimal Balance { get; set; }

        /// <summary>Liczba wykonanych transakcji.</summary>
        /// <value>Wartość <b>Int32</b>.</value>
        public int Count { get; set; }

        /// <summary>Czy w wyniku tej spłaty umowa został przedłużona.</summary>
        public bool IsProlongate { get; set; }

        /// <summary>Kwota dopłaty w przedłużonej spłacie.</summary>
        public decimal ProlongateAmount { get; set; }
    }
}
