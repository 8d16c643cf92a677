using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Ellenia.Core.Gui.Extensions;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Extensions;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Gui.Model.Contracts;
using Ellenia.Pawnshop.Gui.View.Store;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	/// <summary>
	/// Details of a goods thing: description, category, type, mark, parameters, price, its picture
	/// (from a file or the camera) and its three auctions. Opened on a stored thing it saves through
	/// IStoreService.UpdateThing; in input mode (a thing of a receipt or an issue being made) it only
	/// edits the thing, which its caller saves.
	/// </summary>
	public class ThingDetailsModel : AbstractThingDetailsModel
	{
		private readonly IStoreService _storeService;
		private Thing _original;
		private ThingPicture _picture;
		private BitmapSource _image;
		private int _page;

		public ThingDetailsModel(bool inputMode)
			: base(new ThingDetailsView())
		{
			_storeService = ServiceLocator.GetService<IStoreService>();
			InputMode = inputMode;

			AddPictureCommand = new DelegateCommand(OnAddPicture, () => !Readonly);
			DeletePictureCommand = new DelegateCommand(OnDeletePicture, () => !Readonly && Image != null);
		}

		/// <summary>The thing is edited for a list its caller saves.</summary>
		public bool InputMode { get; private set; }

		public ThingViewModel Item { get; private set; }

		public ThingAuctionViewModel Auction1 { get; private set; }
		public ThingAuctionViewModel Auction2 { get; private set; }
		public ThingAuctionViewModel Auction3 { get; private set; }

		public MultiCheckViewModel Parameters { get; private set; }

		/// <summary>The tab shown: 0 the thing's data, 1 its auctions.</summary>
		public int Page
		{
			get { return _page; }
			set { SetProperty(ref _page, value, () => Page); }
		}

		public bool Show(StoreView item)
		{
			return Show(_storeService.GetThing(item.Id, false));
		}

		public bool Show(StoreHistoryView item)
		{
			return Show(_storeService.GetThing(item.IdThing, false));
		}

		public bool Show(Thing item)
		{
			return Show(new ThingViewModel(item));
		}

		public override bool Show(ThingViewModel item)
		{
			Item = item;
			var thing = item.Thing;
			_original = thing.DeepCopy();

			// The picture is not part of a loaded thing: it comes on its own, and the thing carries
			// it back on saving (a thing saved without one loses its picture).
			if (thing.Picture == null && thing.IdPicture.HasValue)
				thing.Picture = _storeService.LoadThingPicture(thing.IdPicture.Value);
			_picture = thing.Picture;
			Image = ToImage(_picture?.Body);

			Parameters = new MultiCheckViewModel(Global.ThingParameters.Where(x => x.IdStore == thing.IdStore)
				.OrderBy(x => x.Sequence).Select(x => Tuple.Create(x.Id, x.Description, (string)null)).ToList(), thing.Parameters);

			Auction1 = new ThingAuctionViewModel(this, 1);
			Auction2 = new ThingAuctionViewModel(this, 2);
			Auction3 = new ThingAuctionViewModel(this, 3);

			return Show();
		}

		#region Lists

		public IList<ThingCategoryViewModel> Categories
		{
			get
			{
				IList<ThingCategoryViewModel> tree;
				return Global.ThingCategoriesTree.TryGetValue(Item.IdStore, out tree) ? tree : new List<ThingCategoryViewModel>();
			}
		}

		public IList<ThingMark> Marks => Global.ThingMarks.Where(x => x.IdStore == Item.IdStore).OrderBy(x => x.Sequence).ToList();

		public IDictionary<int, string> Types => new Dictionary<int, string>
		{
			{ ThingType.New, Thing.GetTypeDesc(ThingType.New) },
			{ ThingType.Used, Thing.GetTypeDesc(ThingType.Used) }
		};

		#endregion

		/// <summary>
		/// By law a pledge taken over from a loan is sold by auction (the store's AuctionRequired):
		/// the thing comes from a loan and has been taken over.
		/// </summary>
		public static bool IsAuctionObligatory(Thing thing)
		{
			return thing.Contract is Loan && thing.Status == ThingStatus.Alienated;
		}

		public bool AuctionObligatory => IsAuctionObligatory(Item.Thing);

		/// <summary>The obligation is read again (an auction's end date changed).</summary>
		public void RefreshAuctionObligatory()
		{
			OnPropertyChanged(() => AuctionObligatory);
		}

		/// <summary>Things of a stored sale or of a loan not yet taken over are only shown.</summary>
		public bool Readonly => !InputMode && (Item.Status == ThingStatus.Sold || Item.Status == ThingStatus.Returned);

		/// <summary>
		/// The price is set with role 220, or with role 231 while the thing has none.
		/// </summary>
		public bool DisableSetPrice => !PrincipalHelper.Principal.IsInRole("220") && (!PrincipalHelper.Principal.IsInRole("231") || _original.Price.GetValueOrDefault() != 0);

		public bool AuctionsVisible => !InputMode && PrincipalHelper.Principal.IsInRole("228");

		/// <summary>
		/// Quantity and takeover value are typed in only where the caller lets them be (the goods
		/// receipt's AddThingViewModel); everywhere else they are shown.
		/// </summary>
		public bool IsQuantityReadOnly { get; set; } = true;
		public bool IsValueReadOnly { get; set; } = true;

		#region Picture

		public BitmapSource Image
		{
			get { return _image; }
			set
			{
				SetProperty(ref _image, value, () => Image);
				DeletePictureCommand.RaiseCanExecuteCommand();
			}
		}

		public DelegateCommand AddPictureCommand { get; private set; }

		private void OnAddPicture()
		{
			// The camera when the point has one (settings), else a picture file.
			var data = PictureHelper.GetPicture(View);
			if (data == null)
				return;

			_picture = _picture ?? new ThingPicture();
			_picture.Body = data;
			Image = ToImage(data);
		}

		public DelegateCommand DeletePictureCommand { get; private set; }

		private void OnDeletePicture()
		{
			// A picture without a body deletes the stored one on saving.
			if (_picture != null)
				_picture.Body = null;
			Image = null;
		}

		private static BitmapSource ToImage(byte[] data)
		{
			if (data == null || data.Length == 0)
				return null;
			var image = new BitmapImage();
			image.LoadFrom(data);
			image.Freeze();
			return image;
		}

		#endregion

		/// <summary>
		/// Writes what the dialog holds apart from the thing (parameters, picture, auctions) onto
		/// a thing: the edited one on saving, a copy for a printout.
		/// </summary>
		public void CopyToThing(Thing thing)
		{
			thing.Parameters = Parameters.SelectedItems.Any()
				? string.Join(";", Parameters.SelectedItems.Select(x => x.Id))
				: null;
			thing.Picture = _picture;
			thing.Auction1 = Auction1.GetItem();
			thing.Auction2 = Auction2.GetItem();
			thing.Auction3 = Auction3.GetItem();
		}

		protected override bool OnValidate(int page)
		{
			this.Validate(() => Item, x => string.IsNullOrWhiteSpace(x.Description), "Opis towaru jest wymagany");

			return base.OnValidate(page);
		}

		protected override bool OnSaving()
		{
			if (!Auction1.OnValidate() || !Auction2.OnValidate())
				return false;

			var thing = Item.Thing;
			CopyToThing(thing);
			// A zero price is no price.
			if (thing.Price == 0)
				thing.Price = null;

			if (!InputMode)
				_storeService.UpdateThing(thing, PrincipalHelper.Identity.Name);

			return base.OnSaving();
		}

		protected override bool OnCanceling()
		{
			// The fields wrote straight through to the thing: a cancelled dialog gives back what it had.
			var thing = Item.Thing;
			Item.Description = _original.Description;
			Item.MoreDescription = _original.MoreDescription;
			Item.Identifier = _original.Identifier;
			Item.Category = _original.Category;
			Item.Type = _original.Type;
			Item.IdMark = _original.IdMark;
			if (!IsQuantityReadOnly)
				Item.Quantity = _original.Quantity;
			if (!IsValueReadOnly)
				Item.AlienationValue = _original.AlienationValue;
			Item.Price = _original.Price;
			Item.VatRate = _original.VatRate;
			Item.NetValue = _original.NetValue;
			Item.Barcode = _original.Barcode;
			thing.ExcludeFromDiscount = _original.ExcludeFromDiscount;
			thing.Parameters = _original.Parameters;
			thing.Auction1 = _original.Auction1;
			thing.Auction2 = _original.Auction2;
			thing.Auction3 = _original.Auction3;

			return base.OnCanceling();
		}
	}
}
