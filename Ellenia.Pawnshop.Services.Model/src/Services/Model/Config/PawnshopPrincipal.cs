/*
 * Wraps a PawnshopIdentity in a role-based principal and lets the current pawnshop be switched
 * later by rewriting that identity's pawnshop id and symbol in place.
 */
namespace Ellenia.Pawnshop.Services.Model.Config
{
    using System.Security.Principal;

    public class PawnshopPrincipal : GenericPrincipal
    {
        public PawnshopPrincipal(PawnshopIdentity identity, string[] roles) : base(identity, roles)
        {
        }

        public void SetPoint(int pawnshopId, string pawnshopSymbol)
        {
            var ident = base.Identity as PawnshopIdentity;

            // When the identity is not a PawnshopIdentity, the call does nothing.
            if (ident != null)
            {
                ident.IdPawnshop = pawnshopId;
                ident.PawnshopSymbol = pawnshopSymbol;
            }
        }
    }
}
