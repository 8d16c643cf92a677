using System;
using Ellenia.Core.Gui.Model.Base;
using Xunit;

namespace Pawnshop.Tests.CoreGui
{
    /// <summary>
    /// A period's end is named by its weekday, counted in the period's own unit.
    /// </summary>
    public class PeriodInfoTests
    {
        [Fact]
        public void WeeksAndMonthsEndOnTheDayTheyCount()
        {
            var friday = new DateTime(2026, 12, 18);
            var week = new PeriodInfo(PeriodKind.Weeks) { StartDate = friday, Periods = 1 };
            var month = new PeriodInfo(PeriodKind.Months) { StartDate = friday, Periods = 1 };

            Assert.Equal("piątek", week.PeriodDesc2);
            Assert.False(week.IsWeekend);
            Assert.Equal("poniedz.", month.PeriodDesc2);
        }
    }
}
