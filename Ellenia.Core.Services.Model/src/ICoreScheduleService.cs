/*
 * Schedule service contract: get, save with a Number, delete one or all matching given criteria,
 * open or close a schedule, and count a company's current schedules.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Criteria;

namespace Ellenia.Core.Services.Model
{
    public interface ICoreScheduleService : IDataLoaderService
    {
        Schedule GetSchedule(int id);

        int UpdateSchedule(Schedule item, Number number);

        void DeleteSchedule(int id);

        void SetState(int id, bool closed);

        int GetCurrentScheduleCount(int companyId);

        void DeleteScheduleAll(IList<ICriterion> criterions);
    }
}
