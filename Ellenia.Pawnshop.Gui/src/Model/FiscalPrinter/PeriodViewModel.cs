/*
 * Holds a from/to date range for PeriodView, starting as the whole current calendar month.
 */
namespace Ellenia.Pawnshop.Gui.Model.FiscalPrinter
{
  using System;
  using Ellenia.Core.Gui.Model.Base;
  using Ellenia.Pawnshop.Gui.View.FiscalPrinter;
  using Expression = System.Linq.Expressions.Expression;

  public class PeriodViewModel : DialogModel
  {
    private DateTime _fromDate;
    private DateTime _toDate;

    public PeriodViewModel()
      : base(new PeriodView())
    {
      FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
      // DaysInMonth supplies the last day, so a 30-day month yields day 1 to day 30, and February
      // follows leap years.
      ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
    }

    public DateTime FromDate
    {
      get { return _fromDate; }
      set { SetProperty(ref _fromDate, value, () => FromDate); }
    }

    public DateTime ToDate
    {
      get { return _toDate; }
      set { SetProperty(ref _toDate, value, () => ToDate); }
    }
  }
}
