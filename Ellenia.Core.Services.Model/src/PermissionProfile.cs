using System;
using System.Runtime.Serialization;

namespace Ellenia.Core.Services.Model
{
  [Serializable]
#if DAL_MODEL
  [DataContract]
#endif
  public class PermissionProfile
  {
    public string Name { get; set; }
    public string Permissions { get; set; }
  }
}
