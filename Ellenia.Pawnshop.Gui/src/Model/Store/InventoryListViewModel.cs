/*
 * Dialog model that resolves a contract number to one inventory row of the current pawnshop. Show
 * looks up the rows for the given date and number and decides by their count whether the dialog is
 * needed at all: none closes it and returns null, one closes it and returns true with that row
 * selected, and several play a warning sound and open the dialog so the user picks one. Save is
 * enabled only while a row is selected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Pawnshop.Services.Model;

namespace Ellenia.Pawnshop.Gui.Model.Store
{
	public class InventoryListViewModel : DialogModel
	{
		private readonly IStoreService _storeService;
		private IList<InventoryView> _items;
		private InventoryView _selectedItem;

		public InventoryListViewModel()
			: base(new View.Store.InventoryListView())
		{
			_storeService = ServiceLocator.GetService<IStoreService>();
			SaveText = "Wybierz";
		}

		public bool? Show(DateTime date, Number number)
		{
			Date = date;
			ContractNo = number;
			// Rows are filtered by contract number and the current pawnshop's id, with an empty
			// order list.
			var criteria = new List<ICriterion>
			               	{
			               		Expression.Eq("ContractNo", number),
			               		Expression.Eq("IdCompany", Global.Pawnshop.Id)
			               	};
			var order = new List<Order>();
			Items = _storeService.GetInventoryView(date, criteria, order, false);
			SelectedItem = Items.FirstOrDefault();
			if (SelectedItem == null)
			{
				View.Close();
				return null;
			}
			// With a single match the choice is already made, so SelectedItem stays on that row
			// and the caller gets true without seeing the dialog.
			if (Items.Count == 1)
			{
				View.Close();
				return true;
			}
			SystemSounds.Exclamation.Play();
			return Show();
		}

		public DateTime Date { get; private set; }

		public Number ContractNo { get; private set; }

		public IList<InventoryView> Items
		{
			get { return _items; }
			set { SetProperty(ref _items, value, () => Items); }
		}

		public InventoryView SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				SetProperty(ref _selectedItem, value, () => SelectedItem);
				SaveEnabled = value != null;
			}
		}
	}
}
