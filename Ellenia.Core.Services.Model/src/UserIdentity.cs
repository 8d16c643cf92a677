/*
 * Holds the signed-in user's security state. A SecurityContext carries the user data,
 * CompanyIdentity turns that data into an identity tied to a Company, and CompanyPrincipal wraps
 * the identity together with role strings. PrincipalHelper.SetPrincipal stores the principal both
 * in a static property and on Thread.CurrentPrincipal, so static readers and thread-based checks
 * see the same object. CompanyPrincipal also keeps a replaceable list of per-customer grants that
 * IsInRole consults alongside the fixed roles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Security;

namespace Ellenia.Core.Services.Model
{
  public static class PrincipalHelper
  {
    /// <summary>
    /// Until this runs, Principal is null and Identity reads the thread's principal instead.
    /// </summary>
    public static void SetPrincipal(CompanyPrincipal principal)
    {
      Principal = principal;
      Thread.CurrentPrincipal = principal;
    }

    public static CompanyPrincipal Principal { get;private set;  }    

    public static CompanyIdentity Identity
    {
      get
      {
        // Yields null when the principal's identity is not a CompanyIdentity.
        return (Principal ?? Thread.CurrentPrincipal).Identity as CompanyIdentity;
      }
    }
  }
  
  [Serializable]
  public class SecurityContext
  {
    public SecurityContext()
    {
      // Permissions starts as an empty array rather than null, while Points and PasswordChanged
      // are left unset.
      Permissions = new string[0];
    }

    public bool IsAuthenticated { get; set; }
    public bool IsInternal { get; set; }
    public int Id { get; set; }
    public string Symbol { get; set; }
    public string Name { get; set; }
    public string[] Permissions { get; set; }
    public int[] Points { get; set; }
    public byte[] Signature { get; set; }
    public DateTime? PasswordChanged { get; set; }
  }
  
  public class CompanyPrincipal : GenericPrincipal
  {
    private readonly List<string> _autorizedPersonalDataAccess = new List<string>();

    public CompanyPrincipal(CompanyIdentity identity, string[] roles) : base(identity, roles)
    {
    }

    /// <summary>
    /// Changes the company on the existing identity in place, and does nothing if the identity is
    /// not a CompanyIdentity.
    /// </summary>
    public void SetPoint(Company company)
    {
      var companyIdentity = Identity as CompanyIdentity;
      if ( companyIdentity != null )
        companyIdentity.Company = company;
    }

    /// <summary>
    /// Each call replaces the grants rather than adding to them: after
    /// AuthorizePersonalDataAccess(42), only the role "101_42" is granted.
    /// </summary>
    public void AuthorizePersonalDataAccess(int id)
    {
      _autorizedPersonalDataAccess.Clear();
      _autorizedPersonalDataAccess.Add(string.Format("{0}{1}", CorePermissions.CUSTOMERS_AUTORIZED_ACCESS_ID, id));
    }

    public void AuthorizePersonalDataAccess(IList<int> ids)
    {
      _autorizedPersonalDataAccess.Clear();
      _autorizedPersonalDataAccess.AddRange(ids.Select(id => string.Format("{0}{1}", CorePermissions.CUSTOMERS_AUTORIZED_ACCESS_ID, id)));
    }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so a role is granted when the base roles contain it, or
    /// when it starts with "101_" and was granted through AuthorizePersonalDataAccess.
    /// </summary>
    public override bool IsInRole(string role)
    {
      return base.IsInRole(role) 
        || role.StartsWith(CorePermissions.CUSTOMERS_AUTORIZED_ACCESS_ID) 
        && _autorizedPersonalDataAccess.Contains(role);
    }
  }

  public class CompanyIdentity : GenericIdentity
  {
    /// <summary>
    /// With null security, the name is empty, Id is 0, IsInternal is false, and Points and
    /// Signature are null. FullName falls back to Symbol when Name is empty.
    /// </summary>
    public CompanyIdentity(SecurityContext security, Company company)
      : base(security?.Symbol ?? string.Empty)
    {
      FullName = security != null ? security.Name : null;
      if ( string.IsNullOrEmpty(FullName) && security != null )
        FullName = security.Symbol;
      Id           = security != null ? security.Id : 0;
      IsInternal   = security != null ? security.IsInternal : false;
      Points       = security != null ? security.Points : null;
      Signature    = security != null ? security.Signature : null;
      Company      = company;
    }

    /// <summary>
    /// The internal setter lets CompanyPrincipal.SetPoint switch the company without building a new
    /// identity.
    /// </summary>
    public Company Company { get; internal set; }

    public int Id { get; set; }
    public string FullName { get; private set; }
    public bool IsInternal { get; private set; }
    public int[] Points { get; private set; }
    public byte[] Signature { get; private set; }
  }
}
