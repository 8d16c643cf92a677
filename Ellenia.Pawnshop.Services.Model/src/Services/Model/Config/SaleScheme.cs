using System;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Extensions;

namespace Ellenia.Pawnshop.Services.Model.Config
{
	/// <summary>
    /// Schemat do sprzedaży.
    /// </summary>
    [Serializable]
    public class SaleScheme : Scheme
    {
		#region Constructors...

		/// <summary>
		/// Dokument.
		/// </summary>
		public const int INVOICE = 0; // Faktura
		/// <summary>
		/// The document type codes are ordinals held in DocType.
		/// </summary>
		public const int RECEIPT = 1; // Paragon

        public const int CORRECT_INVOICE = 2; // FV-Korekta
        public const int CORRECT_RECEIPT = 3; // PARAGON-Korekta
		public const int INVOICE_TO_RECEIPT = 4; // Faktura-Paragon

		/// <summary>
		/// Rodzaj marży.
		/// </summary>
		public const int VAT_FROM_MARGIN = 0;
		public const int VAT_FROM_SALE = 1;

		/// <summary>
		/// Vat rewersowy.
		/// </summary>
		public const int VAT_REVERTION = 2;

        public SaleScheme()
        {
            Type = 4;
            TypeDesc = "Sprzedaż towarów";
        }
		#endregion


		#region Property...

		/// <summary>
		/// Rodzaj marży jako podatek od marży, lub vat od całości.
		/// </summary>
		public int VatMargin { get; set; }

		/// <summary>
		/// Przychód.
		/// </summary>
		public int DocType { get; set; }

		/// <summary>
		/// Rodzaj płatności.
		/// </summary>
		public int IdPaymentForm { get; set; }

        /// <summary>
        /// Czy użyc schematu jako polecenia odkupu zamówienia.
        /// </summary>
        public bool Repurchase { get; set; }

        /// <summary>
        /// Flaga informuje czy schemat ustawia towary jako przeznaczone na eksport.
        /// </summary>
        public int Export { get; set; }

        /// <summary>
        /// Czy schemat służy do tworzenia korekty.
        /// </summary>
        public bool IsCorrection
        {
            // Only the two correction types count as corrections. INVOICE_TO_RECEIPT is not one.
            get { return DocType == CORRECT_INVOICE || DocType == CORRECT_RECEIPT; }
        }

        /// <summary>
        /// Czy jest to schemat Faktura-Paragon.
        /// </summary>
        public bool IsInvoiceToReceipt
        {
            get { return DocType == INVOICE_TO_RECEIPT; }
        }

        /// <summary>
        /// Czy jest to domyślny schemat dla towarów z metali szlachetnych.
        /// </summary>
        public bool IsDefaultForPreciousMetals
        {
            // The precious-metals default is recognised only by an invoice combined with VAT on
            // the full sale value.
            get { return DocType == INVOICE && VatMargin == VAT_FROM_SALE; }
        }
		#endregion

        public override int DefaultSortBy
        {
            get { return (int)SortOrder.Sale; }
        }
    }
}
