/*
 * Dialog model that records a cash expense or a cash supplement (income) event. The constructor
 * used fixes whether Item is an Expense or a Supplement, and that type drives every later branch:
 * scheme filtering, next-number lookup, duplicate check and saving. Choosing a scheme or a date
 * recomputes the prefix and the suggested document number through SetScheme. Validation checks the
 * scheme, number format, uniqueness, amount and description, then compares an expense with the
 * last cash balance. Saving copies the fields into Item, prints the scheme's checked templates if
 * any, stores the event and refreshes the main window balance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;

namespace Ellenia.Pawnshop.Gui.Model.Settlement
{
    public class CashUpdateViewModel : DialogModel<Event>
    {
        private readonly IEventsService _eventsService;
        private readonly IConfigurationService _configurationService;
        private DateTime _date;
        private string _numberPrefix;
        private string _documentNo;
        private decimal _amount;
        private IList<OtherScheme> _schemes;
        private OtherScheme _selectedSchema;
        private string _description;
        private string _message;

        /// <summary>
        /// Shared setup for both public constructors. Date is assigned before Item exists, so the
        /// SetScheme call it triggers finds no SelectedSchema and only clears the prefix and
        /// number; the real number is computed once OnInitialize picks a scheme.
        /// DisableNumberAndDate is true when the current principal is not in role "610".
        /// </summary>
        private CashUpdateViewModel()
            : base(new View.Settlement.CashUpdateView())
        {
            _eventsService = ServiceLocator.GetService<IEventsService>();
            _configurationService = ServiceLocator.GetService<IConfigurationService>();
            Date = DateTime.Today;
            DisableNumberAndDate = !PrincipalHelper.Principal.IsInRole("610");
        }

        /// <summary>
        /// Wraps an Expense; OnInitialize then offers only schemes with SubType 0.
        /// </summary>
        public CashUpdateViewModel(Expense item)
            : this()
        {
            Item = item;
            Message = "Operacja rejestracji wydatków związanych z prowadzeniem firmy.";
        }

        /// <summary>
        /// Wraps a Supplement; OnInitialize then offers only schemes with SubType 1.
        /// </summary>
        public CashUpdateViewModel(Supplement item)
            : this()
        {
            Item = item;
            Message = "Operacja rejestracji przychodu, uzupełnienia gotówki.";
        }

        protected override void OnInitialize()
        {
            var schemes = _configurationService.GetOthersSchemes(Global.IdCompany);
            // Any Item that is not an Expense maps to SubType 1, so a Supplement gets the income
            // schemes.
            var subType = Item as Expense != null ? 0 : 1;
            Schemes = schemes.Where(x => x.SubType == subType).ToList();
            // Assigning the default scheme runs SetScheme, which fills NumberPrefix and the next
            // DocumentNo; with no default scheme the selection stays null and both number fields
            // stay empty.
            SelectedSchema = Schemes.FirstOrDefault(x => x.IsDefault);
            base.OnInitialize();
        }

        protected override bool OnValidate(int page)
        {
            // The checks are joined with && so the format check, which reads
            // SelectedSchema.NumberType, is reached only after the null check on the scheme; the
            // uniqueness lookup below runs only when both calls return true.
            if (Validate(() => SelectedSchema, x => x == null, "Wybierz schemat operacji") &&
                Validate(() => DocumentNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType, SelectedSchema.NumberMinLength), "Brak lub nieprawidłowy format numeru dokumentu"))
            {
                // The typed number is combined with the current prefix and looked up among
                // existing expense or supplement numbers of the current company.
                if (Item is Expense)
                {
                    Validate(() => DocumentNo, x => _eventsService.ExistExpenseNo(new Number(x, NumberPrefix), Global.IdCompany), "Dokument o podanym numerze już istnieje");
                }
                else if (Item is Supplement)
                {
                    Validate(() => DocumentNo, x => _eventsService.ExistSupplementNo(new Number(x, NumberPrefix), Global.IdCompany), "Dokument o podanym numerze już istnieje");
                }
            }

            Validate(() => Amount, x => x <= 0, "Kwota musi być większa od zera.");
            Validate(() => Description, x => string.IsNullOrWhiteSpace(x), "Opis operacji jest wymagany.");

            // The balance check runs only for expenses, only when the setting is not Disabled and
            // only when no earlier rule has set Error, so the user is not asked about the balance
            // on a form that is invalid anyway.
            if (Item is Expense && Global.Settings.BalanceWarning != BalanceWarning.Disabled && string.IsNullOrEmpty(Error))
            {
                var balance = _eventsService.GetLastBalance(Global.IdCompany);
                // For example a last balance of 100.00 and an Amount of 150.00 trigger the
                // warning: with Enabled the user may confirm and go on, with Blocade the
                // validation fails.
                if (balance < Amount)
                {
                    var text = $"Kwota wydatku jest większa od aktualnego salda kasy.\n(AKTUALNE SALDO: {balance:N2} zł)";
                    if (Global.Settings.BalanceWarning == BalanceWarning.Enabled)
                    {
                        if (!MessageBox.ShowQuestion($"{text}\nCzy na pewno chcesz kontynuować?"))
                        {
                            return false;
                        }
                    }
                    else if (Global.Settings.BalanceWarning == BalanceWarning.Blocade)
                    {
                        MessageBox.ShowMessage($"{text}\nNie można kontynuować operacji.");
                        return false;
                    }
                }
            }

            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Common fields are copied first; each type branch then fills the rest before anything
            // is printed or stored.
            Item.Date = Date;
            Item.Description = Description;

            var documents = new List<Core.Services.Model.Config.Document>();
            var checkedTemplates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();

            if (Item is Expense)
            {
                var expense = Item as Expense;
                expense.Schema = SelectedSchema;
                // Balance is the signed effect on the cash desk: an expense of 50.00 under a
                // scheme with CashOperation gives -50.00, a supplement gives +50.00, and a scheme
                // without CashOperation gives 0 while Amount still holds 50.00.
                expense.Balance = SelectedSchema.CashOperation ? -Amount : 0;
                expense.Amount = Amount;
                expense.SkipInSettlement = SelectedSchema.SkipInSettlement;
                expense.DocumentNo = new Number(DocumentNo, NumberPrefix);
                expense.RegDescription = $"Roz. gotówki - {SelectedSchema.Name}";

                if (checkedTemplates.Count > 0)
                {
                    // The printout gets the expense's codes and the same documents list that is
                    // then passed to UpdateExpense, so printing happens before the event is
                    // stored.
                    ReportViewer.DoPrintout(viewer => viewer.AddPlainCodes(new ExpenseCodes().GetItemCodes(expense)).Generate(checkedTemplates, documents));
                }
                // The current user's name is stamped on the event just before it is stored.
                expense.SetIdentityData(PrincipalHelper.Identity.Name);
                _eventsService.UpdateExpense(expense, documents);
            }
            else if (Item is Supplement)
            {
                var supplement = Item as Supplement;
                supplement.Schema = SelectedSchema;
                supplement.Balance = SelectedSchema.CashOperation ? Amount : 0;
                supplement.Amount = Amount;
                supplement.SkipInSettlement = SelectedSchema.SkipInSettlement;
                supplement.DocumentNo = new Number(DocumentNo, NumberPrefix);
                supplement.RegDescription = $"Prz. gotówki - {SelectedSchema.Name}";

                if (checkedTemplates.Count > 0)
                {
                    // Same print-then-store order as the expense branch, using supplement codes.
                    ReportViewer.DoPrintout(viewer => viewer.AddPlainCodes(new SupplementCodes().GetItemCodes(supplement)).Generate(checkedTemplates, documents));
                }
                supplement.SetIdentityData(PrincipalHelper.Identity.Name);
                _eventsService.UpdateSupplement(supplement, documents);
            }

            // Runs after either branch so the main window shows the balance after the stored
            // event.
            MainWindowModel.Current.RefreshBalance();
            return true;
        }

        public bool DisableNumberAndDate
        {
            get;
            set;
        }

        public DateTime Date
        {
            get { return _date; }
            set
            {
                // The next number is requested for a given date, so changing the date recomputes
                // the suggested DocumentNo and replaces any number typed by hand.
                SetProperty(ref _date, value, () => Date);
                SetScheme();
            }
        }

        public string NumberPrefix
        {
            get { return _numberPrefix; }
            set { SetProperty(ref _numberPrefix, value, () => NumberPrefix); }
        }

        public string DocumentNo
        {
            get { return _documentNo; }
            set { SetProperty(ref _documentNo, value, () => DocumentNo); }
        }

        public decimal Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value, () => Amount); }
        }

        public IList<OtherScheme> Schemes
        {
            get { return _schemes; }
            set { SetProperty(ref _schemes, value, () => Schemes); }
        }

        public OtherScheme SelectedSchema
        {
            get { return _selectedSchema; }
            set
            {
                // A new scheme brings its own prefix and number type, so the prefix and suggested
                // number are recomputed.
                SetProperty(ref _selectedSchema, value, () => SelectedSchema);
                SetScheme();
            }
        }

        public string Description
        {
            get { return _description; }
            set { SetProperty(ref _description, value, () => Description); }
        }

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value, () => Message); }
        }

        /// <summary>
        /// Takes NumberPrefix from the selected scheme and asks the events service for the next
        /// expense or supplement number for the current Date, number type, prefix and company.
        /// NumberPrefix is set first because the lookup reads it; with no scheme both fields are
        /// cleared.
        /// </summary>
        private void SetScheme()
        {
            if (SelectedSchema != null)
            {
                NumberPrefix = SelectedSchema.NumberPrefix;

                if (Item is Expense)
                {
                    DocumentNo = _eventsService.GetNextExpenseNumber(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
                }
                else if (Item is Supplement)
                {
                    DocumentNo = _eventsService.GetNextSupplementNumber(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
                }
            }
            else
            {
                NumberPrefix = null;
                DocumentNo = null;
            }
        }
    }
}
