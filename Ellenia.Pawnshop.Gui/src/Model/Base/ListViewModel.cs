/*
 * Provides the shared behaviour of list modules: the item collection, a count text, selection
 * tracking, sorting, an Enter-key action and a CSV export prompt. OnInitialize builds the items
 * once through BuildItems and then queries them, and each later activation queries again.
 * Refreshing and sorting act only when Items is an IVirtualizingCollection; otherwise they only
 * raise notifications. Every selection change refreshes the command state.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ellenia.Pawnshop.Gui.Collections;
using Ellenia.Pawnshop.Gui.View.Base;
using Ellenia.Pawnshop.Utils;

#endregion

namespace Ellenia.Pawnshop.Gui.Model.Base
{
	public class ListViewModel<TListItem> : ModuleViewModel
	{
		private IList<TListItem> _items;
		private int _selectedIndex;
		private TListItem _selectedItem;
		private string _exportPath;

		public ListViewModel()
		{
			// The command parameter is a ListSortDescription, whose property name and direction go
			// straight to OnSort.
			Sort = new DelegateCommand<ListSortDescription>(e => OnSort(e.Property, e.Asc));
			Default = new DelegateCommand(OnDefault);
		}

		#region Properties

		public bool Initialized { get; private set; }

		#endregion

		#region Base overrides

		/// <summary>
		/// Items must be assigned before RefreshItems so that the query has a collection;
		/// Initialized becomes true only after base initialization finishes.
		/// </summary>
		protected override void OnInitialize()
		{
			Items = BuildItems();
			RefreshItems();
			base.OnInitialize();
			Initialized = true;
		}

		protected override void OnActivate()
		{
			// Querying on every activation means returning to the module shows current data, not
			// the results cached from initialization.
			RefreshItems();
			base.OnActivate();
		}

		#endregion

		#region Public Properties

		public IList<TListItem> Items
		{
			get { return _items; }
			set { SetProperty(ref _items, value, () => Items); }
		}

		public string CountDesc
		{
			get
			{
				int count = Items == null ? 0 : Items.Count;

				var collection = Items as IVirtualizingCollection<TListItem>;
				// A summary row is not counted, so 11 rows with a summary give 10. Math.Max keeps
				// an empty collection at 0 instead of -1.
				if (collection != null && collection.HasSummary)
				{
					count = Math.Max(0, count - 1);
				}

				return $"Razem pozycji: {count}";
			}
		}

		public virtual int SelectedIndex
		{
			get { return _selectedIndex; }
			set
			{
				SetProperty(ref _selectedIndex, value, () => SelectedIndex);
				// This runs after every set, whether or not SetProperty saw a changed value.
				OnSelectedItemChanged();
			}
		}

		public virtual TListItem SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				SetProperty(ref _selectedItem, value, () => SelectedItem);
				OnSelectedItemChanged();
			}
		}

		public bool IsSelectedItem()
		{
			return SelectedItem != null;
		}

		public bool ContainsItems()
		{
			return Items != null && Items.Count > 0;
		}

		#endregion

		protected virtual void OnSelectedItemChanged()
		{
			RefreshCommandsState();
		}

		/// <summary>
		/// The base supplies no collection, so refreshing and sorting do nothing and CountDesc
		/// reports 0 until a subclass overrides this.
		/// </summary>
		protected virtual IList<TListItem> BuildItems()
		{
			return null;
		}

		protected virtual void RefreshItems()
		{
			IVirtualizingCollection<TListItem> collection = Items as IVirtualizingCollection<TListItem>;
			// An empty criteria list queries the collection with no restrictions.
			collection?.Where(new List<Services.Model.Criteria.ICriterion>());
			OnPropertyChanged(() => CountDesc);
		}

		#region Sort

		public ICommand Sort { get; private set; }

		protected virtual void OnSort(string property, bool asc)
		{
			var collection = Items as IVirtualizingCollection<TListItem>;
			if (collection != null)
			{
				// A comma list sorts by several properties in the same direction: "Name, Date,"
				// gives two orders, "Name" and "Date", after blanks are dropped and names are
				// trimmed.
				if (property.Contains(','))
				{
					var properties = property.Split(',').Where(x => !string.IsNullOrWhiteSpace(x));
					var orders = properties.Select(x => new Services.Model.Criteria.Order(x.Trim(), asc));
					collection.OrderBy(orders.ToArray());
				}
				else
				{
					collection.OrderBy(new Services.Model.Criteria.Order(property, asc));
				}
			}
		}

		#endregion

		#region Default (Enter key)

		public ICommand Default { get; private set; }

		protected virtual void OnDefault()
		{
			// The first command bound to Return is used. It runs only if it is permitted and can
			// execute; otherwise Enter does nothing.
			ModuleCommand command = Commands.FirstOrDefault(x => x.Key == System.Windows.Input.Key.Return);
			if (command != null)
			{
				if (command.IsPermitted && command.Command.CanExecute(null))
				{
					command.Command.Execute(null);
				}
			}
		}

		#endregion

		#region Export

		public void DoExport(string name)
		{
			try
			{
				// No separator is inserted, so Folders.ExportsPath must end with one; the name
				// "Loans" gives ExportsPath followed by "Loans.csv".
				string path = $"{Folders.ExportsPath}{name}.csv";
				if (!MessageBox.ShowQuestion("Czy na pewno chcesz wyeksportować wyświetlone dane?"))
				{
					return;
				}
				ExportPath = path;
				// The setter always raises a notification, so observers see the path and then
				// null. Resetting the path leaves it empty between exports, which means no export
				// file is required.
				ExportPath = null;
				ExportMessageBox.ShowMessage($"Utworzono plik eksportu: {path}", path);
			}
			catch (Exception ex)
			{
				// Any exception from the prompt, the path notifications or the message is shown to
				// the user instead of being propagated.
				MessageBox.ShowError("Błąd podczas generowania eksportu", ex);
			}
		}

		/// <summary>
		/// Pełna ścieżka do pliku eksportu (jeżeli puste, to nie jest wymagany plik eksportu)
		/// </summary>
		public string ExportPath
		{
			get { return _exportPath; }
			set
			{
				_exportPath = value;
				OnPropertyChanged(() => ExportPath);
			}
		}

		#endregion
	}
}
