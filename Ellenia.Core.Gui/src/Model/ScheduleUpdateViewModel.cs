/*
 * Dialog that creates or edits one schedule entry. The constructor prepares a blank entry dated
 * now. Show(ScheduleView) replaces that entry with the stored one and copies its fields into
 * bindable properties. On saving, OnValidate checks the properties first; OnSaving then writes
 * them back into Item, adds the company id, and passes Item and an optional contract number to the
 * schedule service. Item's fields are written only in OnSaving, so cancelling leaves the fetched
 * entry unchanged.
 */
using System;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Gui.Properties;

namespace Ellenia.Core.Gui.Model
{
    /// <summary>
    /// Class ScheduleUpdateViewModel
    /// </summary>
    public class ScheduleUpdateViewModel : DialogModel<Services.Model.Schedule>
    {
        private readonly ICoreScheduleService _scheduleService;
        DateTime _date;
        DateTime _actionDate;
        string _contractNo;
        string _description;
        bool _closed;
        string _prefix;

        public ScheduleUpdateViewModel() : base(new View.Schedules.ScheduleUpdateView())
        {
            _scheduleService = ServiceLocator.GetService<ICoreScheduleService>();
            Item = new Services.Model.Schedule();
            // Both dates start at the same moment. A new entry therefore passes the ActionDate
            // check, which rejects only a reaction date earlier than the registration date.
            Date = ActionDate = DateTime.Now;
        }

        public bool Show(ScheduleView item)
        {
            // The entry is reloaded from the service by id, so the dialog edits the stored record
            // rather than the list row. The contract number and its prefix still come from the
            // row, and both stay null when the row has no ContractNo.
            Item = _scheduleService.GetSchedule(item.Id);
            Date = Item.Date;
            ActionDate = Item.ActionDate;
            Description = Item.Description;
            ContractNo = item.ContractNo?.ToShortString();
            Prefix = item.ContractNo?.Prefix;
            Closed = Item.Closed;
            return Show();
        }

        /// <summary>
        /// Each predicate flags an error when it returns true. For example, an ActionDate one day
        /// before Date fails, while equal dates pass. The contract number is optional, so it is
        /// checked only when text was entered. An empty description fails. The result comes from
        /// the base OnValidate.
        /// </summary>
        protected override bool OnValidate(int page)
        {
            Validate(() => ActionDate, d => d < Date, "Data reakcji musi być późniejsza od daty rejestracji");
            if (!string.IsNullOrEmpty(ContractNo)) 
                Validate(() => ContractNo, x => !Number.IsValidNumber(x), "Niepoprawny format numeru");
            Validate(() => Description, string.IsNullOrEmpty, "Wprowadź opis zadania");
            return base.OnValidate(page);
        }

        /// <summary>
        /// The company id comes from PrincipalHelper.Identity, not from the form. An empty contract
        /// number is sent as null. Otherwise the number is rebuilt from the text and the Prefix
        /// kept by Show, so for an entry opened with the parameterless Show the prefix is null.
        /// </summary>
        protected override bool OnSaving()
        {
            Item.IdCompany = PrincipalHelper.Identity.Company.Id;
            Item.Description = Description;
            Item.Date = Date;
            Item.ActionDate = ActionDate;
            Item.Closed = Closed;

            var number = string.IsNullOrEmpty(ContractNo) ? null : new Number(ContractNo, Prefix);
            _scheduleService.UpdateSchedule(Item, number);
            return base.OnSaving();
        }

        #region Properties

        public DateTime Date
        {
            get { return _date; }
            set { SetProperty(ref _date, value, () => Date); }
        }

        public DateTime ActionDate
        {
            get { return _actionDate; }
            set { SetProperty(ref _actionDate, value, () => ActionDate); }
        }

        public string ContractNo
        {
            get { return _contractNo; }
            set { SetProperty(ref _contractNo, value, () => ContractNo); }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value, () => Description); }
        }

        public bool Closed
        {
            get { return _closed; }
            set { SetProperty(ref _closed, value, () => Closed); }
        }

        public string Prefix
        {
            get { return _prefix; }
            set { SetProperty(ref _prefix, value, () => Prefix); }
        }
        #endregion
    }
}
