using System;
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model.Contracts
{
    /// <summary>
    /// One thing in the lists of the contract, store and invoice dialogs. The data fields write
    /// through to the wrapped Thing; the sale fields (value and quantity of an issue or a sale, the
    /// corrected ones of an invoice correction) and the quantity of a thing in store (its stock)
    /// live only here. Values are per unit.
    /// </summary>
    public class ThingViewModel : ViewModel
    {
        private decimal _saleValue;
        private decimal _saleQuantity;
        private decimal _precent;
        private decimal _correctedQuantity;
        private decimal? _correctedValue;
        private decimal? _stockQuantity;

        public ThingViewModel(Thing thing) : this(thing, false)
        {
        }

        /// <param name="allPieces">The whole quantity goes: the issued quantity stays the thing's
        /// own and cannot be changed (a scheme's AllPieces).</param>
        public ThingViewModel(Thing thing, bool allPieces)
        {
            Thing = thing;
            AllPieces = allPieces;
            _saleQuantity = thing.CurrentQuantity ?? thing.Quantity;
            _stockQuantity = thing.CurrentQuantity;
        }

        public Thing Thing { get; private set; }

        public bool AllPieces { get; private set; }

        /// <summary>Raised after AlienationValue changed.</summary>
        public event EventHandler AlienationValueChanged;

        /// <summary>Raised after SaleValue changed.</summary>
        public event EventHandler SaleValueChanged;

        #region Thing data

        public int Id => Thing.Id;

        public Number ContractNo => Thing.Contract?.ContractNo;

        public string Description
        {
            get { return Thing.Description; }
            set { Thing.Description = value; OnPropertyChanged(() => Description); }
        }

        public string MoreDescription
        {
            get { return Thing.MoreDescription; }
            set { Thing.MoreDescription = value; OnPropertyChanged(() => MoreDescription); }
        }

        public string Identifier
        {
            get { return Thing.Identifier; }
            set { Thing.Identifier = value; OnPropertyChanged(() => Identifier); }
        }

        public string Parameters
        {
            get { return Thing.Parameters; }
            set { Thing.Parameters = value; OnPropertyChanged(() => Parameters); }
        }

        public string Barcode
        {
            get { return Thing.Barcode; }
            set { Thing.Barcode = value; OnPropertyChanged(() => Barcode); }
        }

        public int Category
        {
            get { return Thing.Category; }
            set
            {
                Thing.Category = value;
                OnPropertyChanged(() => Category);
                OnPropertyChanged(() => CategoryItem);
            }
        }

        /// <summary>The category of the thing in its store's category tree; null when none.</summary>
        public ThingCategoryViewModel CategoryItem
        {
            get
            {
                IList<ThingCategoryViewModel> tree;
                if (!Global.ThingCategoriesTree.TryGetValue(Thing.IdStore, out tree))
                    tree = Global.ThingCategoriesTree.Values.SelectMany(x => x).ToList();
                return Flatten(tree).FirstOrDefault(x => x.Id == Category);
            }
            set
            {
                if (value != null)
                    Category = value.Id;
            }
        }

        public int Unit
        {
            get { return Thing.Unit; }
            set
            {
                Thing.Unit = value;
                OnPropertyChanged(() => Unit);
                OnPropertyChanged(() => QuantityDescription);
            }
        }

        public IDictionary<int, string> Units => Thing.Units;

        /// <summary>The quantity of a new thing, written to the thing; of a thing in store, the
        /// quantity in stock, held here (the thing keeps the quantity it was taken in with).</summary>
        public decimal Quantity
        {
            get { return _stockQuantity ?? Thing.Quantity; }
            set
            {
                if (_stockQuantity.HasValue)
                    _stockQuantity = value;
                else
                    Thing.Quantity = value;
                OnPropertyChanged(() => Quantity);
                OnPropertyChanged(() => QuantityDescription);
                OnPropertyChanged(() => EstimatedTotalValue);
                OnPropertyChanged(() => AlienationTotalValue);
                // A new thing issues what it holds.
                if (Thing.CurrentQuantity == null)
                    SaleQuantity = value;
                AlienationValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public decimal? CurrentQuantity
        {
            get { return Thing.CurrentQuantity; }
            set { Thing.CurrentQuantity = value; OnPropertyChanged(() => CurrentQuantity); }
        }

        public string QuantityDescription => Thing.GetQuantityDesc(Unit, Quantity);

        public int Type
        {
            get { return Thing.Type; }
            set { Thing.Type = value; OnPropertyChanged(() => Type); }
        }

        public int Status
        {
            get { return Thing.Status; }
            set { Thing.Status = value; OnPropertyChanged(() => Status); }
        }

        public decimal VatRate
        {
            get { return Thing.VatRate; }
            set { Thing.VatRate = value; OnPropertyChanged(() => VatRate); }
        }

        public int IdStore
        {
            get { return Thing.IdStore; }
            set { Thing.IdStore = value; OnPropertyChanged(() => IdStore); }
        }

        public int? IdMark
        {
            get { return Thing.IdMark; }
            set { Thing.IdMark = value; OnPropertyChanged(() => IdMark); }
        }

        public int? Trial
        {
            get { return Thing.Trial; }
            set { Thing.Trial = value; OnPropertyChanged(() => Trial); }
        }

        public int AlienationType
        {
            get { return Thing.AlienationType; }
            set { Thing.AlienationType = value; OnPropertyChanged(() => AlienationType); }
        }

        public decimal? EstimatedValue
        {
            get { return Thing.EstimatedValue; }
            set
            {
                Thing.EstimatedValue = value;
                OnPropertyChanged(() => EstimatedValue);
                OnPropertyChanged(() => EstimatedTotalValue);
            }
        }

        public decimal? EstimatedTotalValue => Thing.EstimatedTotalValue;

        /// <summary>The value the thing is taken over (bought, pledged, received) at.</summary>
        public decimal? AlienationValue
        {
            get { return Thing.AlienationValue; }
            set
            {
                Thing.AlienationValue = value;
                OnPropertyChanged(() => AlienationValue);
                OnPropertyChanged(() => AlienationTotalValue);
                OnPropertyChanged(() => Profit);
                OnPropertyChanged(() => CorrectedProfit);
                // With a profit rate the sale price follows the takeover value.
                if (Precent != 0)
                    SetPriceFromPrecent();
                AlienationValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public decimal? AlienationTotalValue => Thing.AlienationTotalValue;

        /// <summary>The highest takeover value left for the thing's contract; null for no limit.</summary>
        public decimal? MaxAlienationValue { get; set; }

        /// <summary>What the loan's automatic takeover spreads over its things; null when the
        /// value is the thing's own.</summary>
        public AutoAlienation AutoAlienation { get; set; }

        public decimal? NetValue
        {
            get { return Thing.NetValue; }
            set { Thing.NetValue = value; OnPropertyChanged(() => NetValue); }
        }

        public decimal? Price
        {
            get { return Thing.Price; }
            set { Thing.Price = value; OnPropertyChanged(() => Price); }
        }

        /// <summary>Profit rate in per cent: the price is the takeover value raised by it (value
        /// 200 at 25 gives price 250).</summary>
        public decimal Precent
        {
            get { return _precent; }
            set
            {
                SetProperty(ref _precent, value, () => Precent);
                SetPriceFromPrecent();
            }
        }

        private void SetPriceFromPrecent()
        {
            if (AlienationValue.HasValue)
                Price = Math.Round(AlienationValue.Value * (1 + 0.01M * Precent), 2, MidpointRounding.AwayFromZero);
        }

        #endregion

        #region Sale

        /// <summary>Value per unit of the issue or sale.</summary>
        public decimal SaleValue
        {
            get { return _saleValue; }
            set
            {
                SetProperty(ref _saleValue, value, () => SaleValue);
                OnPropertyChanged(() => SaleTotalValue);
                OnPropertyChanged(() => Profit);
                SaleValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Quantity of the issue or sale; the whole quantity left by default.</summary>
        public decimal SaleQuantity
        {
            get { return _saleQuantity; }
            set
            {
                if (AllPieces)
                    value = CurrentQuantity ?? Quantity;
                SetProperty(ref _saleQuantity, value, () => SaleQuantity);
                OnPropertyChanged(() => SaleTotalValue);
                OnPropertyChanged(() => Profit);
                OnPropertyChanged(() => Sold);
                SaleValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsSaleQuantityReadOnly => AllPieces;

        public decimal SaleTotalValue => Math.Round(SaleQuantity * SaleValue, 2, MidpointRounding.AwayFromZero);

        /// <summary>The issue or sale takes all that is left of the thing.</summary>
        public bool Sold => SaleQuantity >= (CurrentQuantity ?? Quantity);

        /// <summary>Margin of the sale: sale total less the takeover value of what is sold.</summary>
        public decimal Profit => SaleTotalValue - SaleQuantity * AlienationValue.GetValueOrDefault();

        #endregion

        #region Invoice correction

        /// <summary>Quantity the correction gives (negative for a return).</summary>
        public decimal CorrectedQuantity
        {
            get { return _correctedQuantity; }
            set
            {
                SetProperty(ref _correctedQuantity, value, () => CorrectedQuantity);
                OnPropertyChanged(() => CorrectedProfit);
                SaleValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Value per unit after the correction.</summary>
        public decimal? CorrectedValue
        {
            get { return _correctedValue; }
            set
            {
                SetProperty(ref _correctedValue, value, () => CorrectedValue);
                OnPropertyChanged(() => CorrectedProfit);
                SaleValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Margin of the corrected quantity at the corrected value; null without a
        /// corrected value.</summary>
        public decimal? CorrectedProfit => CorrectedQuantity * CorrectedValue - CorrectedQuantity * AlienationValue.GetValueOrDefault();

        /// <summary>VAT, margin and VAT rate of the invoice line being corrected.</summary>
        public decimal InvoiceVat { get; set; }

        public decimal InvoiceProfit { get; set; }

        public decimal InvoiceVatRate { get; set; }

        #endregion

        private static IEnumerable<ThingCategoryViewModel> Flatten(IEnumerable<ThingCategoryViewModel> items)
        {
            foreach (var item in items)
            {
                yield return item;
                if (item.Children != null)
                    foreach (var child in Flatten(item.Children))
                        yield return child;
            }
        }
    }

    /// <summary>
    /// A loan's takeover spread over its things when they are issued: the value still to cover,
    /// the surplus of the sale over what the customer owes and the fee rate (per cent of the
    /// surplus) kept for the sale.
    /// </summary>
    public class AutoAlienation
    {
        public decimal AlienationValue { get; set; }

        public decimal SurplusAmount { get; set; }

        public decimal PawnsAfterSaleFee { get; set; }

        public AutoAlienation Copy()
        {
            return new AutoAlienation
            {
                AlienationValue = AlienationValue,
                SurplusAmount = SurplusAmount,
                PawnsAfterSaleFee = PawnsAfterSaleFee
            };
        }
    }
}
