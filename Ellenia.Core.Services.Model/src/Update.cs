using System;
using System.Runtime.Serialization;

namespace Ellenia.Core.Services.Model
{
  [Serializable]
#if DAL_MODEL
  [DataContract]
#endif
  public class Update
  {
    [NonSerialized]
    private static Update _current;
    public static Update Current { get { return _current; } set { _current = value; } }

    public Version Version { get; set; }
    public string FileName { get; set; }
    public bool IsRequired { get; set; }
  }

  public class UpdateRequiredException : Exception
  {
    public UpdateRequiredException(string message, string updatePath)
      : base(message)
    {
      UpdatePath = updatePath;
    }

    public string UpdatePath { get; private set; }
  }
}
