/*
 * Masks personal data with "---" unless the current principal may see the given customer id.
 */
namespace Ellenia.Core.Services.Model.Security 
{
  public static class PersonalDataAccess
  {  
    public static string AuthorizedAccess(this string data, int id)
    {
      return IsAuthorized(id) ? data : "---";
    }

    public static Customers.Customer AuthorizedAccess(this Customers.Customer customer)
    {
      if ( IsAuthorized(customer.Id) )
        return customer;

      var cs = customer?.Copy();
      cs.Anonimize("---");
      return cs;
    }

    /// <summary>
    /// Id 0 is always allowed. Any other id needs role "101" or the role "101_" followed by the id,
    /// and a null principal is refused.
    /// </summary>
    public static bool IsAuthorized(int id)
    {
      return id != 0 ? PrincipalHelper.Principal?.IsInRole(CorePermissions.CUSTOMERS_UNAUTORIZED_ACCESS) == true || PrincipalHelper.Principal?.IsInRole(string.Format("{0}{1}", CorePermissions.CUSTOMERS_AUTORIZED_ACCESS_ID, id)) == true : true;
    }
  }
}
