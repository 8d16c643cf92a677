namespace Ellenia.Core.Services.Model
{
  /// <summary>
  /// Values start at 1, so a default zero matches no status.
  /// </summary>
  public enum ScheduleStatus
  {
    ActiveToday = 1,
    Active = 2,
    Finished = 3
  }
}
