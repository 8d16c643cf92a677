/*
 * Wizard dialog that prolongs the repurchase term of a purchase contract. Show stores the contract
 * history and its current value, and OnInitialize loads the term schemes and the day list. The
 * date setters then keep the end date, the day count and the redemption total in step, reloading
 * the history from the events service as the end date moves. On save, one RepurchaseTerm is built,
 * the checked templates of the chosen scheme are printed into documents, and all of it goes to the
 * service together with OtherData's schedule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Linq.Expressions;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Core.Gui.Model.Common;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Core.Services.Model;
using System.Threading;
using Ellenia.Core.Services;
using Ellenia.Core.Gui.View.Common;
using Ellenia.Pawnshop.Gui.View.Sales;
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    public class PurchaseAddProlongateViewModel : WizardDialogModel
    {
        private IConfigurationService _configurationService;
        private IEventsService _contractsService;
        private PurchaseEventScheme _selectedSchema;
        private DateTime _date;
        private DateTime _prolongateDate;
        private int _prolongateSelectedDays;
        private decimal _redemptionTotal;
        private IList<PurchaseEventScheme> _schemes;

        public PurchaseAddProlongateViewModel()
            : base(new PurchaseAddProlongateView(), 2)
        {
            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            _contractsService = ServiceLocator.GetService<IEventsService>();

            OtherData = new OtherDataViewModel();

            ArrearsHeader = "Stan na dziś:";

            // The role check runs once, against the thread principal at construction, so a change
            // of principal after that is not picked up.
            DisableNumberAndDate = !Thread.CurrentPrincipal.IsInRole("610");
        }

        /// <summary>
        /// purchaseHistory must be non-null, because its State is read at once. RedemptionTotal is
        /// seeded from it before the dialog opens.
        /// </summary>
        public bool Show(PurchaseHistory purchaseHistory)
        {
            PurchaseHistory = purchaseHistory;
            RedemptionTotal = PurchaseHistory.State.CurrentValue.Value;
            return Show();
        }

        protected override void OnInitialize()
        {
            // Writes the backing fields directly, which bypasses the setters. Because of this, no
            // service reload or notification happens before the rest of the setup.
            _date = _prolongateDate = DateTime.Today;

            // Runs after _date is set, so every entry starts from today.
            SetAppendDays();

            Schemes = _configurationService.GetPurchaseEventSchemes(EventTypes.RepurchaseTerm);
            // With no configured schemes SelectedSchema stays null, and OnSaving then prints no
            // templates.
            SelectedSchema = Schemes.FirstOrDefault();

            base.OnInitialize();
        }

        protected override bool OnValidate(int page)
        {
            // Page 1 passes only if OtherData's own validation succeeds. All pages, page 1
            // included, then go through the base validation as well.
            if (page == 1 && !Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane"))
                return false;

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            var prolongate = CreatePurchaseEvent();

            var documents = new List<Document>();
            // The documents list stays empty when there is no scheme or no checked template, and
            // the term is still saved without printouts.
            var checkedTemplates = SelectedSchema == null ? null : SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
            if (checkedTemplates != null && checkedTemplates.Count > 0)
            {
                // Printing runs before AddPurchaseTerm so that the documents Generate fills in are
                // stored with the term. Codes come from the new term, the purchase and its things.
                ReportViewer.DoPrintout(viewer => viewer
                    .AddPlainCodes(new PurchaseEventCodes().GetItemCodes(prolongate))
                    .AddPlainCodes(new PurchaseCodes().GetItemCodes(PurchaseHistory.Purchase))
                    .AddTableCodes(new ThingCodes().GetTableCodes(PurchaseHistory.Purchase.Things))
                    .Generate(checkedTemplates, documents));
            }

            _contractsService.AddPurchaseTerm(prolongate, documents, OtherData.Schedule);

            return base.OnSaving();
        }

        private RepurchaseTerm CreatePurchaseEvent()
        {
            // TotalValue is RedemptionTotal as last reloaded for ProlongateDate, and
            // RegDescription is the fixed prefix followed by the contract number.
            var prolongate = new RepurchaseTerm
            {
                Schema = SelectedSchema,
                IdContract = PurchaseHistory.Purchase.IdContract,
                Date = Date,
                DueDate = ProlongateDate,
                RegDescription = "Prol. odkupu - " + PurchaseHistory.Purchase.ContractNo,
                Description = OtherData.AdditionalInfo,
                TotalValue = RedemptionTotal
            };

            prolongate.SetIdentityData();
            return prolongate;
        }

        #region [ Properties ]

        public PurchaseHistory PurchaseHistory { get; set; }

        public IList<PurchaseEventScheme> Schemes
        {
            get { return _schemes; }
            set { SetProperty(ref _schemes, value, () => Schemes); }
        }

        public PurchaseEventScheme SelectedSchema
        {
            get { return _selectedSchema; }
            set { SetProperty(ref _selectedSchema, value, () => SelectedSchema); SetScheme(); }
        }

        public DateTime Date
        {
            get { return _date; }
            // A new Date rebuilds the day list from that date and reloads the total, but
            // ProlongateSelectedDays is left unchanged.
            set { SetProperty(ref _date, value, () => Date); SetAppendDays(); SetRedemptionTotal(); }
        }

        public DateTime ProlongateDate
        {
            get { return _prolongateDate; }
            set
            {
                SetProperty(ref _prolongateDate, value, () => ProlongateDate);
                // The day count is clamped at zero. For example, with Date on the 10th, an end
                // date of the 25th gives 15, and the 5th gives 0.
                int prolongateSelectedDays = Math.Max(0, (ProlongateDate - Date).Days);
                // The guard stops the two setters from calling each other forever. After
                // ProlongateSelectedDays is set to 15, its setter finds Date+15 equal to
                // ProlongateDate and does nothing, so the total is reloaded once. If an earlier
                // date changes the count to 0, the nested setter moves ProlongateDate back to
                // Date.
                if (prolongateSelectedDays != ProlongateSelectedDays)
                {
                    ProlongateSelectedDays = prolongateSelectedDays;
                    SetRedemptionTotal();
                }
            }
        }

        public int ProlongateSelectedDays
        {
            get { return _prolongateSelectedDays; }
            set 
            { 
                SetProperty(ref _prolongateSelectedDays, value, () => ProlongateSelectedDays);
                // For example, a value of 30 with Date on 1 March gives 31 March. The nested
                // ProlongateDate setter then computes 30 again and stops.
                DateTime prolongateDate = Date.AddDays(value);
                if (prolongateDate != ProlongateDate)
                {
                    ProlongateDate = prolongateDate;
                    SetRedemptionTotal();
                }
            }
        }

        public decimal RedemptionTotal
        {
            get { return _redemptionTotal; }
            set { SetProperty(ref _redemptionTotal, value, () => RedemptionTotal); }
        }

        private IDictionary<int, PeriodInfo> _prolongateAppendDays;
        public IDictionary<int, PeriodInfo> ProlongateAppendDays
        {
            get { return _prolongateAppendDays; }
            set { SetProperty(ref _prolongateAppendDays, value, () => ProlongateAppendDays); }
        }

        public bool DisableNumberAndDate { get; set; }

        public OtherDataViewModel OtherData { get; set; }

        private string _arrearsHeader;
        public string ArrearsHeader
        {
            get { return _arrearsHeader; }
            set { SetProperty(ref _arrearsHeader, value, () => ArrearsHeader); }
        }

        #endregion

        /// <summary>
        /// Builds 365 entries with keys 0 to 364. Each key matches a number of days counted in day
        /// periods from the current Date, and the whole map is replaced on each call.
        /// </summary>
        private void SetAppendDays()
        {
            var appendDays = new Dictionary<int, PeriodInfo>();
            for (int i = 0; i < 365; i++)
                appendDays.Add(i, new PeriodInfo(PeriodKind.Day) { StartDate = Date, Periods = i });

            ProlongateAppendDays = appendDays;
        }

        private void SetScheme()
        {
        }

        private void SetRedemptionTotal()
        {
            // Replaces PurchaseHistory with the state as of ProlongateDate, so the term and the
            // printouts use the reloaded history. This needs PurchaseHistory to have been set by
            // Show first.
            PurchaseHistory = _contractsService.GetPurchaseHistory(PurchaseHistory.Purchase.Id, ProlongateDate);
            RedemptionTotal = PurchaseHistory.State.CurrentValue.Value;
        }
    }
}
