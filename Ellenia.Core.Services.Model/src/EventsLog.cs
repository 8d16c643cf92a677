using System;
using System.Runtime.Serialization;

namespace Ellenia.Core.Services.Model
{
  [Serializable]
#if DAL_MODEL
  [DataContract]
#endif
  public class EventsLog
  {
    public EventsLog()
    {
      Date = DateTime.Now;
      MachineName = Environment.MachineName;
    }

    public EventsLog(int idCompany, string userSymbol, string description) : this()
    {
      this.IdCompany = idCompany;
      this.UserSymbol = userSymbol;
      this.Description = description;
    }

    public int Id { get; set; }
    public int IdCompany { get; set; }
    public DateTime Date { get; set; }
    public string UserSymbol { get; set; }
    public int Type { get; set; }
    public string Description { get; set; }
    public string MachineName { get; set; }
  }
}
