/*
 * A selection dialog with two pages: one lists store goods and the other lists precious-metal
 * scrap. Show applies the caller's filters to both list models, initializes them, and then opens
 * the dialog. OnValidate checks that the active page has a selection. When the
 * SalesBlockWithoutPrice setting is on, it also rejects a sale item that has no price or, on the
 * goods page, one that is blocked. On save, the chosen ids are read from the view into ThingIds.
 * The default action in either list runs the dialog's save command.
 */
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Store;
using Ellenia.Pawnshop.Services.Model;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	public class StoreListViewModel : DialogModel
	{
		public StoreListViewModel()
			: base(new StoreListView())
		{
			StoreViewModel = new StoreListCtrlModel(this);
			PreciousMetalsViewModel = new PreciousMetalsListCtrlModel(this);

			SaveText = "Wybierz";
		}

		private bool _sale;
		/// <summary>
		/// If idStore is 2, the dialog opens on the precious-metals page (1); any other value opens
		/// the goods page (0). The filters are set before each Initialize call.
		/// </summary>
		public bool Show(int[] excludes, bool sale, int idStore, Number number = null)
		{
			SelectedPage = idStore == 2 ? 1 : 0;
			// This value is kept for OnValidate, which applies its price and block checks only
			// when it is true.
			_sale = sale;
			StoreViewModel.Filter.Excludes = excludes;
			if (number != null)
			{
				// When a number is given, the goods list is pinned to that contract number and the
				// field is locked. The precious-metals filter gets only the excludes.
				StoreViewModel.Filter.ContractNo = number.ToString();
				StoreViewModel.Filter.DisableContractNo = true;
			}
			StoreViewModel.Initialize();
			PreciousMetalsViewModel.Filter.Excludes = excludes;
			PreciousMetalsViewModel.Initialize();
			return base.Show();
		}

		public IList<int> ThingIds { get; set; }

		#region SelectedPage

		private int _selectedPage;
		public int SelectedPage
		{
			get { return _selectedPage; }
			set { SetProperty(ref _selectedPage, value, () => SelectedPage); }
		}
		#endregion SelectedPage

		#region StoreViewModel

		private StoreListCtrlModel _storeViewModel;
		public StoreListCtrlModel StoreViewModel
		{
			get { return _storeViewModel; }
			set { SetProperty(ref _storeViewModel, value, () => StoreViewModel); }
		}
		#endregion StoreViewModel

		#region PreciousMetalsViewModel

		private PreciousMetalsListCtrlModel _preciousMetalsViewModel;
		public PreciousMetalsListCtrlModel PreciousMetalsViewModel
		{
			get { return _preciousMetalsViewModel; }
			set { SetProperty(ref _preciousMetalsViewModel, value, () => PreciousMetalsViewModel); }
		}
		#endregion PreciousMetalsViewModel

		protected override bool OnValidate(int page)
		{
			// Each predicate tests SelectedPage, so a missing selection is reported only for the
			// page being shown.
			Validate(() => StoreViewModel, x => SelectedPage == 0 && x.SelectedItem == null, "Nie wybrano pozycji na liście towarów.");
			Validate(() => PreciousMetalsViewModel, x => SelectedPage == 1 && x.SelectedItem == null, "Nie wybrano pozycji na liście złomu metali szlachetnych.");

			if (Global.Settings.SalesBlockWithoutPrice)
			{
				if ((SelectedPage == 0 && StoreViewModel.SelectedItem != null) || (SelectedPage == 1 && PreciousMetalsViewModel.SelectedItem != null))
				{
					// The outer condition ensures that the SelectedItem read here is not null.
					decimal? price = (SelectedPage == 0) ? StoreViewModel.SelectedItem.Price : PreciousMetalsViewModel.SelectedItem.Price;
					if (_sale && !price.HasValue)
					{
						MessageBox.ShowError("Nie można wykonać operacji! Wybrana rzecz nie ma ustalonej ceny.");
						return false;
					}

					// The blocked check applies only to goods (page 0).
					if (_sale && SelectedPage == 0 && StoreViewModel.SelectedItem.Block)
					{
						MessageBox.ShowError("Nie można wykonać operacji! Wybrana rzecz została zablokowana do sprzedaży.");
						return false;
					}
				}
			}

			return base.OnValidate(page);
		}
		
		protected override bool OnSaving()
		{
			// The ids come from the view's selection for the active page, not from SelectedItem.
			ThingIds = (View as StoreListView).GetSelectedItems(SelectedPage);
			return base.OnSaving();
		}
	}

	public class StoreListCtrlModel : FilteredListViewModel<StoreForSaleFilterModel, StoreView>
	{
		private IStoreService _storeService;
		private readonly DialogModel _dialogModel;

		public StoreListCtrlModel(DialogModel dialogModel)
		{
			_dialogModel = dialogModel;
		}

		protected override void OnInitialize()
		{
			// BuildItems dereferences this service, so it is resolved here before
			// base.OnInitialize.
			_storeService = ServiceLocator.GetService<IStoreService>();
			
			base.OnInitialize();
		}

		protected override IList<StoreView> BuildItems()
		{
			return new VirtualizingCollection<StoreView>(_storeService.GetDataLoader(typeof(StoreView)), 100); 
		}

		protected override void OnDefault()
		{
			base.OnDefault();

			// The default action is treated like pressing the save button, but only when the
			// command can currently run.
			if (_dialogModel.SaveCommand.CanExecute(null))
				_dialogModel.SaveCommand.Execute(null);
		}
	}

	public class PreciousMetalsListCtrlModel : FilteredListViewModel<PreciousMetalsFilterModel, PreciousMetalsView>
	{
		private readonly IStoreService _storeService;
		private readonly DialogModel _dialogModel;

		public PreciousMetalsListCtrlModel(DialogModel dialogModel)
		{
			// Unlike the goods list, this model resolves its service in the constructor.
			_storeService = ServiceLocator.GetService<IStoreService>();
			_dialogModel = dialogModel;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
		}

		protected override IList<PreciousMetalsView> BuildItems()
		{
			return new VirtualizingCollection<PreciousMetalsView>(_storeService.GetDataLoader(typeof(PreciousMetalsView)), 100); 
		}

		protected override void OnDefault()
		{
			base.OnDefault();

			if (_dialogModel.SaveCommand.CanExecute(null))
				_dialogModel.SaveCommand.Execute(null);
		}
	}
}
