/*
 * Edits the details of one precious-metals item through a wrapped ThingViewModel held in Item.
 * Each Show overload fills Item, and the StoreView and Thing overloads also attach sale quantity
 * and amount from the store service. Only Show(ThingViewModel) keeps a deep-copied snapshot, which
 * OnCanceling reads in input mode to undo edits. Before display, a missing net value is derived
 * from the alienation value. Saving copies the edited fields onto the thing and writes it through
 * the store service unless the model is in input mode.
 */
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Gui.View.Store;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using System;
using Ellenia.Core.Services.Model.Extensions;
using System.Linq.Expressions;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	public class PreciousMetalsDetailsViewModel : AbstractThingDetailsModel
	{
		private readonly IStoreService _storeService;
		private Thing _original;

		public string Description
		{
			get { return Item.Description; }
			set
			{
				Item.Description = value;
				OnPropertyChanged(() => Description);
			}
		}

		public ThingViewModel Item { get; set; }

		public bool Readonly
		{
			// An item counts as read-only once its thing has a nonzero Id.
			get { return Item.Thing.Id != 0; }
		}

		public bool InputMode { get; set; }

		public PreciousMetalsDetailsViewModel(bool inputMode = false)
			: base(new PreciousMetalsDetailsView())
		{
			_storeService = ServiceLocator.GetService<IStoreService>();
			InputMode = inputMode;
		}

		public bool IsAutoAlienation
		{
			// Alienation counts as automatic when the item has no alienation value of its own.
			get { return !Item.AlienationValue.HasValue; }
		}

		public bool DisableSetPrice
		{
			// Holders of role "220" can always set the price. Holders of role "231" can set it
			// only while the price is null or zero. Anyone else has the price input disabled.
			get { return !PrincipalHelper.Principal.IsInRole("220") && (!PrincipalHelper.Principal.IsInRole("231") || Item.Price.GetValueOrDefault() != 0); }
		}

		public bool Show(StoreView item)
		{
			// The thing is loaded from the store service, and its sale quantity and amount come
			// from the service's sales view.
			Item = new ThingViewModel(this._storeService.GetThing(item.Id, false), false);
			var view = this._storeService.GetThingSalesView(item.Id);
			Item.SaleQuantity = view.Quantity;
			Item.SaleValue = view.Amount;
			// The property setter is used here so the Description change notification is raised
			// for the view.
			Description = item.Description;

			return Show();
		}

		public bool Show(Thing item)
		{
			Item = new ThingViewModel(item, false);
			var view = this._storeService.GetThingSalesView(item.Id);
			Item.SaleQuantity = view.Quantity;
			Item.SaleValue = view.Amount;
			Description = item.Description;

			return Show();
		}

		public override bool Show(ThingViewModel item)
		{
			Item = item;
			// The deep copy is the snapshot that OnCanceling restores when the model is in input
			// mode.
			_original = item.Thing.DeepCopy();
			Description = item.Description;

			return Show();
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			if (!Item.NetValue.HasValue)
			{
				if (Item.AlienationValue.HasValue)
				{
					// The gross alienation value is converted to net, with a negative VAT rate
					// treated as zero. For example, 123.00 at 23% gives 123 / 1.23 = 100.00.
					Item.NetValue = Math.Round(Item.AlienationValue.Value / (1 + 0.01m * Math.Max(0, Item.VatRate)), 2, MidpointRounding.AwayFromZero);
				}
			}
		}

		protected override bool OnValidate(int page)
		{
			this.Validate(() => this.Description, x => string.IsNullOrWhiteSpace(x), "Opis towaru jest wymagany");

			return base.OnValidate(page);
		}

		protected override bool OnSaving()
		{
			var thing = Item.Thing;

			thing.Description = Item.Description;
			thing.Category = Item.Category;
			thing.Type = Item.Type;
			// A zero price is stored as null.
			thing.Price = Item.Price == 0 ? null : Item.Price;

			if (!InputMode)
			{
				// In input mode nothing is persisted here, and the edited thing stays in Item for
				// the caller.
				_storeService.UpdateThing(thing, PrincipalHelper.Identity.Name);
			}

			return base.OnSaving();
		}

		protected override bool OnCanceling()
		{
			if (InputMode)
			{
				// Edits went straight into the shared Item's thing, so cancelling gives back what
				// it had when the dialog opened.
				Item.Description = _original.Description;
				Item.Category = _original.Category;
				Item.Type = _original.Type;
				Item.Trial = _original.Trial;
				Item.Quantity = _original.Quantity;
				Item.AlienationValue = _original.AlienationValue;
				Item.NetValue = _original.NetValue;
				Item.Price = _original.Price;
			}

			return base.OnCanceling();
		}
	}
}
