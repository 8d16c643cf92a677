using System;

namespace Ellenia.Pawnshop.Services.Model.Config
{
	/// <summary>
	/// Aktualizacja systemu związana ze zmianą wersji serwisu lombardu.
	/// </summary>
	[Serializable]
	public class Update
	{
		/// <summary>
		/// Numer wersji, której dotyczy dana aktualizacja.
		/// </summary>
		public Version Version { get; set; }


		/// <summary>
		/// Nazwa pliku aktualizacji.
		/// </summary>
		public string FileName { get; set; }


		/// <summary>
		/// Binarna zawartość aktualizacji.
		/// </summary>
		public byte[] Data { get; set; }
	}
}
