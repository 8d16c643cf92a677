#region using...
using Ellenia.Core.Services.Model;
#endregion

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Rodzaj wartości pożyczki.
    /// </summary>
    public enum AmountType
    {
		/// <summary>
		/// Kwota netto.
		/// </summary>
		Net = 0,
		
		/// <summary>
		/// Kwota brutto.
		/// </summary>
		Gross = 1,
    }
}
