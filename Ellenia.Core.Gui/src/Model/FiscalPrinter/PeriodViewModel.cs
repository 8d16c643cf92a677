/*
 * A dialog holding a From/To date range that starts out as the whole current calendar month.
 */
using System;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.FiscalPrinter;

namespace Ellenia.Core.Gui.Model.FiscalPrinter
{
    public class PeriodViewModel : DialogModel
    {
        public PeriodViewModel()
          : base(new PeriodView())
        {
            // Sets the first day of the current month, at midnight.
            FromDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            // Sets the month's last day from DaysInMonth, so a 30-day month ends on the 30th, also
            // at midnight.
            ToDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month));
        }

        private DateTime _fromDate;
        public DateTime FromDate
        {
            get { return _fromDate; }
            set { SetProperty(ref _fromDate, value, () => FromDate); }
        }

        private DateTime _toDate;
        public DateTime ToDate
        {
            get { return _toDate; }
            set { SetProperty(ref _toDate, value, () => ToDate); }
        }
    }
}
