/*
 * Asks for a new date and time in CurrentTimeView, showing the caller's current value beside it.
 */
namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter
{
  using System;
  using Ellenia.Core.Gui.Model.Base;
  using Ellenia.Pawnshop.Gui.View.FiscalPrinter;
  using Expression = System.Linq.Expressions.Expression;

  public class CurrentTimeViewModel : DialogModel
  {
    private DateTime _currentTime;
    private DateTime _newTime;

    public CurrentTimeViewModel()
      : base(new CurrentTimeView())
    {
    }


    /// <summary>
    /// The proposal starts at the local clock rather than the passed date, and date is replaced by
    /// NewTime only when Show returns true.
    /// </summary>
    public bool Show(ref DateTime date)
    {
      CurrentTime = date;
      NewTime = DateTime.Now;

      if (Show())
      {
        date = NewTime;
        return true;
      }

      return false;
    }

    public DateTime CurrentTime
    {
      get { return _currentTime; }
      set { SetProperty(ref _currentTime, value, () => CurrentTime); }
    }

    public DateTime NewTime
    {
      get { return _newTime; }
      set { SetProperty(ref _newTime, value, () => NewTime); }
    }
  }
}
