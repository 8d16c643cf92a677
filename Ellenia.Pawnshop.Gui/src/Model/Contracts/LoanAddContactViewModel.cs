/*
 * Dialog that records a contact entry against a loan, optionally with a follow-up schedule. The
 * caller passes the loan history to Show. OnInitialize fills in the defaults and the scheme list,
 * and OnValidate checks the entered values against that history. OnSaving then builds a Contact
 * and an optional Schedule and hands both to the events service in one call. Picking a scheme
 * pushes its default note into Note through SetScheme.
 */
namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Threading;

	using Ellenia.Core.Gui.Model.Base;
	using Ellenia.Pawnshop.Gui.View.Contracts;
	using Ellenia.Pawnshop.Services.Model;
	using Ellenia.Pawnshop.Services.Model.Config;
	using Ellenia.Pawnshop.Services.Model.Contracts;
	using Ellenia.Pawnshop.Services.Model.Events;
	using Ellenia.Pawnshop.Utils;

	public class LoanAddContactViewModel : DialogModel
	{
		private readonly IConfigurationService _configurationService;

		/// <summary>
		/// Events service; its AddContact call stores the contact and any schedule when the dialog
		/// saves.
		/// </summary>
		private readonly IEventsService _contractsService;

		private IList<ContactScheme> _schemes;
		private ContactScheme _selectedSchema;
		private DateTime _date;
		private int _contactType;
		private string _note;
		private string _registeredBy;
		private DateTime _registered;
		private string _additionalInfo;
		private bool _schedule;
		private string _scheduleDescription;
		private DateTime? _scheduleDate;
		private string _info;

		public LoanAddContactViewModel()
			: base(new LoanAddContactView())
		{
			_configurationService = ServiceLocator.GetService<IConfigurationService>();
			_contractsService = ServiceLocator.GetService<IEventsService>();
			
			// DisableNumberAndDate is true for users outside role "610"; the flag is only exposed
			// for the view and is not read again in this class.
			DisableNumberAndDate = !Thread.CurrentPrincipal.IsInRole("610");
		}

		/// <summary>
		/// LoanHistory must be set before the dialog opens, because OnValidate reads its events and
		/// OnSaving reads its loan.
		/// </summary>
		public bool Show(LoanHistory loanHistory)
		{
			LoanHistory = loanHistory;
			return Show();
		}

		public LoanHistory LoanHistory { get; set; }

		#region Properties

		public IList<ContactScheme> Schemes
		{
			get { return _schemes; }
			set { SetProperty(ref _schemes, value, () => Schemes); }
		}

		public ContactScheme SelectedSchema
		{
			get { return _selectedSchema; }
			set
			{
				SetProperty(ref _selectedSchema, value, () => SelectedSchema);
				SetScheme();
			}
		}

		public bool DisableNumberAndDate { get; set; }

		public DateTime Date
		{
			get { return _date; }
			set { SetProperty(ref _date, value, () => Date); }
		}

		public int ContactType
		{
			get { return _contactType; }
			set { SetProperty(ref _contactType, value, () => ContactType); }
		}

		public string Note
		{
			get { return _note; }
			set { SetProperty(ref _note, value, () => Note); }
		}

		public IDictionary<int, string> ContactTypes
		{
			get { return Contact.ContactTypes; }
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

		protected override void OnInitialize()
		{
			// Assigns the field directly, so the default date is set without going through
			// SetProperty.
			_date = DateTime.Today;
			Schemes = _configurationService.GetContactSchemes();
			// Setting SelectedSchema also overwrites Note with that scheme's default note, so Note
			// must be set after this line or it is lost. An empty scheme list gives null here, which
			// SetScheme ignores.
			SelectedSchema = Schemes.FirstOrDefault();
			// Preselects type 1 so that the check against 0 in OnValidate passes unless the user
			// clears the choice.
			ContactType = 1;
			Registered = DateTime.Now;
			// RegisteredBy and Registered are only shown; OnSaving reads the user name from the
			// principal again and does not save either value.
			RegisteredBy = Thread.CurrentPrincipal.Identity.Name;
			base.OnInitialize();
		}

		protected override bool OnValidate(int page)
		{
			// Each predicate below flags its field when it returns true. Date may equal the newest
			// event's date but not precede it: if lastEvent.Date is 10:00 on some day, a Date of
			// midnight on that same day is still earlier and is rejected.
			var lastEvent = LoanHistory.Events.Last();
			Validate(() => Date, x => x < lastEvent.Date, string.Format("Data operacji nie może być wcześniejsza od {0}", lastEvent.Date));
			Validate(() => SelectedSchema, x => x == null, "Wybierz schemat operacji");
			Validate(() => ContactType, x => x == 0, "Wybierz rodzaj kontaktu");
			Validate(() => Note, string.IsNullOrWhiteSpace, "Treść natatki nie może być pusta");
			// The two schedule checks apply only while Schedule is ticked; otherwise empty
			// schedule fields pass.
			Validate(() => ScheduleDescription, x => Schedule && string.IsNullOrWhiteSpace(x), "Wprowadź opis terminarza");
			Validate(() => ScheduleDate, x => Schedule && !ScheduleDate.HasValue, "Wprowadź datę terminarza");
			return base.OnValidate(page);
		}

		protected override bool OnSaving()
		{
			// The contract and scheme ids are read by casting the loan to Event and the selected
			// scheme to Scheme.
			Contact contact = new Contact
			{
				UserSymbol = Thread.CurrentPrincipal.Identity.Name,
				IdContract = ((Event)LoanHistory.Loan).Id,
				IdSchema = ((Scheme)SelectedSchema).Id, 
				Date = Date,
				RegDescription = Note,
				Description = AdditionalInfo,
				Type = ContactType
			};

			// Schedule stays null when unticked. Its Date stamps the moment of saving, while
			// ActionDate is the user's chosen date, whose Value relies on OnValidate having
			// required it.
			Schedule schedule = null;
			if (Schedule)
				schedule = new Schedule
				{
					IdContract = ((Event)LoanHistory.Loan).Id, 
					Date = DateTime.Now,
					Description = ScheduleDescription, 
					ActionDate = ScheduleDate.Value 
				};

			// Contact and optional schedule go to the service together, before the base save runs.
			_contractsService.AddContact(contact, schedule);
			return base.OnSaving();
		}

		/// <summary>
		/// Any note typed so far is replaced whenever a scheme is chosen; clearing it keeps the note.
		/// </summary>
		private void SetScheme()
		{
			if (SelectedSchema == null) return;
			Note = SelectedSchema.DefaultNote;
		}
	}
}
