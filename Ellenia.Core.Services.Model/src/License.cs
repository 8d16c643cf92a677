using System;
using System.Runtime.Serialization;

namespace Ellenia.Core.Services.Model
{
  [Serializable]
#if DAL_MODEL
  [DataContract]
#endif
  public class License
  {
    [NonSerialized]
    private static License _current;
    public static License Current { get { return _current; } set { _current = value; } }    

    public string ProgramName {get;set;}
    public string Name {get;set;}
    public string Address {get;set;}
    public string Nip { get; set; }
    public string LicenseNo { get; set; }
    public DateTime? UpdatesTo {get;set;}    
    public DateTime DatabaseCreated {get;set;}
    public int Id {get;set;}

    public bool IsDemo 
    { 
      get 
      { 
        return string.IsNullOrEmpty(Name); 
      } 
    }
    public int  LeftDays(DateTime today)
    {
      return UpdatesTo.HasValue ? Math.Max(0, (UpdatesTo.Value - today).Days) : -1;
    }

    public bool DemoExpired(DateTime date)
    {
      if ( IsDemo )
      { 
        if (LeftDays(date.AddDays(-1)) > 0)
          return DatabaseCreated.AddDays(150) < date;
        else
          return true;
      }
      return false;
    }

    public void Invalidate()
    { 
      Name    = null;
      Address = null;
      Nip     = null;
    }
  }
 

  /// <summary>
  /// Serializable, so that the server's refusal reaches the client with its details.
  /// </summary>
  [Serializable]
  public class LicenceException : Exception
  {
    public LicenceException(string message, string details)
      : base(message)
    {
      Details = details;
    }

    protected LicenceException(SerializationInfo info, StreamingContext context)
      : base(info, context)
    {
      Details = info.GetString("Details");
    }

    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
      base.GetObjectData(info, context);
      info.AddValue("Details", Details);
    }
        
    public string Details { get; private set; }
  }
}
