namespace Ellenia.Pawnshop.Services.Model
{
    using Ellenia.Pawnshop.Services.Model.Config;
    using System.Security.Principal;
    using System.Threading;

    public class PrincipalHelper
    {
        /// <summary>
        /// Gets principal of current thread.
        /// </summary>
        public static PawnshopPrincipal Principal { get; private set; }

        /// <summary>
        /// Gets identity of current principal.
        /// </summary>
        public static IIdentity Identity
        {
            get
            {
                // Principal is a single static shared by every thread, so once set it wins over
                // Thread.CurrentPrincipal on all threads; the thread principal is only the
                // fallback before SetPrincipal is called.
                IPrincipal p = Principal ?? Thread.CurrentPrincipal;

                return p.Identity;
            }
        }

        /// <summary>
        /// Sets principal of current thread.
        /// </summary>
        /// <param name="principal">Representation of security context for .NET thread. This is a wrapper around <see cref="T:Ellenia.Pawnshop.Services.Model.Config.PawnshopIdentity"/>. An object of this type
        ///                         is assigned to <see cref="P:System.Threading.Thread.CurrentPrincipal"/> property.</param>
        /// <remarks>
        /// Sets <see cref="P:System.Threading.Thread.CurrentPrincipal"/> principal of current thread and assigns it to <see cref="P:PrincipalHelper.Principal"/> property.
        /// </remarks>
        public static void SetPrincipal(PawnshopPrincipal principal)
        {
            // Both assignments are needed: the static copy reaches threads whose CurrentPrincipal
            // was never set, the thread assignment serves role checks that read
            // Thread.CurrentPrincipal.
            Principal = principal;
            Thread.CurrentPrincipal = principal;
        }
    }
}
