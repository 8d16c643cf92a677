using System;
using Ellenia.Core.Services;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Services.Model.Events
{
    /// <summary>
    /// Zdarzenie rozwiązania zarobu.
    /// </summary>
    [Serializable()]
    public class PurchasePayment : Event
    {

        #region Pola

        /// <summary>
        /// Numer dokumentu zwrotu.
        /// </summary>
        public Number PaymentNo { get; set; }

        /// <summary>
        /// Numer paragonu fiskalnego.
        /// </summary>
        public String FiscalReceiptNo { get; set; }

        /// <summary>
        /// Czy został wydrukowany nip na paragonie.
        /// </summary>
        public Boolean FiscalNipPrinted { get; set; }

        /// <summary>
        /// Forma płatności.
        /// </summary>
        public int PaymentForm { get; set; }

        /// <summary>
        /// Opis formy platnosci.
        /// </summary>
        public String PaymentFormDesc { get { return Ellenia.Pawnshop.Services.Model.Store.PaymentForm.GetPaymentFormDesc(PaymentForm); } }
        /// <summary>
        /// Data wplaty nalezności.
        /// </summary>
        public DateTime PaymentDate { get; set; }

        /// <summary>
        /// Czy spłata jest potraceniem.
        /// </summary>
        public bool IsCancelation { get; set; }

        /// <summary>
        /// Wielkość wypłaconej kwoty.
        /// </summary>
        public Decimal Advance { get; set; }

        /// <summary>
        /// Sfinansowany VAT od odsetek.
        /// </summary>
        public decimal WithdrawalNet
        {
            get; set;
        }
        public decimal WithdrawalVat
        {
            get; set;
        }

        public decimal WithdrawalVatRate
        {
            get; set;
        }

        /// <summary>
        /// This and the totals below are computed on read, so changing the net or VAT part updates
        /// them with nothing else to set.
        /// </summary>
        public decimal WithdrawalGross { get { return WithdrawalNet + WithdrawalVat; } }

        /// <summary>
        /// Suma nalezności.
        /// </summary>
        public decimal TotalNet
        {
            // The advance is the paid-out principal and carries no VAT, so only the withdrawal
            // part contributes VAT.
            get { return Advance + WithdrawalNet; }
        }

        public decimal TotalVat
        {
            // For example, Advance 1000, WithdrawalNet 100 and WithdrawalVat 23 give TotalNet
            // 1100, TotalVat 23 and TotalGross 1123.
            get { return WithdrawalVat; }
        }

        public decimal TotalGross { get { return TotalNet + TotalVat; } }

        /// <summary>
        /// Pozostaje do spłaty.
        /// </summary>
        public Decimal AfterPayment { get; set; }
        #endregion

        #region Konstruktory

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public PurchasePayment()
            : base()
        {
        }

        #endregion

        public override string Operation { get { return "Wpłata"; } }

        public override string Identifier
        {
            get
            {
                // Null when no payment number has been assigned yet, rather than throwing.
                return PaymentNo == null ? null : PaymentNo.ToString();
            }
        }

        #region Metody rozszerzone

        /// <summary>
        /// Metoda tekstowa.
        /// </summary>
        public override string ToString()
        {
            // Shows the gross total of the payment, principal plus withdrawal with VAT, not just
            // the advance. IsCancelation picks between termination wording and partial-repayment
            // wording.
            return string.Format("{0} umowy, wpłata {1:C}",
                IsCancelation ? "Rozwiązanie" : "Częściowa spłata",
                TotalGross);
        }

        #endregion

    }
}
