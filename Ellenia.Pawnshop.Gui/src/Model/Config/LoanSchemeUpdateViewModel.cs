/*
 * Edits one loan scheme and keeps its interest caps in step with a shared rate setting. The
 * constructor loads that rate setting through the service locator and derives Regulations from the
 * scheme's NewRegulations flag. Each assignment of the rate writes it into Global.Settings and
 * then reads back the maximum rate into both cap properties. OnValidate checks the edited values
 * against those caps and the scheme's Limits. OnSaving clears the fields that do not apply to the
 * chosen subtype and regime, stores the rate setting, and then defers to the base class.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Model.Config;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using System.Diagnostics;
using System.Windows.Input;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
    public class LoanSchemeUpdateViewModel : SchemeUpdateViewModel<LoanScheme>
    {
        readonly IConfigurationService _configService;
        /// <summary>
        /// Backing field for NBPRateSetting; it must be non-null before NBPRate is read or written.
        /// </summary>
        Setting _NBPRateSetting;
        decimal _maxInterestRate;
        decimal _maxOverdueInterestRate;
        /// <summary>
        /// Held only in this view model and not copied to Item.
        /// </summary>
        private int _setRestrictions;
        public int _regulations;

        public LoanSchemeUpdateViewModel(LoanScheme item) : base(item, new LoanSchemeUpdateView())
        {
            _configService = ServiceLocator.GetService<IConfigurationService>();
            NBPRateSetting = _configService.GetSetting((int)SettingType.__NBPRate, Global.IdCompany);
            // A NewRegulations of false gives 1; any other value gives 0. OnSaving later uses this
            // to choose which fields to clear.
            if (item.NewRegulations == false)
                Regulations = 1;
            else
                Regulations = 0;

            CheckNBPRateCommand = new DelegateCommand(OnCheckNBP);
        }

        protected override bool OnValidate(int page)
        {
            Validate(() => NumberPrefix, x => string.IsNullOrWhiteSpace(x), "Prefiks numeru umowy nie może być pusty");
            // This check and the by-day fee, InitialFeeProportional and sale-surplus checks apply
            // only to the pawn subtype.
            Validate(() => DefaultDays, x => Item.SubType == LoanScheme.PAWNS && x < 7,
                "Zgodnie z ustawą długość pożyczki lombardowej nie powinna być krótsza niż 7 dni.", true);
            Validate(() => InterestRate, x => x > MaxInterestRate, "Oprocentowanie dzienne nie może być większe od stawki maksymalnej!");
            // This check applies only to non-pawn subtypes, because pawns under Regulations 0 have
            // the overdue rate zeroed when saved.
            Validate(() => OverdueInterestRate, x => Item.SubType != LoanScheme.PAWNS && x > MaxOverdueInterestRate, "Oprocentowanie dzienne należności przeterminowanych nie może być większe od stawki maksymalnej!");

            // This check compares against 0, so it only applies when the fee type holds exactly
            // that value.
            Validate(() => PawnsLatePaymentFee, x => Item.SubType == LoanScheme.PAWNS && PawnsLatePaymentFeeType == 0 && x > Item.Limits.PawnsLatePaymentFee, 
                string.Format("Maksymalny procent opłat po terminie nie może być większy niż {0}% jednorazowo", Item.Limits.PawnsLatePaymentFee));

            // The per-day threshold is the one-time limit spread over 30 days. For example, a
            // limit of 60 gives 2, which the message shows as 2.000.
            Validate(() => PawnsLatePaymentFee, x => Item.SubType == LoanScheme.PAWNS && PawnsLatePaymentFeeType == PawnsLatePaymentFeeCalcType._ByDay && x > (Item.Limits.PawnsLatePaymentFee / 30),
                string.Format("Maksymalny procent opłat po terminie powinien być mniejszy niż {0:0.000}% za każdy dzień. Ustawienie wyższych wartości spowoduje ograniczenie naliczania opłat przed upływem 30 dni.", Item.Limits.PawnsLatePaymentFee / 30), true);
            
            Validate(() => PawnsAfterSaleFee, x => Item.SubType == LoanScheme.PAWNS && x > Item.Limits.PawnsAfterSaleFee, 
                string.Format("Maksymalna procent od nadwyżki sprzedaży zastawu nie może być większy niż {0}%", Item.Limits.PawnsAfterSaleFee));
            Validate(() => InitialFeeProportional, x => Item.SubType == LoanScheme.PAWNS && InitialFeeProportional == false, "Zgodnie z ustawą opłata manipulacyjna powinna być proporcjonalnie obniżona w przypadku wcześniejszej spłaty umowy.", true);

            return base.OnValidate(page);
        }

        /// <summary>
        /// Runs before the base save, so the cleared fields and the stored rate are in place when
        /// the base class persists Item.
        /// </summary>
        protected override bool OnSaving()
        {
            // Every subtype except instalments is forced to CreditKind._46.
            if (Item.SubType != LoanScheme.INSTALLMENT)
                Item.Kind = CreditKind._46;

            // Fields are cleared for non-pawns, and for pawns with Regulations 1. For example, a
            // pawn scheme created with NewRegulations false keeps no late or after-sale fees.
            if (Item.SubType != LoanScheme.PAWNS || Regulations == 1)
            {
                Item.PawnsLatePaymentFeeType = null;
                Item.PawnsLatePaymentFee = null;
                Item.PawnsAfterSaleFee = null;
            }
            else if (Regulations == 0)
            {
                // This branch is reached only by pawn schemes with Regulations 0.
                Item.OverdueInterestRate = 0;
            }

            // The rate setting is written back on every save, even when the rate was not edited.
            _configService.UpdateSetting(NBPRateSetting, 0, null);

            return base.OnSaving();
        }

        public Setting NBPRateSetting
        {
            get
            {
                return _NBPRateSetting;
            }
            // The setting is stored before its value is pushed into Global.Settings, and the
            // maximum is read back only after that. Both caps take the same value. A null setting
            // throws on the DecimalValue read.
            set
            {
                _NBPRateSetting = value;
                Global.Settings.NBPRate = value.DecimalValue;
                MaxInterestRate = Global.Settings.MaxInterestRate;
                MaxOverdueInterestRate = Global.Settings.MaxInterestRate;
                OnPropertyChanged(() => NBPRate);
            }
        }
        public decimal NBPRate
        {
            get
            {
                return NBPRateSetting.DecimalValue;
            }
            // The rate is written to the setting object and to Global.Settings before the caps are
            // re-read. Reversing those steps would leave the caps based on the old rate.
            set
            {
                NBPRateSetting.DecimalValue = value;
                Global.Settings.NBPRate = value;
                MaxInterestRate = Global.Settings.MaxInterestRate;
                MaxOverdueInterestRate = Global.Settings.MaxInterestRate;
                OnPropertyChanged(() => NBPRate);
            }
        }
        public decimal MaxInterestRate
        {
            get
            {
                return _maxInterestRate;
            }
            set
            {
                SetProperty(ref _maxInterestRate, value, () => MaxInterestRate);
            }
        }
        public decimal MaxOverdueInterestRate
        {
            get
            {
                return _maxOverdueInterestRate;
            }
            set
            {
                SetProperty(ref _maxOverdueInterestRate, value, () => MaxOverdueInterestRate);
            }
        }

        public int InitialFeeType
        {
            get
            {
                return Item.InitialFeeType;
            }
            set
            {
                Item.InitialFeeType = value;
                OnPropertyChanged(() => InitialFeeType);
            }
        }
        public decimal InitialFeeRate
        {
            get
            {
                return Item.InitialFeeRate;
            }
            set
            {
                Item.InitialFeeRate = value;
                OnPropertyChanged(() => InitialFeeRate);
            }
        }
        public decimal InterestRate
        {
            get
            {
                return Item.InterestRate;
            }
            set
            {
                Item.InterestRate = value;
                OnPropertyChanged(() => InterestRate);
            }
        }
        public decimal OverdueInterestRate
        {
            get
            {
                return Item.OverdueInterestRate;
            }
            set
            {
                Item.OverdueInterestRate = value;
                OnPropertyChanged(() => OverdueInterestRate);
            }
        }
        public int ChargesType
        {
            get
            {
                return Item.ChargesType;
            }
            set
            {
                Item.ChargesType = value;
                OnPropertyChanged(() => ChargesType);
            }
        }
        public decimal ChargesRate
        {
            get
            {
                return Item.ChargesRate;
            }
            set
            {
                Item.ChargesRate = value;
                OnPropertyChanged(() => ChargesRate);
            }
        }
        public decimal MinCharges
        {
            get
            {
                return Item.MinCharges;
            }
            set
            {
                Item.MinCharges = value;
                OnPropertyChanged(() => MinCharges);
            }
        }
        public bool InterestInFirstDay
        {
            get
            {
                return Item.InterestInFirstDay;
            }
            set
            {
                Item.InterestInFirstDay = value;
                OnPropertyChanged(() => InterestInFirstDay);
            }
        }
        public int? PawnsLatePaymentFeeType
        {
            get
            {
                return Item.PawnsLatePaymentFeeType;
            }
            // Choosing a fee type also replaces the fee with a default for that type: 20 for
            // one-time, 0.666 for by-day, and null otherwise. Any value the user typed is
            // overwritten. The default goes through the PawnsLatePaymentFee property, so it raises
            // its own change notice.
            set
            {
                Item.PawnsLatePaymentFeeType = value;
                
                PawnsLatePaymentFee = value == PawnsLatePaymentFeeCalcType._OneTime ? 20 :
                    value == PawnsLatePaymentFeeCalcType._ByDay ? (decimal?)0.666m : null;

                OnPropertyChanged(() => PawnsLatePaymentFeeType);
            }
        }
        public decimal? PawnsLatePaymentFee
        {
            get
            {
                return Item.PawnsLatePaymentFee;
            }
            set
            {
                Item.PawnsLatePaymentFee = value;
                OnPropertyChanged(() => PawnsLatePaymentFee);
            }
        }
        public decimal? PawnsAfterSaleFee
        {
            get
            {
                return Item.PawnsAfterSaleFee;
            }
            set
            {
                Item.PawnsAfterSaleFee = value;
                OnPropertyChanged(() => PawnsAfterSaleFee);
            }
        }
        public int SetRestrictions
        {
            get
            {
                return _setRestrictions;
            }
            set
            {
                SetProperty(ref _setRestrictions, value, () => SetRestrictions);
            }
        }
        public int SubType
        {
            get
            {
                return Item.SubType;
            }
            // Changing the subtype also raises notices for Regulations and PeriodDesc, so bindings
            // on them refresh.
            set
            {
                Item.SubType = value;
                OnPropertyChanged(() => SubType);
                OnPropertyChanged(() => Regulations);
                OnPropertyChanged(() => PeriodDesc);
            }
        }
        public int Kind
        {
            get
            {
                return Item.Kind;
            }
            // PeriodDesc depends on Kind for instalments, so it is re-notified here.
            set
            {
                Item.Kind = value;
                OnPropertyChanged(() => Kind);
                OnPropertyChanged(() => PeriodDesc);
            }
        }

        public int Regulations
        {
            get
            {
                return _regulations;
            }
            set
            {
                SetProperty(ref _regulations, value, () => Regulations);
            }
        }

        /// <summary>
        /// Unlike most wrappers here, this property and InitialFeeProportional raise no change
        /// notification when set.
        /// </summary>
        public int? DefaultDays
        {
            get
            {
                return Item.DefaultDays;
            }
            set
            {
                Item.DefaultDays = value;
            }
        }


        public bool InitialFeeProportional
        {
            get
            {
                return Item.InitialFeeProportional;
            }
            set
            {
                Item.InitialFeeProportional = value;
            }
        }

        /// <summary>
        /// Only instalments vary the label, choosing between two values by Kind. Every other
        /// subtype gets the day label.
        /// </summary>
        public string PeriodDesc
        {
            get
            {
                if (SubType == LoanScheme.INSTALLMENT)
                {
                    return Item.Kind != CreditKind._46 ? "tyg." : "msc.";
                }
                return "dni.";
            }
        }

        public ICommand CheckNBPRateCommand { get; private set; }

        /// <summary>
        /// Starts a process for a fixed web address and does not wait for it.
        /// </summary>
        void OnCheckNBP()
        {
            Process.Start("http://www.nbp.pl/home.aspx?f=/dzienne/stopy.htm");
        }
    }
}
