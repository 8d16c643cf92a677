/*
 * Drives a wizard dialog that registers a monit against a loan. Show stores the loan history and
 * its state. Initialization then loads the schemes and picks one by overdue days; the selected
 * scheme fills in the number prefix, the next number and the charge. Changing Date recalculates
 * the loan state as of that date, reapplies the scheme and recomputes overdue days. Validation
 * checks the number, the date and the schedule fields. Saving builds the monit, an optional
 * schedule and any generated documents, and hands them all to the events service in one call.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Pawnshop.Gui.Reports;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Pawnshop.Services.Contracts;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Utils;

#endregion

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
	public class LoanAddMonitViewModel : WizardDialogModel
	{
		private readonly IConfigurationService _configurationService;
		private readonly IEventsService _contractsService;
		private IList<MonitScheme> _schemes;
		private MonitScheme _selectedSchema;
		private LoanState _loanState;
		private string _arrearsHeader;
		private DateTime _date;
		private string _numberPrefix;
		private string _monitNo;
		private int _overdueDays;
		private decimal _chargeAmount;
		private string _registeredBy;
		private DateTime _registered;
		private string _additionalInfo;
		private bool _schedule;
		private string _scheduleDescription;
		private DateTime? _scheduleDate;
		private string _info;

		public LoanAddMonitViewModel() : base(new LoanAddMonitView(), 2)
		{
			_configurationService = ServiceLocator.GetService<IConfigurationService>();
			_contractsService = ServiceLocator.GetService<IEventsService>();

			ArrearsHeader = "Zaległości - Stan na dziś";
			// When the current principal lacks this role, the number and date are flagged for
			// disabling.
			DisableNumberAndDate = !Thread.CurrentPrincipal.IsInRole("610");
		}

		public bool Show(LoanHistory loanHistory)
		{
			// LoanHistory must be set before initialization, because OnInitialize reads
			// Loan.DueDate and the Date setter reads LoanHistory.Events.
			LoanHistory = loanHistory;
			LoanState = LoanHistory.State;

			return Show();
		}

		protected override void OnInitialize()
		{
			Schemes = _configurationService.GetMonitSchemes(false);
			// TakeWhile walks the schemes in list order while their threshold is below the days
			// overdue, and the largest threshold taken wins. With schemes 7, 14 and 30 and a loan
			// 20 days overdue, it takes 7 and 14 and picks 14. With 5 days overdue, nothing is
			// taken and the default scheme is used, or null if there is none.
			MonitScheme scheme = Schemes
			.TakeWhile(x => x.OverdueDays < (DateTime.Today - Loan.DueDate).TotalDays)
			.OrderByDescending(x => x.OverdueDays)
			.FirstOrDefault() ?? Schemes.FirstOrDefault(x => x.IsDefault);

			SelectedSchema = scheme;
			Registered = DateTime.Now;
			RegisteredBy = Thread.CurrentPrincipal.Identity.Name;
			// Setting Date triggers SetArrears, which runs SetScheme again with today's date. This
			// recomputes the number fetched above while _date was still unset.
			Date = DateTime.Today;
			base.OnInitialize();
		}

		protected override bool OnValidate(int page)
		{
			if (page == 0)
			{
				// The uniqueness check runs only when this first Validate call returns true. If
				// the user agrees, a duplicate number is replaced with the next free one for the
				// same date, numbering mode and prefix.
				if (Validate(() => MonitNo, x => !Number.IsValidNumber(x, SelectedSchema.MonthlyNumbering),
					"Nieprawidłowy format numeru monitu") &&
					_contractsService.ExistMonitNo(new Number(MonitNo, NumberPrefix)))
				{
					Validate(() => MonitNo, x => false, "Monit o podanym numerze już istnieje");
					if (MessageBox.ShowQuestion("Monit o podanym numerze już istnieje.\nCzy zmienić numer na kolejny?"))
					{
						MonitNo = _contractsService.GetNextMonitNumber(_date, SelectedSchema.MonthlyNumbering, NumberPrefix).ToString();
					}
				}

				Event lastEvent = LoanHistory.Events.Last();
				// The operation date may not fall before the date of the last entry in the loan's
				// events.
				Validate(() => Date, x => x < lastEvent.Date, $"Data operacji nie może być wcześniejsza od {lastEvent.Date}");
			}

			if (page == 1)
			{
				// The schedule description and date are required only when Schedule is ticked.
				Validate(() => ScheduleDescription, x => Schedule && string.IsNullOrWhiteSpace(x), "Wprowadź opis terminarza");
				Validate(() => ScheduleDate, x => Schedule && !ScheduleDate.HasValue, "Wprowadź datę terminarza");
			}

			return base.OnValidate(page);
		}

		protected override bool OnSaving()
		{
			Number number = new Number(MonitNo, NumberPrefix);
			// LoanState here was computed for the chosen Date. A ToPay of 250.00 with a charge of
			// 15.00 gives a TotalAmount of 265.00.
			var monit = new Monit
			{
				UserSymbol = Thread.CurrentPrincipal.Identity.Name,
				IdContract = Loan.Id,
				IdSchema = SelectedSchema.Id,
				Date = Date,
				DocumentNo = number,
				RegDescription = $"Wysłanie monitu - {number}",
				Description = AdditionalInfo,
				ChargeAmount = ChargeAmount,
				OverdueDays = OverdueDays,
				TotalAmount = LoanState.Total.ToPay + ChargeAmount
			};

			Schedule schedule = null;
			if (Schedule)
			{
				schedule = new Schedule
				{
					IdContract = Loan.Id,
					Date = DateTime.Now,
					Description = ScheduleDescription,
					ActionDate = ScheduleDate.Value
				};
			}

			var documents = new List<Document>();

			// Only ticked templates are rendered. Generate fills the documents list, which goes to
			// AddMonit; with no ticked templates, an empty list is sent. The report is shown
			// before the monit is stored.
			var templates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
			if (templates.Count > 0)
			{
				new ReportViewer()
					.AddPlainCodes(new GlobalCodes().GetItemCodes(Global.Pawnshop))
					.AddPlainCodes(new MonitCodes().GetItemCodes(monit))
					.AddPlainCodes(new LoanCodes().GetItemCodes(new LoanHistory(LoanHistory.Events, LoanState)))
					.AddTableCodes(new ThingCodes().GetTableCodes(LoanHistory.Loan.Things))
					.Generate(templates, documents)
					.Show();
			}

			_contractsService.AddMonit(monit, documents, schedule);

			return base.OnSaving();
		}

		#region Public Properties

		public LoanHistory LoanHistory { get; set; }

		public Loan Loan => LoanHistory.Loan;

		public LoanState LoanState
		{
			get { return _loanState; }
			set { SetProperty(ref _loanState, value, () => LoanState); }
		}

		public IList<MonitScheme> Schemes
		{
			get { return _schemes; }
			set { SetProperty(ref _schemes, value, () => Schemes); }
		}

		public MonitScheme SelectedSchema
		{
			get { return _selectedSchema; }
			set
			{
				SetProperty(ref _selectedSchema, value, () => SelectedSchema);
				SetScheme();
			}
		}

		public string ArrearsHeader
		{
			get { return _arrearsHeader; }
			set { SetProperty(ref _arrearsHeader, value, () => ArrearsHeader); }
		}

		public bool DisableNumberAndDate { get; set; }

		public DateTime Date
		{
			get { return _date; }
			set
			{
				SetProperty(ref _date, value, () => Date);
				SetArrears();
			}
		}

		public string NumberPrefix
		{
			get { return _numberPrefix; }
			set { SetProperty(ref _numberPrefix, value, () => NumberPrefix); }
		}

		public string MonitNo
		{
			get { return _monitNo; }
			set { SetProperty(ref _monitNo, value, () => MonitNo); }
		}

		public int OverdueDays
		{
			get { return _overdueDays; }
			set { SetProperty(ref _overdueDays, value, () => OverdueDays); }
		}

		public decimal ChargeAmount
		{
			get { return _chargeAmount; }
			set { SetProperty(ref _chargeAmount, value, () => ChargeAmount); }
		}

		public string RegisteredBy
		{
			get { return _registeredBy; }
			set { SetProperty(ref _registeredBy, value, () => RegisteredBy); }
		}

		public DateTime Registered
		{
			get { return _registered; }
			set { SetProperty(ref _registered, value, () => Registered); }
		}

		public string AdditionalInfo
		{
			get { return _additionalInfo; }
			set { SetProperty(ref _additionalInfo, value, () => AdditionalInfo); }
		}

		public bool Schedule
		{
			get { return _schedule; }
			set { SetProperty(ref _schedule, value, () => Schedule); }
		}

		public string ScheduleDescription
		{
			get { return _scheduleDescription; }
			set { SetProperty(ref _scheduleDescription, value, () => ScheduleDescription); }
		}

		public DateTime? ScheduleDate
		{
			get { return _scheduleDate; }
			set { SetProperty(ref _scheduleDate, value, () => ScheduleDate); }
		}

		public string Info
		{
			get { return _info; }
			set { SetProperty(ref _info, value, () => Info); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// A null scheme leaves the previous prefix, number and charge in place. Otherwise the
		/// number is overwritten each time, so an edited MonitNo is lost whenever the scheme or the
		/// date changes.
		/// </summary>
		private void SetScheme()
		{
			if (SelectedSchema == null)
			{
				return;
			}

			NumberPrefix = SelectedSchema.NumberPrefix;
			MonitNo = _contractsService.GetNextMonitNumber(_date, SelectedSchema.MonthlyNumbering, NumberPrefix).ToString();
			ChargeAmount = SelectedSchema.ChargeAmount;
		}

		private void SetArrears()
		{
			ArrearsHeader = $"Zaległości - stan {(Date.Date == DateTime.Today ? "na dziś" : "na dzień: " + Date.ToShortDateString())}";

			var calculator = new LoanStateCalculator(Global.Settings);
			// The state is recalculated from all events as of Date, so the arrears shown and saved
			// match the chosen date rather than today.
			LoanState = calculator.Calculate(Date, LoanHistory.Events);

			SetScheme();

			// TimeSpan.Days gives whole days, floored here at zero. A loan due on the 1st with
			// Date on the 15th gives 14; a Date before the due date gives 0.
			OverdueDays = Math.Max(0, (Date - Loan.DueDate).Days);
		}

		#endregion
	}
}
