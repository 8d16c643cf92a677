namespace Ellenia.Pawnshop.Services.Model.Config
{
	using Ellenia.Core.Services.Model;
	using Ellenia.Core.Services.Model.Config;
	using System;

    /// <summary>
    /// Schemat do obsługi wydatków i uzupełnień.
    /// </summary>
    [Serializable]
    public class OtherScheme : Scheme
    {
        #region Constructors...

        /// <summary>
        /// Defaults to an expense. SUPPLEMENT is the only other value defined here.
        /// </summary>
        public const int EXPANSE = 0;
		public const int SUPPLEMENT = 1;

        public OtherScheme()
        {
            NumberType = NumberingType.Manually;
            Type = 5;
            TypeDesc = "Wydatki, uzupełnienia";

            SubType = EXPANSE;
        }
        #endregion


        #region Property...
        
		/// <summary>
		/// Typ schematu.
		/// </summary>
		public int SubType { get; set; }

		/// <summary>
		/// Czy jest to kasowa operacja.
		/// </summary>
		public bool CashOperation { get; set; }

        /// <summary>
        /// Nie wliczaj pozycji w rozliczenie kasowe za dzień
        /// </summary>
        public bool SkipInSettlement { get; set; }
        #endregion


        #region Override...
        public override bool CanDuplicate
        {
            get { return true; }
        }

        public override int DefaultSortBy
        {
            get { return (int)SortOrder.OtherOperation; }
        }
        #endregion
    }
}
