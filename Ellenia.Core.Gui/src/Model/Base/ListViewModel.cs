/*
 * Base view model for module screens that show a list. It builds the items once on initialization
 * and requeries them on each activation. It also tracks the selection, sorts and exports.
 * Subclasses supply the collection through BuildItems; requerying and sorting act only when it
 * implements IVirtualizingCollection. Selection changes feed RefreshCommandsState, so command
 * availability follows the selected row.
 */
using Ellenia.Core.Services.Model;
using Ellenia.Core.Services.Model.Criteria;
using Ellenia.Core.Gui.Collections;
using Ellenia.Core.Gui.Helpers;
using Ellenia.Core.Gui.View.Base;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace Ellenia.Core.Gui.Model.Base
{
    public class ListViewModel<TListItem> : ModuleViewModel
    {
        private IList<TListItem> _items;
        private int _selectedIndex;
        private TListItem _selectedItem;
        private string _exportPath;
		private string _settingName;

        public ListViewModel()
        {
            Sort = new DelegateCommand<ListSortDescription>((e) => { OnSort(e.Property, e.Asc); });
            Default = new DelegateCommand(OnDefault);
        }

		public bool Initialized { get; private set; } 

        protected override void OnInitialize()
        {
			// Order matters: SettingName and Items must exist before the first RefreshItems, and
			// Initialized becomes true only after base initialization finishes.
			SettingName = GetType().Name;
            Items = BuildItems();
            RefreshItems();
            base.OnInitialize();
			Initialized = true;
        }

        protected override void OnActivate()
        {
            // Every activation clears the selection and, for a virtualizing collection, requeries
            // its rows.
            RefreshItems();
            base.OnActivate();
        }

        public IList<TListItem> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value, () => Items); }
        }

        public string CountDesc
        {
            get 
            { 
                int count = (Items != null ? Items.Count : 0);
                // A virtualizing collection with a summary holds one row that is not a data item,
                // so 11 rows report 10; Math.Max keeps an empty summarized list at 0.
                if (Items is IVirtualizingCollection<TListItem> && ((IVirtualizingCollection<TListItem>)Items).HasSummary)
                {
                    count = Math.Max(0, count - 1);
                }
                return string.Format(Properties.Resources.MODULE_LIST_ITEMS_COUNT, count); 
            }
        }

        public virtual int SelectedIndex
        {
            get { return _selectedIndex; }
            set 
            { 
                SetProperty(ref _selectedIndex, value, () => SelectedIndex);
                // OnSelectedItemChanged runs after every assignment, even when the value is
                // unchanged.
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

        protected virtual void OnSelectedItemChanged()
        {
            RefreshCommandsState();
        }

        #region Building items

        protected virtual IList<TListItem> BuildItems()
        {
            return null;
        }

        protected virtual void RefreshItems()
        {
            using (new OverrideCursor(Cursors.Wait))
            {
                SelectedItem = default(TListItem);
                var virtualItems = Items as IVirtualizingCollection<TListItem>;
                if (virtualItems != null)
                {
                    // An empty criteria list requeries without filtering; FilteredListViewModel
                    // overrides this method to pass the filter's criteria.
                    virtualItems.Where(new List<ICriterion>());
                }

                OnPropertyChanged(() => CountDesc);
            }
        }

        #endregion

        #region Commands

        public ICommand Sort { get; private set; }

        public ICommand Default { get; private set; }

        #endregion

        #region Command functions

        protected virtual void OnSort(string property, bool asc)
        {
            var virtualItems = Items as IVirtualizingCollection<TListItem>;
            if (virtualItems != null)
            {
                // A comma-separated property sorts by several columns in one direction: "Name,
                // Date," becomes Order(Name) then Order(Date), with names trimmed and blanks
                // dropped.
                if (property.Contains(','))
                {
                    var orders = property.Split(',').Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => new Order(x.Trim(), asc));
                    virtualItems.OrderBy(orders.ToArray());
                }
                else
                {
                    virtualItems.OrderBy(new Order(property, asc));
                }
            }
        }

        protected virtual void OnDefault()
        {
            // The default action is the first module command keyed to Return. It runs only when
            // that command is permitted and can execute.
            ModuleCommand cmd = Commands.FirstOrDefault(x => x.Key == Key.Return);
            if (cmd != null && cmd.IsPermitted && cmd.Command.CanExecute(null))
            {
                cmd.Command.Execute(null);
            }
        }

        public void DoExport(string name)
        {
            DoExport(name, ".csv", (file, xslt) =>
                                   {
                                       // Setting the path and then clearing it raises two change
                                       // notifications, so a view bound to ExportPath sees the
                                       // file once and the property is left empty.
                                       ExportPath = file;
                                       ExportPath = null;
                                   });
        }

        public void DoExport(string name, string ext, Action<string, string> action, bool question = true)
        {
            try
            {
                var name2 = PrincipalHelper.Identity.Company.Symbol;
                // With name "Orders", company symbol "ABC" and ext ".csv", the file is ExportsPath
                // + "Orders - ABC.csv"; without a symbol it is ExportsPath + "Orders.csv".
                string file = !string.IsNullOrEmpty(name2) ? Folders.ExportsPath + name + " - " + name2 + ext : Folders.ExportsPath + name + ext;
                string template = Path.Combine(Folders.ExportsPath, @"xslt\") + name + ".xslt";

                // Declining returns silently with nothing written; passing question false skips
                // the prompt.
                if (question && !MessageBox.ShowQuestion(Properties.Resources.MODULE_LIST_EXPORT_CONFIRMATION))
                {
                    return;
                }

                using (new OverrideCursor(Cursors.Wait))
                {
                    if (action != null)
                    {
                        action(file, template);
                    }
                    else
                    {
                        ExportPath = file;
                        ExportPath = null;
                    }
                }

                // The result dialog appears after the wait cursor is released. Any exception from
                // the paths, the action or the dialog is shown in the error box instead of
                // propagating.
                ExportMessageBox.ShowMessage(string.Format(Properties.Resources.MODULE_LIST_EXPORT_MESSAGE, file), file);
            }
            catch (Exception e)
            {
                MessageBox.ShowError(Properties.Resources.MODULE_LIST_EXPORT_ERROR, e);
            }
        }

        public string ExportPath
        {
            get { return _exportPath; }
            set
            {
                _exportPath = value;
                OnPropertyChanged(() => ExportPath);
            }
        }

        public string SettingName
        {
            get { return _settingName; }
            set
            {
                _settingName = value;
                OnPropertyChanged(() => SettingName);
            }
        }
        #endregion
    }
}
