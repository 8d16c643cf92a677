/*
 * Builds a new pawn loan from the shared customer, number and date plus its own pledged things,
 * amount and due date. OnInitialize loads the company's active schemes. SetScheme, which also runs
 * when Date changes, draws the next contract number and a default due date. BuildLoan turns the
 * scheme and fields into a Loan, which Calculate passes alone to LoanStateCalculator for the costs
 * at the due date; OnExpectedAmount searches for an Amount through Calculate. OnSaving builds the
 * loan, copies the calculated costs into it, prints the checked templates, adds the signature and
 * keeps the id that SaveContract returns.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Config;
using Ellenia.Core.Services.Model.Customers;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Gui.View.Contracts;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Events;
using Ellenia.Pawnshop.Services.Model.Reports;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    /// <summary>
    /// New loan: customer, scheme, number and date on the first page; pledged things,
    /// amount and due date on the second; the customer's signature on the last when the scheme
    /// asks for one. Saved through IEventsService.SaveContract with the scheme's printouts.
    /// </summary>
    public class LoanAddViewModel : ContractAddViewModel<LoanScheme>
    {
        private DateTime _dueDate;
        private decimal _amount;
        private LoanState _state;
        private string _plenipotentiary;

        public LoanAddViewModel() : base(new LoanAddView(), 3)
        {
            Things = new ObservableCollection<ThingViewModel>();
            AddThingCommand = new DelegateCommand(OnAddThing);
            DeleteThingCommand = new DelegateCommand(OnDeleteThing);
            CalculateCommand = new DelegateCommand(Calculate);
            ExpectedAmountCommand = new DelegateCommand(OnExpectedAmount);
        }

        /// <summary>A new loan copying the customer and the things of the given one.</summary>
        public bool ShowDuplicate(int idContract)
        {
            var history = _eventsService.GetLoanHistory(idContract);
            // The source loan may arrive without its customer loaded, in which case the customer
            // is fetched by id.
            Customer = history.Loan.Customer ?? _customerService.GetCustomer(history.Loan.IdCustomer);
            Plenipotentiary = history.Loan.Plenipotentiary;
            // Each thing is copied into a new Thing set as pledged, so the new loan does not reuse
            // the source's records. Neither its id nor its contract is copied.
            foreach (var thing in history.Loan.Things)
                Things.Add(new ThingViewModel(new Thing
                {
                    Description = thing.Description, MoreDescription = thing.MoreDescription, Category = thing.Category,
                    Type = thing.Type, Quantity = thing.Quantity, Unit = thing.Unit, EstimatedValue = thing.EstimatedValue,
                    AlienationValue = thing.AlienationValue, IdStore = thing.IdStore, VatRate = thing.VatRate,
                    Identifier = thing.Identifier, Parameters = thing.Parameters, Trial = thing.Trial, Status = ThingStatus.Pledged
                }));
            // The amount is copied, while the date stays as the constructor set it.
            Amount = history.Loan.Amount;
            return base.Show();
        }

        protected override void OnInitialize()
        {
            // Inactive and deleted schemes are not offered for a new contract.
            Schemes = _configurationService.GetLoanSchemes(Global.IdCompany).Where(x => x.IsActive && !x.IsDeleted).ToList();
            SelectedSchema = Schemes.FirstOrDefault(x => x.IsDefault) ?? Schemes.FirstOrDefault();
            base.OnInitialize();
        }

        protected override void SetScheme()
        {
            if (SelectedSchema == null)
                return;
            NumberPrefix = SelectedSchema.NumberPrefix;
            ContractNo = _eventsService.GetNextLoanNumber(Date, SelectedSchema.NumberType, NumberPrefix, Global.IdCompany).ToShortString();
            // A scheme without DefaultDays gives a due date 30 days after the contract date.
            DueDate = Date.AddDays(SelectedSchema.DefaultDays ?? 30);
        }

        #region Properties

        public string Plenipotentiary
        {
            get { return _plenipotentiary; }
            set { SetProperty(ref _plenipotentiary, value, () => Plenipotentiary); }
        }

        public DateTime DueDate
        {
            get { return _dueDate; }
            set { SetProperty(ref _dueDate, value, () => DueDate); }
        }

        public decimal Amount
        {
            get { return _amount; }
            set { SetProperty(ref _amount, value, () => Amount); }
        }

        /// <summary>What the loan costs up to its due date, as the calculator gives it.</summary>
        public LoanState State
        {
            get { return _state; }
            set { SetProperty(ref _state, value, () => State); }
        }

        public ObservableCollection<ThingViewModel> Things { get; private set; }

        public IDictionary<int, string> Units => Thing.Units;

        public DelegateCommand AddThingCommand { get; private set; }
        public DelegateCommand DeleteThingCommand { get; private set; }
        public DelegateCommand CalculateCommand { get; private set; }
        public DelegateCommand ExpectedAmountCommand { get; private set; }

        #endregion

        #region Values the view suggests

        /// <summary>Estimated value of a thing: its takeover value less the scheme's discount.</summary>
        public decimal CalculatePawnEstimatedValue(ThingViewModel thing)
        {
            // A thing without a takeover value counts as 0.
            return CalculatePawnEstimatedValue(thing.AlienationValue ?? 0);
        }

        public decimal CalculatePawnEstimatedValue(decimal alienationValue)
        {
            var discount = SelectedSchema?.Discount ?? 0;
            // Discount is a percent: a takeover value of 1000 with a discount of 20 gives 1000*0.8
            // = 800. With no scheme there is no discount.
            return Math.Round(alienationValue * (1 - 0.01M * discount), 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>Takeover value of a thing when none is typed: its estimated value.</summary>
        public decimal CalculatePawnAlienationValue(ThingViewModel thing)
        {
            return thing.EstimatedValue ?? 0;
        }

        /// <summary>The loan the pledges cover: the sum of their estimated values.</summary>
        public decimal CalculateLoanValue()
        {
            // Things without an estimate add nothing.
            return Things.Sum(x => x.EstimatedTotalValue ?? 0);
        }

        #endregion

        private void OnAddThing()
        {
            // New things go to the standard store, or to store id 1 when none is marked standard,
            // and take the VAT rate for used things.
            var store = Global.ThingStores.FirstOrDefault(x => x.IsStandard);
            Things.Add(new ThingViewModel(new Thing
            {
                Quantity = 1,
                Unit = Unit.Piece,
                Type = ThingType.Used,
                Status = ThingStatus.Pledged,
                IdStore = store?.Id ?? 1,
                VatRate = Global.Settings.VatRateForUsedThings
            }));
        }

        private void OnDeleteThing()
        {
            // The row comes as the command's parameter, and anything other than a ThingViewModel
            // is ignored.
            var thing = DeleteThingCommand.Parameter as ThingViewModel;
            if (thing != null)
                Things.Remove(thing);
        }

        /// <summary>The loan as it will be saved, from the scheme and the fields.</summary>
        private Loan BuildLoan()
        {
            var s = SelectedSchema;
            // Type is SubType shifted by one onto LoanType. Rates, fees and limits are copied from
            // the scheme, Balance is the amount with a minus sign, and StartDueDate and DueDate
            // both start at the chosen due date.
            var loan = new Loan
            {
                ContractType = ContractType.Loan,
                ContractNo = new Number(ContractNo, NumberPrefix),
                Date = Date,
                DueDate = DueDate,
                StartDueDate = DueDate,
                Amount = Amount,
                Type = (LoanType)(s.SubType + 1),
                Schema = s,
                IdSchema = s.Id,
                IdCompany = Global.IdCompany,
                Customer = Customer,
                IdCustomer = Customer?.Id ?? 0,
                Plenipotentiary = Plenipotentiary,
                Status = ContractStatus.Active,
                StatusDate = Date,
                InitialFeeType = s.InitialFeeType,
                InitialFeeRate = s.InitialFeeRate,
                InitialFeeProportional = s.InitialFeeProportional,
                InterestRate = s.InterestRate,
                OverdueInterestRate = s.OverdueInterestRate,
                InterestInFirstDay = s.InterestInFirstDay,
                ChargesType = s.ChargesType,
                ChargesRate = s.ChargesRate,
                ChargesMin = s.MinCharges,
                PawnsLatePaymentFeeType = s.PawnsLatePaymentFeeType,
                PawnsLatePaymentFee = s.PawnsLatePaymentFee,
                PawnsAfterSaleFee = s.PawnsAfterSaleFee,
                NewRegulations = s.NewRegulations,
                Limits = s.Limits,
                Description = OtherData.AdditionalInfo,
                RegDescription = $"Pożyczka - {new Number(ContractNo, NumberPrefix)}",
                Balance = -Amount
            };
            // Each thing gets the loan as its contract before the list is set.
            loan.Things = Things.Select(x => { x.Thing.Contract = loan; return x.Thing; }).ToList();
            // Sum over nullable values skips nulls and returns 0 for an empty list.
            loan.PawnsEstimatedValue = loan.Things.Sum(x => x.EstimatedTotalValue) ?? 0;
            return loan;
        }

        /// <summary>Costs of the loan up to its due date (LoanStateCalculator of the model).</summary>
        private void Calculate()
        {
            // Without a scheme or a positive amount, State is left as it was.
            if (SelectedSchema == null || Amount <= 0)
                return;
            var loan = BuildLoan();
            // The loan is the only event, so the state is that of the loan alone at its due date.
            State = new LoanStateCalculator(Global.Settings).Calculate(DueDate, new List<Event> { loan });
        }

        /// <summary>
        /// The largest loan whose total to repay at the due date does not pass the amount the
        /// customer expects, found by halving on the calculator's total.
        /// </summary>
        private void OnExpectedAmount()
        {
            var dialog = new ExpectedAmountViewModel(Resources.EXPECTED_TOTAL_AMOUNT, Resources.EXPECTED_TOTAL_AMOUNT_COMMENT);
            if (SelectedSchema == null || !dialog.Show() || dialog.Amount <= 0)
                return;
            // Bisection: each step sets Amount to the midpoint rounded to cents and keeps the half
            // in which the total due stays within the expected amount. Example: an expected 1100
            // first tries 550; if that gives a total of 605, low becomes 550 and the next try is
            // 825. It stops once the range is a cent or less, after about log2(expected/0.01)
            // steps.
            decimal low = 0, high = dialog.Amount;
            while (high - low > 0.01M)
            {
                Amount = Math.Round((low + high) / 2, 2);
                Calculate();
                if (State.Total.Due > dialog.Amount)
                    high = Amount;
                else
                    low = Amount;
            }
            // Low is the last amount known not to exceed the expected total, and Calculate
            // refreshes State for it. When the expected amount is a cent or less, the loop never
            // runs, low is 0 and Calculate leaves State as it was.
            Amount = low;
            Calculate();
        }

        protected override bool OnValidate(int page)
        {
            if (page == 0)
            {
                Validate(() => Customer, x => x == null, "Wybierz klienta");
                Validate(() => SelectedSchema, x => x == null, "Wybierz schemat umowy");
                // The number must match the scheme's format and minimum length before its
                // uniqueness within the company is checked.
                if (SelectedSchema != null && Validate(() => ContractNo, x => !Number.IsValidNumber(x, SelectedSchema.NumberType, SelectedSchema.NumberMinLength), "Brak lub nieprawidłowy format numeru"))
                    Validate(() => ContractNo, x => _eventsService.Exist(new Number(x, NumberPrefix), Global.IdCompany), "Umowa o podanym numerze już istnieje");
            }
            if (page == 1)
            {
                Validate(() => Things, x => !x.Any(), "Dodaj przedmiot zastawu");
                Validate(() => Things, x => x.Any(y => string.IsNullOrWhiteSpace(y.Description) || y.Quantity <= 0), "Podaj opis i ilość każdego przedmiotu");
                Validate(() => Amount, x => x <= 0, "Podaj kwotę pożyczki");
                Validate(() => DueDate, x => x <= Date, "Termin spłaty musi być późniejszy od daty umowy");
                Validate(() => OtherData, x => !x.RunValidation(), "Wprowadź inne dane");
            }
            return base.OnValidate(page);
        }

        protected override bool OnSaving()
        {
            // Calculate builds its own loan from the same fields, so the state it sets matches
            // this loan.
            var loan = BuildLoan();
            Calculate();
            // State can be null when Calculate returned early, and the initial fee, interest and
            // charges then stay unset.
            if (State != null)
            {
                loan.InitialFee = State.InitialFee.Due;
                loan.Interest = State.Interest.Due;
                loan.Charges = State.Charges.Due;
            }
            loan.SetIdentityData(OtherData.UserSymbol);

            var documents = new List<Document>();
            var templates = SelectedSchema.Templates.Where(x => x.IsChecked).ToList();
            if (templates.Count > 0)
            {
                // A printout without a calculated state uses an empty LoanState.
                var history = new LoanHistory(new List<Event> { loan }, State ?? new LoanState());
                ReportViewer.DoPrintout(viewer => viewer
                    .AddPlainCodes(new LoanCodes(Global.Settings).GetItemCodes(history))
                    .AddTableCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetTableCodes(loan.Things))
                    .Generate(templates, documents));
            }
            var signature = GetCustomerSignature();
            // The signature is stored as a PNG document after the printouts, and only when one was
            // captured.
            if (signature != null)
                documents.Add(new Document { Title = "Podpis klienta", Type = "png", Data = signature });

            // The returned id is kept in IdContract for the caller.
            IdContract = _eventsService.SaveContract(loan, documents, OtherData.Schedule);
            return base.OnSaving();
        }
    }
}
