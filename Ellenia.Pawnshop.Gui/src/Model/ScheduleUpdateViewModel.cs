/*
 * Edits an existing schedule entry in a dialog. Show loads the entry by the id of the given row,
 * copies its fields into bindable properties and opens the dialog. On confirmation, OnValidate
 * checks the edited values, then OnSaving writes them back onto Item and passes it to the schedule
 * service. The contract number is held as text plus a separate prefix, and the two are combined
 * into a Number whenever the contract is checked or resolved.
 */
using System;
using System.Windows;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model
{
public class ScheduleUpdateViewModel : DialogModel<Schedule>
{
        private IScheduleService _scheduleService;
        private IEventsService _contractService;

        private DateTime _date;
        private DateTime _actionDate;
        private string _contractNo;
        private string _description;
        private bool _closed;
        private string _prefix;

        /// <summary>
        /// Item and both dates are preset so the bindings have values even before Show replaces
        /// them.
        /// </summary>
        public ScheduleUpdateViewModel() : base(new ScheduleUpdateView())
        {
            _scheduleService = ServiceLocator.GetService<IScheduleService>();
            _contractService = ServiceLocator.GetService<IEventsService>();

            Item = new Schedule();
            Date = ActionDate = DateTime.Now;
        }

        #region Public Methods

        public bool Show(ScheduleView item)
        {
            // The entry is reloaded from the service, so only the contract number and prefix are
            // taken from the passed row.
            Item = _scheduleService.GetSchedule(item.Id);

            Date = Item.Date;
            ActionDate = Item.ActionDate;
            Description = Item.Description;
            ContractNo = item.ContractNo != null ? item.ContractNo.ToShortString() : null;
            Prefix = item.ContractNo != null ? item.ContractNo.Prefix : null;
            Closed = Item.Closed;

            return Show();
        }

        #endregion
        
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

        #region Validation
        protected override bool OnValidate(int page)
        {
            // The predicate describes the error case: an action date earlier than the registration
            // date is rejected, while an equal date passes.
            Validate(() => ActionDate, x => x < Date, "Data reakcji musi być późniejsza od daty rejestracji");

            // An empty contract number is allowed and is saved as no contract link.
            if (!string.IsNullOrEmpty(ContractNo))
            {
                // The existence lookup runs only when this format check returns true. The number
                // is accepted if IsValidNumber passes with either flag value.
                if (Validate(() => ContractNo, x => !Number.IsValidNumber(x, false) && !Number.IsValidNumber(x, true), "Niepoprawny numer sprawy"))
                    Validate(() => ContractNo, x => !_contractService.Exist(new Number(ContractNo, Prefix), Global.PawnshopId), "Brak sprawy o podanym numerze");
            }

            Validate(() => Description, x => string.IsNullOrEmpty(x), "Wprowadź opis zadania");

            return base.OnValidate(page);
        }
        #endregion

        #region Protected Methods

        protected override bool OnSaving()
        {
            // The pawnshop comes from the global setting, not from the loaded entry.
            Item.IdPawnshop = Global.PawnshopId;
            Item.Description = Description;
            Item.Date = Date;
            Item.ActionDate = ActionDate;
            Item.Closed = Closed;
            // Empty text maps to a null contract id; otherwise the id is looked up within the
            // current pawnshop.
            Item.IdContract = !string.IsNullOrEmpty(ContractNo) ? (_contractService.GetContractId(new Number(ContractNo, Prefix), Global.PawnshopId)) : (int?)null;

            _scheduleService.UpdateSchedule(Item);

            return base.OnSaving();
        }

        #endregion
}
}
