/*
 * Collects optional extra data for a record: free-text info, an optional schedule entry and, for
 * users in the role checked in the constructor, a user choice. Schedule turns the schedule fields
 * into a Schedule object. OnValidate requires the schedule description and date only while
 * SetSchedule is on.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model.Common
{
    public class OtherDataViewModel : ValidationViewModel
    {
        public bool SetUser
        {
            get; 
            set;
        } = true;

        public OtherDataViewModel()
        {
            this.SetUser = PrincipalHelper.Principal.IsInRole("615");

            // Without the role, Users and UserSymbol stay null.
            if (this.SetUser)
            {

                this.Users = PrincipalHelper.Identity.Company.Users;
                // Preselects the signed-in user's name.
                this.UserSymbol = PrincipalHelper.Identity.Name;
            }
            
        }
        private string _additionalInfo;
        public string AdditionalInfo
        {
            get { return _additionalInfo; }
            set { SetProperty(ref _additionalInfo, value, () => AdditionalInfo); }
        }

        private bool _setSchedule;
        public bool SetSchedule
        {
            get { return _setSchedule; }
            set { SetProperty(ref _setSchedule, value, () => SetSchedule); }
        }

        private string _scheduleDescription;
        public string ScheduleDescription
        {
            get { return _scheduleDescription; }
            set { SetProperty(ref _scheduleDescription, value, () => ScheduleDescription); }
        }

        private DateTime? _scheduleDate;
        public DateTime? ScheduleDate
        {
            get { return _scheduleDate; }
            set { SetProperty(ref _scheduleDate, value, () => ScheduleDate); }
        }

        public IList<User> Users { get; set; }
        private string _userSymbol;
        public string UserSymbol
        {
            get { return _userSymbol; }
            set { SetProperty(ref _userSymbol, value, () => UserSymbol); }
        }

        public Schedule Schedule
        {
            get
            {
                if (!SetSchedule)
                    return null;

                // Each read builds a new object stamped with the current time. ScheduleDate.Value
                // throws when the date is null, so read Schedule only after validation has passed.
                return new Schedule
                {
                    Date = DateTime.Now,
                    IdCompany = PrincipalHelper.Identity.Company.Id,
                    Description = ScheduleDescription,
                    ActionDate = ScheduleDate.Value
                };
            }
        }

        protected override bool OnValidate(int page)
        {
            // Both rules apply only while SetSchedule is true, which matches when Schedule reads
            // these fields.
            Validate(() => ScheduleDescription, x => SetSchedule && string.IsNullOrWhiteSpace(x), "Wprowadź opis terminarza");
            Validate(() => ScheduleDate, x => SetSchedule && !ScheduleDate.HasValue, "Wprowadź datę terminarza");

            return base.OnValidate(page);
        }
    }
}
