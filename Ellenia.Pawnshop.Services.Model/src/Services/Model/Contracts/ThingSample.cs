/*
 * Holds a sample item description for a store and can produce a copy of itself.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model.Contracts
{
	[Serializable]
	public class ThingSample
	{
		public ThingSample()
		{
		}

		public int Id { get; set; }
		public int IdStore { get; set; }
		public string Description { get; set; }
		public int Sequence { get; set; }
		public int? DefaultCategory { get; set; }
		public int? Trial { get; set; }

		/// <summary>
		/// Copies all six properties; with toUpper the Description is uppercased using the current
		/// culture, and a null Description stays null.
		/// </summary>
		public ThingSample Copy(bool toUpper) => new ThingSample
		{
			Id = Id,
			IdStore = IdStore,
			Description = toUpper ? Description?.ToUpper() : Description,
			Sequence = Sequence,
			DefaultCategory = DefaultCategory,
			Trial = Trial
		};
	}
}
