using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Model.Store;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Reports;
using Expression = Ellenia.Core.Services.Model.Criteria.Expression;

namespace Ellenia.Pawnshop.Gui.Model
{
	/// <summary>
	/// The stock-take: the things of the goods store in stock on a day, each marked as it is found
	/// (by its contract number, or by its barcode from the reader), with a printout of the list.
	/// </summary>
	public class StoreInventoryViewModel : ListViewModel<InventoryView>
	{
		private IStoreService _storeService;
		private IBarcodeReader _barcodeReader;
		private DateTime _date = DateTime.Today;
		private string _contractNo;

		protected override void OnInitialize()
		{
			_storeService = ServiceLocator.GetService<IStoreService>();
			FindCommand = new DelegateCommand(OnFind, () => !string.IsNullOrWhiteSpace(ContractNo));
			AttachBarcodeReader();
			base.OnInitialize();
		}

		/// <summary>
		/// Listens to the reader of the settings' port; called again with the new reader after the
		/// old one was released (SettingsViewModel.ReconnectBarcodeReader).
		/// </summary>
		public void AttachBarcodeReader()
		{
			if (Global.Settings.BarCodeForThings)
			{
				_barcodeReader = BarcodeReader.Get(Global.Settings.BarCodeCOMName);
				if (_barcodeReader != null)
					_barcodeReader.DataReceived += BarcodeReader_DataReceived;
			}
		}

		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
			=> mcBuilder
				.AddNewCommand(new DelegateCommand(OnMarkItem, IsThingRow), Resources.CMD_THINGS_MARK, Resources.CMD_THINGS_MARK_TOOLTIP, "270", "mark.png", Key.Space)
				.AddNewCommand(new DelegateCommand(RefreshItems), Resources.STORE_INVENTORY_DISPLAY, Resources.STORE_INVENTORY_DISPLAY, "270", "show.png", Key.F9)
				.AddNewCommand(new DelegateCommand(OnPrint, ContainsItems), Resources.CMD_STORE_PRINT_LIST, Resources.CMD_STORE_PRINT_LIST_TOOLTIP, "270", "print.png", Key.F5)
				.ToList();

		/// <summary>The printout's name, which is also its template's.</summary>
		public const string PrintoutName = "Magazyn - inwentaryzacja";

		/// <summary>The day whose stock is taken.</summary>
		public DateTime Date
		{
			get { return _date; }
			set { SetProperty(ref _date, value, () => Date); }
		}

		/// <summary>The number of the contract whose thing is looked for.</summary>
		public string ContractNo
		{
			get { return _contractNo; }
			set
			{
				SetProperty(ref _contractNo, value, () => ContractNo);
				FindCommand.RaiseCanExecuteCommand();
			}
		}

		public DelegateCommand FindCommand { get; private set; }

		protected override void RefreshItems()
		{
			// In stock on the day: taken in by its end, not yet out, not pledged, returned or
			// reserved, and taken over by then (the last line of the list sums it).
			var filter = new List<ICriterion>
			{
				Expression.Eq("IdCompany", Global.IdCompany),
				Expression.Lt("InDate", Date.Date.AddDays(1)),
				Expression.Or(Expression.IsNull("OutDate"), Expression.Lt("OutDate", Date.Date.AddDays(1))),
				Expression.Not(Expression.In("Status", new[] { 2, 4, 6, 8, 9 })),
				Expression.Or(Expression.IsNull("AlienationDate"), Expression.Le("AlienationDate", Date.Date))
			};
			Items = _storeService.GetInventoryView(Date.Date, filter, new List<Order> { Order.Asc("ContractNo") }, true);
			SelectedItem = null;
			RefreshCommandsState();
			OnPropertyChanged(() => CountDesc);
		}

		private bool IsThingRow()
		{
			return SelectedItem != null && SelectedItem.IdThing != 0;
		}

		private void OnMarkItem()
		{
			Mark(SelectedItem, SelectedItem.Mark == 0 ? 1 : 0);
		}

		private void Mark(InventoryView item, int mark)
		{
			_storeService.MarkThing(item.IdThing, mark);
			item.Mark = mark;
			// The row is shown again with its new mark.
			var items = Items;
			Items = null;
			Items = items;
			SelectedItem = item;
		}

		private void OnFind()
		{
			var number = Number.ParseExact(ContractNo);
			if (number == null)
			{
				MessageBox.ShowMessage(Resources.STORE_INVENTORY_CANNOT_FIND_THING, true);
				return;
			}
			// One thing of the contract is marked at once; of several, the one picked.
			var picker = new InventoryListViewModel();
			var found = picker.Show(Date.Date, number);
			if (found != true)
			{
				MessageBox.ShowMessage(Resources.STORE_INVENTORY_CANNOT_FIND_THING, true);
				return;
			}
			MarkFound(picker.SelectedItem.IdThing);
			ContractNo = null;
		}

		private void BarcodeReader_DataReceived(object sender, DataReceivedArgs e)
		{
			// Only while this screen is the one shown and no dialog is open.
			if (MainWindowModel.Current.Modules.CurrentModule?.CurrentOption?.Model != this
				|| System.Windows.Application.Current.Windows.Count != 1
				|| string.IsNullOrWhiteSpace(e.Data))
				return;

			var item = _storeService.GetStoreItemByBarcode(e.Data);
			if (item == null)
			{
				MessageBox.ShowMessage(Resources.STORE_INVENTORY_CANNOT_FIND_THING, true);
				return;
			}
			MarkFound(item.Id);
		}

		private void MarkFound(int idThing)
		{
			var item = Items?.FirstOrDefault(x => x.IdThing == idThing);
			if (item == null)
			{
				// Not in stock on the day: say why when the thing's state tells.
				var status = _storeService.GetCurrentThingStatus(idThing);
				MessageBox.ShowMessage(status == ThingStatus.Sold ? Resources.STORE_INVENTORY_THING_SOLD
					: status == ThingStatus.Returned ? Resources.STORE_INVENTORY_THING_RETURNED
					: Resources.STORE_INVENTORY_CANNOT_FIND_THING, true);
				return;
			}
			if (item.Mark != 0)
			{
				MessageBox.ShowMessage(Resources.STORE_INVENTORY_THING_MARKED, false);
				SelectedItem = item;
				return;
			}
			Mark(item, 1);
		}

		private void OnPrint()
		{
			ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę inwentaryzacyjną?", viewer =>
				viewer.AddTableCodes(new InventoryCodes().GetTableCodes(Items, true), string.Format("Stan na dzień: {0:d}", Date))
					.Generate(PrintoutName));
		}
	}
}
