/*
 * Runs a two-page wizard that records a contact on a contract. The caller passes a contract
 * history to Show, OnInitialize loads the company's contact schemes for that contract type and
 * preselects one, and choosing a scheme fills the note from the scheme's template using codes
 * built from the contract. Page 0 checks the date, note and scheme, and page 1 checks the
 * other-data sub-model. On save a Contact is built, SMS details are attached when sending applies,
 * checked templates are rendered into documents, and all of it goes to the events service in one
 * AddContact call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Core.Gui.Reports;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Core.Gui.Model.Common;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
	public class ContractAddContactViewModel : WizardDialogModel
	{
		private readonly IConfigurationService _configurationService;
		private readonly IEventsService _contractsService;

		/// <summary>
		/// Two wizard pages; the flag is true when the current principal is not in role "610".
		/// </summary>
		public ContractAddContactViewModel()
			: base(new ContractAddContactView(), 2)
		{
			_configurationService = ServiceLocator.GetService<IConfigurationService>();
			_contractsService = ServiceLocator.GetService<IEventsService>();
			OtherData = new OtherDataViewModel();
			DisableNumberAndDate = !PrincipalHelper.Principal.IsInRole("610");
		}

		/// <summary>
		/// ContractHistory must be set before the wizard runs, because initialization, validation
		/// and saving all read it; this overload stores it and then calls the base Show.
		/// </summary>
		public bool Show(ContractHistory contractHistory)
		{
			ContractHistory = contractHistory;
			return Show();
		}

		public ContractHistory ContractHistory { get; set; }

		private IList<ContactScheme> _schemes;
		public IList<ContactScheme> Schemes
		{
			get { return _schemes; }
			set { SetProperty(ref _schemes, value, () => Schemes); }
		}

		private ContactScheme _selectedSchema;
		public ContactScheme SelectedSchema
		{
			get { return _selectedSchema; }
			// Every assignment, including the one in OnInitialize, also reruns SetScheme, which
			// overwrites Note with text built from the new scheme.
			set
			{
				SetProperty(ref _selectedSchema, value, () => SelectedSchema);
				SetScheme();
			}
		}

		public bool DisableNumberAndDate { get; set; }

		private DateTime _date;
		public DateTime Date
		{
			get { return _date; }
			set { SetProperty(ref _date, value, () => Date); }
		}

		private string _note;
		public string Note
		{
			get { return _note; }
			set { SetProperty(ref _note, value, () => Note); }
		}

		public OtherDataViewModel OtherData { get; set; }

		/// <summary>
		/// True only when SMS is enabled in settings, the chosen scheme is of SMS type and the
		/// customer has given SMS consent. SetScheme raises its change notification because the
		/// value depends on SelectedSchema.
		/// </summary>
		public bool SendSMS
		{
			get
			{
				if (Global.Settings.SmsEnabled)
					if (SelectedSchema?.ContactType == ContactType.Sms)
						return ContractHistory.Contract.Customer.SmsConsent;
				return false;
			}
		}

		protected override void OnInitialize()
		{
			// Written to the backing field, so no change notification is raised; the date starts
			// at today.
			_date = DateTime.Today;
			Schemes = _configurationService.GetContactSchemes(Global.IdCompany, (int)ContractHistory.Contract.ContractType);
			// OrderByDescending puts schemes with IsDefault true first and keeps list order
			// otherwise, so the first default scheme wins. With no default the first scheme is
			// taken, and with no schemes the selection is null and SetScheme does nothing.
			SelectedSchema = Schemes.OrderByDescending(x => x.IsDefault).FirstOrDefault();
			base.OnInitialize();
		}

		protected override bool OnValidate(int page)
		{
			if (page == 0)
			{
				// Last throws when the history has no events, so at least one event is required;
				// the date may equal the last event's date but not precede it.
				var lastEvent = ContractHistory.Events.Last();
				Validate(() => Date, x => x < lastEvent.Date, $"Data operacji nie może być wcześniejsza od {lastEvent.Date}");
				Validate(() => Note, x => string.IsNullOrWhiteSpace(x), "Treść natatki nie może być pusta");
				// The SMS checks read ContactType, so they sit behind the result of the null
				// check; they reject an SMS scheme when the customer has no phone or no consent.
				if (Validate(() => SelectedSchema, x => x == null, "Wybierz schemat operacji"))
				{
					Validate(() => SelectedSchema, x => x.ContactType == ContactType.Sms &&
										string.IsNullOrEmpty(ContractHistory.Contract.Customer.Phone), "Nie można wysłać wiadomości SMS. Klient nie ma zdefiniowanego numeru telefonu");

					Validate(() => SelectedSchema, x => x.ContactType == ContactType.Sms &&
										!ContractHistory.Contract.Customer.SmsConsent, "Nie można wysłać wiadomości SMS. Klient nie wyraził zgody na kontakt drogą elektroniczną");
				}
			}
			else if (page == 1)
			{
				Validate(() => OtherData, x => x.RunValidation() == false, "Wprowadź inne dane");
			}
			return base.OnValidate(page);
		}

		protected override bool OnSaving()
		{
			var contact = new Contact
			{
				IdContract = ContractHistory.Contract.Id,
				Schema = SelectedSchema,
				Date = Date,
				RegDescription = Note,
				Description = OtherData.AdditionalInfo,
				Type = SelectedSchema.ContactType
			};
			// The SMS is recorded as queued, stamped with the current time and the customer's
			// phone.
			if (SendSMS)
				contact.SmsInfo = new SmsInfo()
				{
					Status = SmsStatus.Queued,
					StatusDate = DateTime.Now,
					PhoneNo = ContractHistory.Contract.Customer.Phone
				};
			contact.SetIdentityData(OtherData.UserSymbol);

			var documents = new List<Document>();
			// Only checked templates are rendered. If none are checked, documents stays empty and
			// is still passed to AddContact. Contract codes here are built without the global
			// codes, unlike in SetScheme.
			var checkedTemplates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
			if (checkedTemplates.Count > 0)
			{
				ReportViewer.DoPrintout(viewer =>
				{
					viewer.AddPlainCodes(new ContactCodes().GetItemCodes(contact), null)
						.AddPlainCodes(GetContractCodes(ContractHistory, false), null)
						.Generate(checkedTemplates, documents);
				}, null);
			}

			_contractsService.AddContact(contact, documents, OtherData.Schedule);
			return base.OnSaving();
		}

		private IDictionary<string, object> GetContractCodes(ContractHistory contractHistory, bool addGlobalCodes)
		{
			// Global codes go in only when requested. The loan or purchase codes are then merged
			// by ToDictionary, which throws if a key appears in both sets. Histories of other
			// types get only the starting set.
			var codes = addGlobalCodes
				? (IDictionary<string, object>)new GlobalCodes(Global.Settings.SignaturePad).GetItemCodes(PrincipalHelper.Identity.Company)
				: new Dictionary<string, object>();

			if (contractHistory is LoanHistory)
				codes = codes.Concat((IDictionary<string, object>)new LoanCodes(Global.Settings).GetItemCodes(ContractHistory as LoanHistory)).ToDictionary(x => x.Key, y => y.Value);
			else if (contractHistory is PurchaseHistory)
				codes = codes.Concat((IDictionary<string, object>)new PurchaseCodes(Global.Settings).GetItemCodes(ContractHistory as PurchaseHistory)).ToDictionary(x => x.Key, y => y.Value);

			return codes;
		}

		private void SetScheme()
		{
			// Null when the scheme list is empty or the selection is cleared.
			if (SelectedSchema == null) return;

			var plainCodes = GetContractCodes(ContractHistory, true);
			Note = SelectedSchema.GetNoteValue(plainCodes);
			OnPropertyChanged(() => SendSMS);
		}
	}
}
