/*
 * Lets the user edit the list of thing marks for one store. OnInitialize loads the marks from the
 * configuration service into Items. The add, delete, up and down commands edit only that list, and
 * OnSaving numbers the marks by position and passes them, with the store's Id, back to the
 * service; nothing is written before saving.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
  public class DefineThingMarksViewModel : DialogModel
  {
    #region Data fields

    /// <summary>
    /// Set in OnInitialize; OnSaving and GetThingMarks use it, so they need initialization first.
    /// </summary>
    private IConfigurationService _configurationService;

    #endregion

    #region Constructors

    public DefineThingMarksViewModel(ThingStore thingStore)
      : base(new DefineThingMarksView())
    {
      ThingStore = thingStore;

      AddItemCommand = new DelegateCommand(OnAddItem);
      DeleteItemCommand =
        new DelegateCommand<ThingMark>(OnDeleteItem);
      UpCommand = new DelegateCommand<ThingMark>(OnUp);
      DownCommand = new DelegateCommand<ThingMark>(OnDown);
    }

    #endregion

    #region Properties

    public ThingStore ThingStore { get; private set; }
    public ObservableCollection<ThingMark> Items { get; set; }

    public ICommand AddItemCommand { get; set; }
    public ICommand DeleteItemCommand { get; set; }
    public ICommand UpCommand { get; set; }
    public ICommand DownCommand { get; set; }

    #endregion

    #region Overrides

    protected override void OnInitialize()
    {
      base.OnInitialize();

      _configurationService = ServiceLocator.GetService<IConfigurationService>();

      var items = _configurationService.GetThingMarks();
      Items = new ObservableCollection<ThingMark>(items);
    }

    protected override bool OnValidate(int page)
    {
      Validate(() => Items,
        x => x.Any(y => string.IsNullOrWhiteSpace(y.Description)),
        "Wprowadź opis oznaczenia towaru");

      return base.OnValidate(page);
    }

    protected override bool OnSaving()
    {
      int q = 1;
      foreach (var item in Items)
      {
        // Sequence follows display order: the first mark gets 1 and the third gets 3.
        item.Sequence = q++;
      }

      _configurationService.SaveThingMarks(ThingStore.Id, Items.ToList());

      return base.OnSaving();
    }

    #endregion

    #region Routines

    private void OnAddItem()
    {
      // A new mark is tied to this store through IdStore and has no Description yet, so validation
      // fails until one is entered.
      Items.Add(new ThingMark { IdStore = ThingStore.Id });
    }

    private void OnDeleteItem(ThingMark item)
    {
      if (item != null)
      {
        Items.Remove(item);
      }
    }

    private void OnUp(ThingMark item)
    {
      var index = Items.IndexOf(item);
      // Up and Down have no CanExecute check, so the index guards turn moves past either end into
      // no-ops.
      if (index > 0)
      {
        Items.Remove(item);
        Items.Insert(index - 1, item);
      }
    }

    private void OnDown(ThingMark item)
    {
      var index = Items.IndexOf(item);
      if (index >= 0 && index < Items.Count - 1)
      {
        Items.Remove(item);
        Items.Insert(index + 1, item);
      }
    }

    public IList<ThingMark> GetThingMarks()
    {
      // Queries the service again on each call instead of returning Items, so unsaved edits are
      // not reflected.
      return _configurationService.GetThingMarks();
    }

    #endregion
  }
}
