namespace Ellenia.Pawnshop.Services.Model.Contracts
{
	using System;

	/// <summary>
	/// Thing with picture (in form of body)
	/// </summary>
	[Serializable]
	public class ThingPicture
	{
		/// <summary>
		/// Gets or sets loan or transfer identifier
		/// </summary>
		public int Id { get; set; }

		/// <summary>
		/// Gets or sets body (picture) contents
		/// </summary>
		public byte[] Body { get; set; }
	}
}
