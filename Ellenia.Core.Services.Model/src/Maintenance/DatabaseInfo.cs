using System;
using System.Runtime.Serialization;

namespace Ellenia.Core.Services.Model.Maintenance
{
  [Serializable]
#if DAL_MODEL
  [DataContract]
#endif
  public class DatabaseInfo
  {
    public DateTime Created { get; set; }
    public long Size { get; set; }
    public bool SizeWarning
    {
      get { return Size > 9728; }
    }
  }
}
