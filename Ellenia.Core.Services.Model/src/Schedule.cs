using System;
using System.Runtime.Serialization;

namespace Ellenia.Core.Services.Model
{
  [Serializable]
#if DAL_MODEL
  [DataContract]
#endif
  public class Schedule
  {
    public int Id { get; set; }
    public int IdCompany { get; set; }
    public int? IdContract { get; set; }
    public DateTime Date { get; set; }
    public DateTime ActionDate { get; set; }
    public string Description { get; set; }
    public bool Closed { get; set; }
    public int Status
    {
      get
      {
        if (ActionDate < DateTime.Today)
          return (int)ScheduleStatus.Active;
        else if (ActionDate >= DateTime.Today.AddDays(1))
          return (int)ScheduleStatus.Finished;
        return (int)ScheduleStatus.ActiveToday;
      }
    }

    public int? ActionId { get; set; }
    public string Filter { get; set; }
  }

  [Serializable]
#if DAL_MODEL
  [DataContract]
#endif
  public class ScheduleView
  {
    public int Id { get; set; }
    public int IdCompany { get; set; }
    public int? IdContract { get; set; }
    public Number ContractNo { get; set; }
    public DateTime Date { get; set; }
    public DateTime ActionDate { get; set; }
    public string Description { get; set; }
    public bool Closed { get; set; }

    public int? ActionId { get; set; }

    public string Filter { get; set; }

    public int Status 
    { 
      get 
      {
        if (ActionDate < DateTime.Today)
          return (int)ScheduleStatus.Active;
        else if (ActionDate >= DateTime.Today.AddDays(1))
          return (int)ScheduleStatus.Finished;
        return (int)ScheduleStatus.ActiveToday;
      }
    }

    public string RefersTo { get; set; }
    public string RefersToInfo { get { return IdContract.HasValue ? string.Format("{0}", ContractNo) : RefersTo; } }
  }
}
