/*
 * Sets the sale price of one stored item. Price, Profit and Precent are kept linked to the item's
 * base Value. Changing one of them recomputes the other two, writing their backing fields directly
 * so the setters do not call each other. The Show overloads fill the identity fields, read
 * ExcludeFromDiscount from the stored thing, and then assign an initial price. Saving sends the
 * price and discount flag to the store service.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Store;
using Ellenia.Pawnshop.Services.Model;
using System.Linq.Expressions;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	public class SetPriceViewModel : DialogModel
	{
		private readonly IStoreService _storeService;

		private decimal _precent;
		private decimal _price;
		private decimal _profit;

		private bool _excludeFromDiscount;

		public SetPriceViewModel()
			: base(new SetPriceView())
		{
			_storeService = ServiceLocator.GetService<IStoreService>();
		}

		public int Id { get; set; }

		public string Description { get; set; }

		public string Category { get; set; }

		public decimal? Value { get; set; }

		public bool IsAutoAlienation
		{
			get { return !Value.HasValue; }
		}

		public decimal Precent 
		{
			get { return _precent; }
			set
			{
				this.SetProperty(ref _precent, value, () => this.Precent);

				// This requires Value to be set, because Value.Value throws when it is null. For
				// example, a Value of 200 at 15% gives a profit of 30 and a price of 230.
				this._profit = 0.01M * this.Precent * Value.Value;
				this.OnPropertyChanged(() => this.Profit);
				this._price = Value.Value + this.Profit;
				this.OnPropertyChanged(() => this.Price);
			}
		}

		public decimal Price
		{
			get { return _price; }
			set
			{

				this.SetProperty(ref _price, value, () => this.Price);

				if (Value.HasValue)
				{
					this._profit = this.Price - Value.Value;
					this.OnPropertyChanged(() => this.Profit);
					// With a Value of 200, a price of 230 gives 100 × (1.15 − 1) = 15%. A Value of
					// 0 gives 0% rather than dividing by zero.
					this._precent = Value.Value != 0 ? (100 * ((this.Price / Value.Value) - 1)) : 0;
					this.OnPropertyChanged(() => this.Precent);
				}
			}
		}

		public decimal Profit
		{
			get { return _profit; }
			set
			{
				this.SetProperty(ref _profit, value, () => this.Profit);

				// Unlike the Price setter, this one does not check that Value has a value.
				this._price = Value.Value + this.Profit;
				this.OnPropertyChanged(() => this.Price);
				this._precent = Value.Value != 0 ? (100 * ((this.Price / Value.Value) - 1)) : 0;
				this.OnPropertyChanged(() => this.Precent);
			}
		}

		public bool ExcludeFromDiscount
		{
			get { return _excludeFromDiscount; }
			set { SetProperty(ref _excludeFromDiscount, value, () => this.ExcludeFromDiscount); }
		}

		public bool Show(PreciousMetalsView item)
		{
			this.Id = item.Id;
			this.Description = item.Description;
			this.Category = item.CategoryDescription;
			// Value must be assigned before Price below, because the Price setter reads it to
			// recompute Profit and Precent.
			this.Value = item.Value;

			var view = this._storeService.GetThing(Id, false);
			this.ExcludeFromDiscount = view.ExcludeFromDiscount;

			// The existing price is used first, then the base value. If both are null, Price stays
			// at 0.
			if (item.Price.HasValue)
			{
				this.Price = item.Price.Value;
			}
			else if (item.Value.HasValue)
			{
				this.Price = item.Value.Value;
			}

			return this.Show();
		}

		public bool Show(StoreView item)
		{
			this.Id = item.Id;
			this.Description = item.Description;
			this.Category = item.CategoryDescription;
			this.Value = item.Value;

			var view = this._storeService.GetThing(Id, false);
			this.ExcludeFromDiscount = view.ExcludeFromDiscount;

			if (item.Price.HasValue)
			{
				this.Price = item.Price.Value;
			}
			else if (item.Value.HasValue)
			{
				this.Price = item.Value.Value;
			}

			return this.Show();
		}

		protected override bool OnValidate(int page)
		{
			return base.OnValidate(page);
		}

		protected override bool OnSaving()
		{
			// Price is always sent as a decimal here, including zero.
			_storeService.SetThingPrice(Id, Price, ExcludeFromDiscount);

			return base.OnSaving();
		}
	}
}
