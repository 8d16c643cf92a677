namespace Ellenia.Pawnshop.Services.Model.Config
{
	using Ellenia.Core.Services.Model;
	using Ellenia.Core.Services.Model.Config;
	using System;
	using System.Linq;

    /// <summary>
    /// Schemat do obsługi operacji magazynowych.
    /// </summary>
    [Serializable]
    public class InternalsScheme : Scheme
    {
		#region Constructors...

		/// <summary>
		/// Each IN_x value is followed by its OUT_x partner. The parity of a value is not used
		/// anywhere shown.
		/// </summary>
		public const int IN_INTERNAL = 1;
		public const int OUT_INTERNAL = 2;
		public const int IN_EXTERNAL = 3;
		public const int OUT_EXTERNAL = 4;
		public const int IN_SHIFT = 5;
		public const int OUT_SHIFT = 6;

        public InternalsScheme()
        {
            NumberType = NumberingType.Manually;
            Type = 6;
            TypeDesc = "Operacje magazynowe";

            SubType = IN_INTERNAL;
        }
		#endregion


		#region Property...
        
        /// <summary>
        /// Typ schematu IN_INTERNAL, OUT_INTERNAL, IN_EXTERNAL, OUT_EXTERNAL, IN_SHIFT, OUT_SHIFT.
        /// </summary>
		public int SubType { get; set; }

		/// <summary>
		/// Profit w zależności od magazynu
		/// </summary>
		public decimal? ProfitRate { get; set; }

		/// <summary>
		/// Flaga informuje, że operacja jest kasowa.
		/// </summary>
		public bool CashOperation { get; set; }

		/// <summary>
		/// Zmiana ilości
		/// </summary>
		public bool AllPieces { get; set; }

		/// <summary>
		/// Rodzaj towaru, który można przesunąc.
		/// (Tylko dla operacji SHIFT.)
		/// </summary>
		public int ThingType { get; set; }

		/// <summary>
		/// Określa czy to operacja prdesunięcia towarów do innego sklepu.
		/// (Dotyczy operacji shift.)
		/// </summary>
		public bool IsStoreShift { get; set; }

		/// <summary>
		/// Informacje o tym, co ma być drukowane na naklejce.
		/// </summary>
		public PrintContractLabel Label { get; set; }

        /// <summary>
        /// Flaga informuje czy schemat ustawia towary jako przeznaczone na eksport.
        /// </summary>
        public int Export { get; set; }

        /// <summary>
        /// Określa odpowiednik raportu z tabelą złota, srebra lub kamieni.
        /// dla Skupu (wartość 1) i Sprzedaży 2
        /// </summary>
        public int ReportType { get; set; }

		public bool IsOut
		{
            // Plain membership tests, so a SubType outside the six constants is neither out nor
            // in.
            get { return new[] { OUT_INTERNAL, OUT_EXTERNAL, OUT_SHIFT }.Contains(SubType); }
		}

        public bool IsIn
        {
            // These arrays are rebuilt on every call.
            get { return new[] { IN_INTERNAL, IN_EXTERNAL, IN_SHIFT }.Contains(SubType); }
        }

        /// <summary>
        /// Show customer name and address in search result.
        /// </summary>
        public bool ShowCustomerData { get; set; }

        public bool PointNoRequired { get; set; }

        public bool DocNoRequired { get; set; }

        public SalesWarning DocNoUniqueness { get; set; }
        #endregion

        #region Override...

        public override bool CanDuplicate
        {
            get { return true; }
        }

        public override int DefaultSortBy
        {
            get { return (int)SortOrder.InternalOperation; }
        }
        #endregion
    }
}
