/*
 * Defines permission codes as string constants, together with a Permission tree whose nodes carry
 * an id, a name and child permissions. JoinPermissions flattens a list of such nodes into one
 * string separated by ';'.
 */
using System.Collections.Generic;
using System.Linq;

namespace Ellenia.Core.Services.Model.Security
{
  public class Permission
  {
    /// <summary>
    /// A null child list is replaced by a new empty list, so Permissions is non-null right after
    /// construction, although its setter can still assign null later.
    /// </summary>
    public Permission(string id, string name, IList<Permission> permissions = null, bool readOnlyForAdmin = false)
    {
      Id               = id;
      Name             = name;
      Permissions      = permissions??new List<Permission>();
      ReadOnlyForAdmin = readOnlyForAdmin;
    }

    public string              Id               { get; set; }
    public string              Name             { get; set; }
    public bool                ReadOnlyForAdmin { get; set; }
    public IList<Permission>   Permissions      { get; set; }
  }

  public class CorePermissions
  {
    /// <summary>
    /// Placed between ids by JoinPermissions.
    /// </summary>
    public const char   SEPARATOR                    = ';';

    public const string CONFIG                       = "500";

    public const string CONFIG_COMPANY_MODIFY        = "510";
    public const string CONFIG_COMPANY_POS_MODIFY    = "515";
    public const string CONFIG_COMPANY_USERS_MODIFY  = "520";

    public const string CONFIG_SCHEMES               = "529";
    public const string CONFIG_SCHEME_MODIFY         = "530";

    public const string CONFIG_SETTINGS              = "539";
    public const string CONFIG_SETTINGS_MODIFY       = "540";

    public const string OTHERS_SHOW_SUMMARY          = "611";

    public const string OTHERS_USER_MODIFY           = "615";

    public const string CUSTOMERS                    = "100";
    public const string CUSTOMERS_UNAUTORIZED_ACCESS = "101";
    /// <summary>
    /// A prefix rather than a full code: appending a customer id, as in "101_42", forms the
    /// per-customer role that CompanyPrincipal and PersonalDataAccess check.
    /// </summary>
    public const string CUSTOMERS_AUTORIZED_ACCESS_ID= "101_";
    public const string CUSTOMERS_MODIFY             = "110";
    public const string CUSTOMERS_DELETE             = "120";
    public const string CUSTOMERS_DELETE_UNUSED      = "121";
    public const string CUSTOMERS_CHANGE_STATE       = "125";
    public const string CUSTOMERS_PRINT              = "130";
    public const string CUSTOMERS_EXPORT             = "140";
    public const string CUSTOMERS_IMPORT             = "144";

    public const string EVENTS_LOG_CLEAR             = "601";

    public const string SCHEDULE                     = "400";
    public const string SCHEDULE_MODIFY              = "410";
    public const string SCHEDULE_DELETE              = "420";
    public const string SCHEDULE_PRINT               = "430";
    public const string SCHEDULE_EXPORT              = "440";

    public const string USER_CHANGE_POINTS           = "9000";

    /// <summary>
    /// Lists all top-level ids first and then the ids of their direct children; deeper levels are
    /// left out and duplicates are kept. For A (children B and C) followed by D, the result is
    /// "A;D;B;C", and an empty list gives an empty string.
    /// </summary>
    public static string JoinPermissions(IList<Permission> permissions)
    {
      var kv = permissions.Select(x => x.Id).Concat(permissions.SelectMany(x => x.Permissions.Select(y => y.Id)));
      return string.Join(SEPARATOR.ToString(), kv);
    }
  }
}
