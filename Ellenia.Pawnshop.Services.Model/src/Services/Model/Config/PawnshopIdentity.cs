namespace Ellenia.Pawnshop.Services.Model.Config
{
    using System.Security.Principal;

    public class PawnshopIdentity : GenericIdentity
    {
        /// <summary>
        /// Branch values may change later through SetPoint, while FullName and IsInternal are fixed
        /// at construction.
        /// </summary>
        public PawnshopIdentity(string name, string fullName, int pawnshopId, string pawnshopSymbol, bool isInternal)
			: base(name)
		{
			IdPawnshop = pawnshopId;
			PawnshopSymbol = pawnshopSymbol;
			FullName = fullName;
			IsInternal = isInternal;
		}

		/// <summary>
		/// Gets identifier of current pawnshop.
		/// </summary>
		public int IdPawnshop { get; internal set; }

		/// <summary>
		/// Gets symbol of current pawnshop.
		/// </summary>
		public string PawnshopSymbol { get; internal set; }

		/// <summary>
		/// Gets full name of current emplyee.
		/// </summary>
		public string FullName { get; private set; }

		/// <summary>
		/// Gets value determines whether employee is internal (is an employee of head office).
		/// </summary>
		public bool IsInternal { get; private set; }
    }
}
