/*
 * Drives the store list screen: a filtered, virtualizing list of store rows, plus commands to
 * sell, receive, release, delete, price, mark, block, print, export and tag things for auctions.
 * BuildItems creates the list loader, and GetExportViewData later copies that loader's filter and
 * sort so exports match the visible rows. RefreshItems snapshots the filter into _filter before
 * reloading, and the XML export writes that snapshot. Most commands first check role codes or the
 * thing's current status through Verify, then open a modal model and reload the list only when the
 * dialog reports success. When enabled in settings, a barcode reader opens the details dialog for
 * a scanned thing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Input;
using Ellenia.Core.Gui.Barcode;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.Reports;
using Ellenia.Core.Service.Model.Reports;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Gui.Helpers;
using Ellenia.Pawnshop.Gui.Model;
using Ellenia.Pawnshop.Gui.Model.Store;
using Ellenia.Pawnshop.Gui.Properties;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Reports;
using Ellenia.Pawnshop.Services.Model.Store;
using Expression = Ellenia.Core.Services.Model.Criteria.Expression;
using MessageBox = Ellenia.Core.Gui.Model.Base.MessageBox;

namespace Ellenia.Pawnshop.Gui.Model
{
	public class StoreViewModel : FilteredListViewModel<StoreFilterModel, StoreView>
	{
		private IStoreService _storeService;
		private IEventsService _eventsService;
		/// <summary>
		/// Replaced on every BuildItems call and null before the first one; the summary callback
		/// and GetExportViewData read its current filter and sort.
		/// </summary>
		private IDataViewLoader _storeLoader;
		private IBarcodeReader _barcodeReader;
		/// <summary>
		/// Copy of Filter taken in RefreshItems, so later edits to Filter that have not been
		/// applied do not change what the XML export writes.
		/// </summary>
		private StoreFilterModel _filter;
		private ThingMark _thingMark;
		/// <summary>
		/// Holds 1 or 0, taken from the StoreShowDetails setting on each activation.
		/// </summary>
		private int _showDetails;
		/// <summary>
		/// Null while barcodes for things are off, false when no reader could be obtained for the
		/// configured port, and true once the handler is subscribed.
		/// </summary>
		public bool? BarcodeReaderStatus { get; private set; }
		protected override void OnActivate()
		{
			// Re-read on every activation, so a change to the setting shows up the next time the
			// screen is opened.
			ShowDetails = Global.Settings.StoreShowDetails ? 1 : 0;
			base.OnActivate();
		}

		protected override void OnInitialize()
		{
			// The services are resolved before AttachBarcodeReader and before any list building,
			// since BuildItems and the barcode handler both call _storeService.
			_storeService = ServiceLocator.GetService<IStoreService>();
			_eventsService = ServiceLocator.GetService<IEventsService>();
			AttachBarcodeReader();
			base.OnInitialize();
		}

		/// <summary>
		/// Listens to the reader of the settings' port; called again with the new reader after the
		/// old one was released (SettingsViewModel.ReconnectBarcodeReader).
		/// </summary>
		public void AttachBarcodeReader()
		{
			// With the setting off, nothing is subscribed and BarcodeReaderStatus keeps its
			// previous value.
			if (Global.Settings.BarCodeForThings)
			{
				_barcodeReader = BarcodeReader.Get(Global.Settings.BarCodeCOMName);
				BarcodeReaderStatus = _barcodeReader != null;
				if (BarcodeReaderStatus.Value)
				{
					_barcodeReader.DataReceived += BarcodeReader_DataReceived;
				}
			}
		}

		/// <summary>
		/// Each entry pairs a handler with its enabling predicate, texts, a ';'-separated code
		/// string, an icon and a shortcut key. The code strings list the same codes the handlers
		/// test with IsInRole, e.g. "220;231" for setting a price. Commands gated by IsItemRow stay
		/// disabled for rows whose Id is 0.
		/// </summary>
		protected override IList<ModuleCommand> BuildCommands(IModuleCommandBuilder mcBuilder)
			=> mcBuilder
				.AddNewCommand(new DelegateCommand(OnSellThing, CanSellThing), Resources.CMD_STORE_SELL, Resources.CMD_STORE_SELL_TOOLTIP, "331", "sell.png", Key.Return)
				.AddNewCommand(new DelegateCommand(OnAddThing, CanAddThing), Resources.CMD_STORE_ADD_THING, Resources.CMD_STORE_ADD_THING_TOOLTIP, "230", "store_in.png", Key.Insert)
				.AddNewCommand(new DelegateCommand(OnRemoveThing, CanRemoveThing), Resources.CMD_STORE_REMOVE_THING, Resources.CMD_STORE_REMOVE_THING_TOOLTIP, "240;244;245", "store_out.png", Key.None)
				.AddNewCommand(new DelegateCommand(OnDeleteThing, () => IsItemRow), Resources.CMD_STORE_DELETE_THING, Resources.CMD_STORE_DELETE_THING_TOOLTIP, "235", "delete.png", Key.Delete)
				.AddNewCommand(new DelegateCommand(OnSetPrice, () => IsItemRow), Resources.CMD_STORE_SET_PRICE, Resources.CMD_STORE_SET_PRICE_TOOLTIP, "220;231", "set_price.png", Key.F2)
				.AddNewGroup(Resources.CMD_STORE_AUCTION, Resources.CMD_STORE_AUCTION_TOOLTIP, "228", "enable.png", GetAuctionCommands())
				.AddNewCommand(new DelegateCommand(OnThingDetails, () => IsItemRow), Resources.CMD_STORE_CHANGE_DESCRIPTION, Resources.CMD_STORE_CHANGE_DESCRIPTION_TOOLTIP, "225", "edit.png", Key.F3)
				.AddNewCommand(new DelegateCommand(OnCopyItem, () => IsItemRow), Resources.CMD_THINGS_COPY, Resources.CMD_THINGS_COPY_TOOLTIP, null, "duplicate.png", Key.F8)
				.AddNewCommand(new DelegateCommand(OnBlockItem, () => IsItemRow), Resources.CMD_THINGS_BLOCK, Resources.CMD_THINGS_BLOCK_TOOLTIP, "221", "lock.png", Key.None)
				.AddNewCommand(new DelegateCommand(OnShowContract, () => IsItemRow), Resources.CMD_CONTRACTS_SHOW, Resources.CMD_CONTRACTS_SHOW_TOOLTIP, null, "show.png", Key.F4)
				.AddNewCommand(new DelegateCommand(OnMarkItem, () => IsItemRow), Resources.CMD_THINGS_MARK, Resources.CMD_THINGS_MARK_TOOLTIP, null, "mark.png", Key.Space)
				.AddNewGroup(Resources.CMD_STORE_PRINT, Resources.CMD_STORE_PRINT_TOOLTIP, "241;243;246", "print.png", new[] {
					new ModuleCommand(new DelegateCommand(OnPrintStoreState, ContainsItems), Resources.CMD_STORE_PRINT_LIST, "241", "print.png", Key.F5),
					new ModuleCommand(new DelegateCommand(OnPrintLabel, IsSelectedItem), Resources.CMD_STORE_PRINT_LABEL, "243", "print.png", Key.F6),
					new ModuleCommand(new DelegateCommand(OnPrintLabels, ContainsItems), Resources.CMD_STORE_PRINT_LABELS, "246", "print.png", Key.F7)
				})
				.AddNewGroup(Resources.CMD_STORE_EXPORT, Resources.CMD_STORE_EXPORT_TOOLTIP, "242", "export.png", new[] {
					new ModuleCommand(new DelegateCommand(OnExport, ContainsItems), Resources.CMD_STORE_EXPORT_CSV, "242", "export.png"),
					new ModuleCommand(new DelegateCommand(OnExportXml, ContainsItems), Resources.CMD_STORE_EXPORT_XML, "242", "export.png"),
					new ModuleCommand(new DelegateCommand(OnExportJpk), Resources.CMD_STORE_EXPORT_JPK, "242", "export.png")
				})
				.ToList();

		/// <summary>
		/// Builds one toggle per entry in Global.Auctions. Its checked state comes from
		/// SelectedItem.Auctions, a ';'-separated id list where null counts as empty. Example: with
		/// Auctions "3;7", auction 7 shows checked, and executing it calls OnSetAuction(7, false)
		/// to clear it.
		/// </summary>
		private IEnumerable<ModuleCommand> GetAuctionCommands()
		{
			Func<int, bool> checkedFunc = id => (SelectedItem.Auctions ?? "").Split(';').Contains(id.ToString());
			return Global.Auctions
				.Select(x => new ModuleCommand(new DelegateCommand(() => OnSetAuction(x.Id, !checkedFunc(x.Id))),
					x.Description, null, null, Key.None, null, () => checkedFunc(x.Id)))
				.ToArray();
		}

		/// <summary>
		/// Builds a fresh loader sorted by ascending Id. The summary callback reads the loader's
		/// filter each time it runs, so totals follow whatever filter is applied at that moment.
		/// </summary>
		protected override IList<StoreView> BuildItems()
		{
			_storeLoader = _storeService.GetDataLoader(typeof(StoreView));
			_storeLoader.SetSort(Order.Asc("Id"));
			return new VirtualizingCollection<StoreView>(_storeLoader, new VirtualizingCollection<StoreView>.Summary(() =>
			{
				var filter = _storeLoader.GetFilter();
				return _storeService.GetStoreSummary(filter);
			}), 100);
		}
		
		protected override void OnSelectedItemChanged()
		{
			base.OnSelectedItemChanged();
			// The lifted comparison is false for a null selection or a null or zero IdMark, so all
			// of those cases clear ThingMark.
			if (SelectedItem?.IdMark > 0)
			{
				// Matches both mark id and store id, because a mark id alone is only looked up
				// together with its store here.
				ThingMark = Global.ThingMarks.FirstOrDefault(x => x.Id == SelectedItem.IdMark && x.IdStore == SelectedItem.IdStore);
				return;
			}
			ThingMark = null;
		}

		protected override void RefreshItems()
		{
			// The static margin is set before the reload so the rows built from it see the current
			// setting.
			StoreView.ObsoleteMargin = Global.Settings.SalesObsoleteMargin;
			_filter = Filter.Copy();
			base.RefreshItems();
		}

		public ThingMark ThingMark
		{
			get => _thingMark;
			set => SetProperty(ref _thingMark, value, () => ThingMark);
		}

		public int ShowDetails
		{
			get => _showDetails;
			set => SetProperty(ref _showDetails, value, () => ShowDetails);
		}
		
		public bool IsItemRow => IsSelectedItem() && SelectedItem.Id != 0;
		
		/// <summary>
		/// In barcode mode a sale can begin with no selection, because OnSellThing then opens an
		/// empty invoice, so the command stays enabled. Otherwise it needs a row linked to a
		/// contract.
		/// </summary>
		private bool CanSellThing()
		{
			if (Global.Settings.BarCodeForThings)
			{
				return true;
			}
			return SelectedItem != null && SelectedItem.IdContract != 0;
		}

		private void OnSellThing()
		{
			var thingSaleModel = new AddInvoiceViewModel(1);
			// A selected row without a contract takes the empty-invoice branch, exactly as if
			// nothing were selected.
			if (SelectedItem != null && SelectedItem.IdContract != 0)
			{
				// Checks run in this order: current status, the Block flag, then the optional rule
				// that a price must be set. The first failure stops the sale.
				if (!Verify(SelectedItem))
				{
					return;
				}
				if (SelectedItem.Block)
				{
					MessageBox.ShowError("Nie można wykonać operacji! Wybrana rzecz została zablokowana do sprzedaży.");
					return;
				}
				if (Global.Settings.SalesBlockWithoutPrice)
				{
					if (!SelectedItem.Price.HasValue)
					{
						MessageBox.ShowError("Nie można wykonać operacji! Wybrana rzecz nie ma ustalonej ceny.");
						return;
					}
				}
				if (thingSaleModel.Show(SelectedItem.Id))
				{
					RefreshItems();
				}
			} else if (thingSaleModel.Show())
			{
				RefreshItems();
			}
		}

		private void OnSetPrice()
		{
			// Role 220 may always set a price. Role 231 may set one only when the price is null or
			// 0. Example: a price of 150 with only role 231 is refused, while a null price becomes
			// 0 through GetValueOrDefault and is allowed.
			if (!(PrincipalHelper.Principal.IsInRole("220") || (PrincipalHelper.Principal.IsInRole("231") &&
				(SelectedItem?.Price).GetValueOrDefault() == 0)))
			{
				MessageBox.ShowError("Nie masz uprawnień do ponownego ustalenia ceny towaru. Cenę możesz ustawić tylko dla towarów, które nia mają jeszcze ustalonej ceny.");
				return;
			}

			if (!Verify(SelectedItem))
			{
				return;
			}
			var thingPriceModel = new SetPriceViewModel();
			if (thingPriceModel.Show(SelectedItem))
			{
				RefreshItems();
			}
		}

		private void OnThingDetails()
		{
			var thingDetailsModel = new ThingDetailsModel(false);
			if (thingDetailsModel.Show(SelectedItem))
			{
				RefreshItems();
			}
		}

		private void OnCopyItem()
		{
			var thing = _storeService.GetThing(SelectedItem.Id, true);
			// Takes the earliest of up to three auction slots whose start date is today or later.
			// Empty slots drop out because the lifted comparison on null is false. When no auction
			// qualifies, the auction lines below are printed with empty values.
			var auction = new[]{thing.Auction1, thing.Auction2, thing.Auction3}.Where(x => x?.StartDate >= DateTime.Today).OrderBy(x => x.StartDate).FirstOrDefault();
			var category = Global.ThingCategories.FirstOrDefault(x => x.Id == thing.Category)?.FullDescription;
			// Ids are wrapped in semicolons so only whole ids match. Example: Parameters "2;15"
			// becomes ";2;15;", which contains ";2;" and ";15;" but not ";5;".
			var parameters = string.Join(", ", Global.ThingParameters.Where(x => (";" + thing.Parameters + ";").Contains(string.Format(";{0};", x.Id))).Select(x => x.Description).ToList());
			var mark = Global.ThingMarks.FirstOrDefault(x => x.Id == thing.IdMark)?.Description;
			var auctions = string.Join(", ", Global.Auctions.Where(x => (";" + auction?.Auctions + ";").Contains(string.Format(";{0};", x.Id))).Select(x => x.Description));
			var text = new StringBuilder();
			text.AppendLine("Opis towaru: " + thing.Description);
			text.AppendLine("Dodatkowy opis towaru: " + thing.MoreDescription);
			text.AppendLine("Identyfikator: " + thing.Identifier);
			text.AppendLine("Barcode: " + thing.BarcodeId);
			text.AppendLine("Kategoria: " + category);
			text.AppendLine("Typ: " + thing.TypeDesc);
			text.AppendLine("Parametry towaru: " + parameters);
			text.AppendLine("Dodatkowe oznaczenie towaru: " + mark);
			text.AppendLine(string.Format("Ilość: {0}", thing.CurrentQuantity));
			text.AppendLine("Jednostka: " + thing.UnitDesc);
			text.AppendLine(string.Format("Cena nabycia: {0:N2}", thing.NetValue));
			text.AppendLine(string.Format("Cena sugerowana: {0:N2}", thing.Price));
			text.AppendLine(string.Format("Stawka VAT: {0}", thing.VatRate));
			text.AppendLine("Aukcja: " + auctions);
			text.AppendLine("Identyfikator aukcji: " + auction?.Identifiers);
			text.AppendLine(string.Format("Data rozp. aukcji: {0:d}", auction?.StartDate));
			text.AppendLine(string.Format("Data zak. aukcji: {0:d}", auction?.EndDate));
			text.AppendLine(string.Format("Cena wyw. aukcji: {0}", auction?.StartingPrice));
			Clipboard.SetText(text.ToString());
		}

		private void OnShowContract()
		{
			new ContractViewer().ShowContract(SelectedItem.IdContract);
		}

		public void OnPrintStoreState()
		{
			// Prints the rows currently loaded in Items, headed by the filter's criterion
			// description, after the user confirms the question.
			ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować listę towarów?", viewer => viewer.AddTableCodes(new StoreCodes(Global.ThingMarks, Global.ThingParameters).GetTableCodes(Items, true), Filter.CriterionDescription).Generate("Magazyn - towary na stanie"));
		}

		private void OnExport()
		{
			DoExport("Magazyn - towary na stanie", ".csv", (file, xslt) =>
			{
				// Rows are loaded again through a StoreExport loader instead of taken from the
				// on-screen collection; the xslt argument is not used for CSV.
				var exports = GetExportViewData();
				var data = new StoreSerializer().SerializeCsv(exports);
				File.WriteAllLines(file, data, Encoding.UTF8);
			});
		}

		private void OnExportXml()
		{
			DoExport("Magazyn - towary na stanie", ".xml", (file, xslt) =>
			{
				var exports = GetExportViewData();
				// Passes the filter snapshot from the last RefreshItems so the file records the
				// criteria it was produced with.
				var element = new StoreSerializer().SerializeXml(exports, _filter);
				element.Export(file, xslt);
			});
		}

		private void OnExportJpk()
		{
			StoreJpk data;
			var model = new JpkMagViewModel();
			if (model.Show())
			{
				// A non-empty result is a message about missing configuration, shown before any
				// data is queried.
				var result = StoreSerializer.ValidateJPK();
				if (!string.IsNullOrEmpty(result))
				{
					MessageBox.ShowMessage(result + ".\nUzupełnij dane w konfiguracji programu.", true);
					return;
				}
				data = _storeService.GetJpkMag(Global.IdCompany, new List<ICriterion>
				{
					Expression.Eq("IdCompany", PrincipalHelper.Identity.Company.Id), 
					Expression.Ge("Date", model.FromDate),
					Expression.Lt("Date", model.ToDate.Value.Date.AddDays(1))
				}, new[] { Order.Asc("Date") });
				// An empty period does not stop the export: the user may still choose to write a
				// file with no documents.
				if (data.Count == 0)
				{
					if (!MessageBox.ShowQuestion("W podanym okresie nie znaleziono dokumentów do eksportu.\nCzy chcesz kontynuować eksport JPK MAG?"))
					{
						return;	
					}
				}
				DoExport("JPK_MAG", ".xml", (file, xslt) =>
				{
					var element = new StoreSerializer().SerializeJPK(data, model.FromDate.Value, model.ToDate.Value);
					element.Export(file, xslt);
				}, false);	
			}
		}

		/// <summary>
		/// Uses a separate loader for StoreExport rows, with the list loader's filter and sort
		/// copied over, so the export covers the same rows in the same order as the screen.
		/// </summary>
		private IList<StoreExport> GetExportViewData()
		{
			var loader = _storeService.GetDataLoader(typeof(StoreExport));
			loader.SetFilter(_storeLoader.GetFilter());
			loader.SetSort(_storeLoader.GetSort());
			return loader.GetDataItems<StoreExport>();
		}

		public void OnAddThing()
		{
			var addThingModel = new AddThingViewModel(1);
			if (addThingModel.Show())
			{
				RefreshItems();
			}
		}

		public bool CanAddThing()
		{
			return true;
		}

		/// <summary>
		/// Follows the same enabling rule as CanSellThing.
		/// </summary>
		public bool CanRemoveThing()
		{
			if (Global.Settings.BarCodeForThings)
			{
				return true;
			}

			return SelectedItem != null && SelectedItem.IdContract != 0;
		}

		public void OnRemoveThing()
		{
			var model = new RemoveThingViewModel(1);
			// Unlike a sale, any selected row goes through Verify and opens for its Id, whether or
			// not it is linked to a contract.
			if (SelectedItem != null)
			{
				if (!Verify(SelectedItem))
				{
					return;
				}
				if (model.Show(SelectedItem.Id))
				{
					RefreshItems();
				}
			} else if (model.Show())
			{
				RefreshItems();
			}
		}

		public void OnDeleteThing()
		{
			// Deletion is offered only while the service reports the thing as New. Any other
			// status shows the contract number of the linked contract instead.
			if (_storeService.GetCurrentThingStatus(SelectedItem.Id) == ThingStatus.New)
			{
				// Refuses when any quantity has already left the store, so documents that depend
				// on this row are not left pointing at it.
				if (_eventsService.GetThingOut(SelectedItem.Id) > 0)
				{
					MessageBox.ShowError("Nie można wykonać operacji! Z tej pozycji część towaru została już wydana lub sprzedana. Aby usunąć pozycję musisz wcześniej usunąć dokument sprzedaży lub wydania.");
					return;
				}
				if (!MessageBox.ShowQuestion("Czy na pewno chcesz usunąć towar przyjęty na magazyn?"))
				{
					return;
				}
				_eventsService.DeleteInternalsThing(SelectedItem.IdContract, SelectedItem.Id, PrincipalHelper.Identity.Name);
				// The balance is refreshed before the list because deleting the receipt changes
				// it.
				MainWindowModel.Current.RefreshBalance();
				RefreshItems();
			}
			else
			{
				MessageBox.ShowError(string.Format("Nie można wykonać operacji! Wybrana rzecz jest powiązana z umową {0}. Usunięcie tej rzeczy jest możliwe poprzez usunię powiązanej z nią umowy.", SelectedItem.ContractNo));
			}
		}
		
		/// <summary>
		/// Asks the service for the current status instead of trusting the row, so a list that has
		/// not been refreshed cannot bypass the checks. Statuses 4 and 2 always fail. Statuses 6, 9
		/// and 8 fail only when RedemptionDate is set, and the message depends on whether that date
		/// is today or later or has already passed. Every other status passes. Example: status 9
		/// with yesterday's date fails with the second message, while status 9 without a date
		/// passes.
		/// </summary>
		private bool Verify(StoreView item)
		{
			var status = _storeService.GetCurrentThingStatus(item.Id);
			if (status == 4)
			{
				MessageBox.ShowError("Nie można wykonać operacji! Wybrana rzecz została zwrócona.");
				return false;
			}
			if (status == 2)
			{
				MessageBox.ShowError("Nie można wykonać operacji! Wybrana rzecz stanowi zabezpieczenie umowy pożyczki, której towar nie został przejęty.");
				return false;
			}
			if (status == 6)
			{
				if (item.RedemptionDate.HasValue)
				{
					if (item.RedemptionDate.Value >= DateTime.Today)
					{
						MessageBox.ShowError(string.Format("Nie można wykonać operacji! Wybrana rzecz ma zastrzeżone prawo odkupu do dnia {0:d}.\n\nOperację odkupu towarów dla umowy o numerze {1} \n można wykonać w rejestrze umów kupna-sprzedaży.", item.RedemptionDate, item.ContractNo));	
					} else
					{
						MessageBox.ShowError(string.Format("Nie można wykonać operacji! Wybrana rzecz ma zastrzeżone prawo odkupu do dnia {0:d}.\n\nAby dokonać sprzedaży towaru, należy wcześniej wykonać operację przejęcia towaru.", item.RedemptionDate));	
					}
					return false;
				}
			}
			if (status == 9)
			{
				if (item.RedemptionDate.HasValue)
				{
					if (item.RedemptionDate.Value >= DateTime.Today)
					{
						MessageBox.ShowError(string.Format("Nie można wykonać operacji! Wybrana rzecz jest zarezerwowana do dnia {0:d}.\n\nOperację zakupu zarezerwowanych towarów dla umowy o numerze {1} \n można wykonać w rejestrze umów kupna-sprzedaży.", item.RedemptionDate, item.ContractNo));	
					} else
					{
						MessageBox.ShowError(string.Format("Nie można wykonać operacji! Wybrana rzecz jest zarezerwowana do dnia {0:d}.\n\nAby dokonać sprzedaży towaru, należy wcześniej wykonać operację przejęcia towaru.", item.RedemptionDate));	
					}
					return false;
				}
			}
			if (status == 8)
			{
				if (item.RedemptionDate.HasValue)
				{
					if (item.RedemptionDate.Value >= DateTime.Today)
					{
						MessageBox.ShowError(string.Format("Nie można wykonać operacji! Wybrana rzecz ma zastrzeżone prawo odstąpienia od umowy do dnia {0:d}.", item.RedemptionDate));
					} else
					{
						MessageBox.ShowError(string.Format("Nie można wykonać operacji! Wybrana rzecz ma zastrzeżone prawo odstąpienia od umowy do dnia {0:d}.\n\nAby dokonać sprzedaży towaru, należy wcześniej wykonać operację przejęcia towaru.", item.RedemptionDate));
					}
					return false;
				}
			}
			return true;
		}

		private void OnPrintLabel()
		{
			string template;
			string exceptionTemplate;
			var item = _storeService.GetThing(SelectedItem.Id, false);
			// The label template comes from the thing's category in the standard store; the
			// exception template is handed to DoPrintout alongside it.
			var category = Global.ThingStores.FirstOrDefault(x => x.IsStandard).Categories.FirstOrDefault(x => x.Id == item.Category);
			category.GetEditorLabelPrinter(out exceptionTemplate, out template);
			ReportViewer.DoPrintout(null, viewer => viewer.AddPlainCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetItemCodes(item)).Generate(template), exceptionTemplate);
		}
		private void OnPrintLabels()
		{
			// Things are fetched for all loaded rows before the confirmation question, so they are
			// queried even if the user then declines.
			var ids = Items.Select(x => x.Id).ToList();
			var things = _storeService.GetThings(ids);
			var store = Global.ThingStores.FirstOrDefault(x => x.IsStandard);
			var docData = new List<DocData>();
			ReportViewer.DoPrintout("Czy na pewno chcesz wydrukować etykiety dla wszystkich wyświetlonych towarów?", viewer =>
			{
				foreach (var item in things)
				{
					string template;
					string exceptionTemplate;
					var category = store.Categories.FirstOrDefault(x => x.Id == item.Category);
					category.GetEditorLabelPrinter(out exceptionTemplate, out template);
					// Codes are cleared for each thing so values from the previous label do not
					// carry over. Each label is rendered to bytes and gets its own page break, and
					// all of them are generated as one document.
					viewer.ClearPlainCodes();
					var bytes = viewer.AddPlainCodes(new GlobalCodes(Global.Settings.SignaturePad).GetItemCodes(PrincipalHelper.Identity.Company))
						.AddPlainCodes(new ThingCodes(Global.Settings, Global.ThingStores, Global.ThingMarks, Global.ThingParameters, Global.Auctions).GetItemCodes(item))
						.GetData(template);

					docData.Add(new DocData{Bytes = bytes, PageBreak = true});
				}
				viewer.Generate("Magazyn - etykieta towaru", docData);	
			});
		}

		private void OnSetAuction(int auctionId, bool set)
		{
			// The service returns the updated ';'-separated id list, which is stored on the row so
			// the auction toggles read the new state.
			string auctions = _storeService.SetThingAuction(SelectedItem.Id, auctionId, set);
			SelectedItem.SetAuctions(auctions);
			var item = SelectedItem;
			// Setting the selection to null and back forces selection-change handling, such as
			// OnSelectedItemChanged, to run again for the same row.
			SelectedItem = null;
			SelectedItem = item;
		}

		private void OnMarkItem()
		{
			// The flag is flipped locally first and the new value is then saved; the list is not
			// reloaded.
			SelectedItem.InvertMark();
			_storeService.MarkThing(SelectedItem.Id, SelectedItem.Mark);
		}

		private void OnBlockItem()
		{
			// The question's wording follows the current Block flag, and the negated flag is what
			// gets saved.
			if (MessageBox.ShowQuestion("Czy na pewno chcesz " + (SelectedItem.Block ? "odblokować" : "zablokować") + " towar do sprzedaży?"))
			{
				_storeService.BlockThing(SelectedItem.Id, !SelectedItem.Block);
				RefreshItems();
			}
		}

		private void BarcodeReader_DataReceived(object sender, DataReceivedArgs e)
		{
			// Scans are ignored without role 225, the same code required by the details command.
			if (!PrincipalHelper.Principal.IsInRole("225"))
			{
				return;
			}
			// Acts only while this screen is the current option and the application has a single
			// window, so scans are ignored while another window, such as a dialog, is open.
			if (MainWindowModel.Current.Modules.CurrentModule.CurrentOption.Model == this
				&& System.Windows.Application.Current.Windows.Count == 1)
			{
				if (string.IsNullOrWhiteSpace(e.Data))
				{
					return;
				}
				var item = _storeService.GetStoreItemByBarcode(e.Data);
				if (item == null)
				{
					MessageBox.ShowMessage(Resources.STORE_INVENTORY_CANNOT_FIND_THING, true);
					return;
				}
				var model = new ThingDetailsModel(false);
				if (model.Show(item))
				{
					RefreshItems();
				}
			}
		}

		/// <summary>
		/// Resets first so no earlier criteria remain, then applies status 14 as the only filter.
		/// </summary>
		public void FilterByStatus()
		{
			OnResetFilter();
			Filter.Status = 14;
			OnApplyFilter();
		}
	}
}
