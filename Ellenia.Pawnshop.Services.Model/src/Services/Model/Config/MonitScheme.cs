using System;
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Pawnshop.Services.Model.Config
{
    /// <summary>
    /// Konfiguracja schematu prolongacyjnego z prowizją komisową.
    /// </summary>
    [Serializable]
    public class MonitScheme : Scheme
    {
        /// <summary>
        /// Inicjalizuje nową instancję klasy.
        /// </summary>
        public MonitScheme()
        {
            // Sets fixed values for every monitored scheme; callers should not need to set them
            // again.
            NumberType = 0;
            Type = SchemeType.WithCommission;

        }

	    /// <summary>
	    /// Pobiera lub ustawia dopuszczalny przedział dni po terminie rozpoczęcia nowej umowy pod rygorem odliczenia
	    /// miesięcy finansowania.
	    /// </summary>
	    public int OverdueDays { get; set; }

		/// <summary>
		/// Amount of the extra charge added with this scheme, with ChargeDescription as its label.
		/// </summary>
		public decimal ChargeAmount { get; set; }

		public string ChargeDescription { get; set; }
    }
}
