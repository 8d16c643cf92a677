/*
 * Lets the user edit one ThingStore's categories as a flat, ordered list. A null IdParent marks a
 * top-level category, and any other value marks a child of the nearest top-level category above
 * it. OnInitialize sets aside the category with Id 0 and copies the rest into Categories. The
 * commands edit only that list, and OnSaving rebuilds ThingStore.Categories from it before passing
 * the store to the configuration service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using Ellenia.Core.Gui;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.View.Config;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Contracts;
using Ellenia.Pawnshop.Services.Model.Store;

namespace Ellenia.Pawnshop.Gui.Model.Config
{
  public class DefineThingCategoriesViewModel : DialogModel
  {
    #region Data fields

    private IConfigurationService _configurationService;

    #endregion

    #region Constructors

    public DefineThingCategoriesViewModel(ThingStore thingStore)
      : base(new DefineThingCategoriesView())
    {
      ThingStore = thingStore;

      AddCategoryCommand = new DelegateCommand(OnAddCategory);
      DeleteCategoryCommand =
        new DelegateCommand<ThingCategory>(OnDeleteCategory);
      UpCommand = new DelegateCommand<ThingCategory>
        (OnUp, CanUp);
      DownCommand = new DelegateCommand<ThingCategory>
        (OnDown, CanDown);
      LeftCommand = new DelegateCommand<ThingCategory>
        (OnLeft, CanLeft);
      RightCommand = new DelegateCommand<ThingCategory>
        (OnRight, CanRight);
    }

    #endregion

    #region Properties

    public ThingStore ThingStore { get; set; }

    /// <summary>
    /// The category with Id 0, kept out of the editable list and re-added first on save; null if
    /// the store has none.
    /// </summary>
    public ThingCategory DefaultCategory { get; set; }

    public ObservableCollection<ThingCategory> Categories { get; set; }

    public ICommand AddCategoryCommand { get; set; }

    public ICommand DeleteCategoryCommand { get; set; }

    public ICommand UpCommand { get; set; }
    public ICommand DownCommand { get; set; }
    public ICommand LeftCommand { get; set; }
    public ICommand RightCommand { get; set; }

    #endregion

    #region Overrides

    protected override void OnInitialize()
    {
      base.OnInitialize();

      _configurationService = ServiceLocator.GetService<IConfigurationService>();

      DefaultCategory = ThingStore.Categories
        .FirstOrDefault(x => x.Id == 0);

      Categories =
        new ObservableCollection<ThingCategory>(ThingStore.Categories
          .Where(x => x.Id != 0));

      // Moves and deletions change the list rather than a category property, so this handler is
      // what re-evaluates the four move commands; the requery is started with a delay argument
      // rather than run inline.
      Categories.CollectionChanged += 
        (s, e) => new Action(RaiseCanExecuteCommands).StartWithDelay(100);

      new Action(RaiseCanExecuteCommands).StartWithDelay(500);
    }

    protected override bool OnValidate(int page)
    {
      Validate(() => Categories,
        x => x.Any(y => string.IsNullOrWhiteSpace(y.Description)),
        "Wprowadź opis kategorii towaru");

      return base.OnValidate(page);
    }

    protected override bool OnSaving()
    {
      // The store's collection is cleared and refilled, so removed categories drop out of it and
      // the default category stays first.
      ThingStore.Categories.Clear();
      if (DefaultCategory != null)
      {
        ThingStore.Categories.Add(DefaultCategory);
      }

      // Listed categories are numbered from 1 in display order, for example 1, 2 and 3 for three
      // rows; the default category keeps its own Sequence.
      int q = 1;
      ThingCategory parent = null;
      foreach (var item in Categories)
      {
        if (string.IsNullOrEmpty(item.GTU))
        {
          item.GTU = null;
        }

        // parent holds the last top-level category seen, and each child takes it as Parent, so a
        // child with no top-level category before it gets null.
        if (item.IdParent == null)
        {
          parent = item;
          item.Parent = null;
        }
        else
        {
          item.Parent = parent;
        }

        item.Sequence = q++;
        ThingStore.Categories.Add(item);
      }

      _configurationService.SaveThingStore(ThingStore);

      return base.OnSaving();
    }

    #endregion

    #region Routines

    private void OnAddCategory()
    {
      // Non-standard stores start a new category with DefaultUnit 1 and GTU "08", and standard
      // stores with 0 and no GTU.
      var category = new ThingCategory(ThingStore)
      {
        DefaultUnit = !ThingStore.IsStandard ? 1 : 0,
        GTU = ThingStore.IsStandard ? null : "08"
      };
      Categories.Add(category);
    }

    private void OnDeleteCategory(ThingCategory item)
    {
      if (item != null)
      {
        // The service decides by Id whether the category is still in use; if it is, a message is
        // shown and nothing is removed.
        if (!_configurationService.CanDeleteCategory(item.Id))
        {
          MessageBox.ShowMessage("Wybrana kategoria jest używana i nie może być usunięta!");
          return;
        }

        Categories.Remove(item);
      }
    }

    // A null item counts as allowed: the commands are requeried when the list changes, not when
    // the selection does, so they are first asked before anything is selected. The On* methods
    // ignore a missing item.
    private bool CanUp(ThingCategory item)
    {
      return item == null
        || Categories.IndexOf(item) != 0;
    }

    private void OnUp(ThingCategory item)
    {
      var index = Categories.IndexOf(item);
      if (index > 0)
      {
        // Puszczenie wyżej kategorii
        //
        if (index == 1)
        {
          // The top row has nothing above it to nest under, so a child moved there becomes
          // top-level: [A, B child] with Up on B gives [B, A].
          item.IdParent = null;
        }

        Categories.Remove(item);
        Categories.Insert(index - 1, item);
      }
    }

    private bool CanDown(ThingCategory item)
    {
      // With nothing selected this stays true unless the list is empty, where LastOrDefault is
      // also null.
      return item != Categories.LastOrDefault();
    }

    private void OnDown(ThingCategory item)
    {
      var index = Categories.IndexOf(item);
      if (index >= 0 && index < Categories.Count - 1)
      {
        Categories.Remove(item);
        Categories.Insert(index + 1, item);

        // Moving the first row down can bring a child to the top, as [A, B child] becomes [B, A];
        // that row is then made top-level.
        var first = Categories.First();
        if (first.IsChildren)
        {
          first.IdParent = null;
          // Remove and Insert at the same index raise CollectionChanged, so the commands are
          // requeried even though only IdParent changed.
          Categories.Remove(first);
          Categories.Insert(0, first);
        }
      }
    }

    private bool CanLeft(ThingCategory item)
    {
      return item?.IsChildren ?? true;
    }

    private void OnLeft(ThingCategory item)
    {
      if (item == null)
      {
        return;
      }

      // As in OnDown, re-inserting at the same index only serves to raise CollectionChanged.
      item.IdParent = null;
      var index = Categories.IndexOf(item);
      Categories.Remove(item);
      Categories.Insert(index, item);
    }

    private bool CanRight(ThingCategory item)
    {
      return item?.IsChildren != true;
    }

    private void OnRight(ThingCategory item)
    {
      var index = Categories.IndexOf(item);
      if (index <= 0)
      {
        // The first item has nothing above it to nest under; with no selection there is no item.
        return;
      }

      // Any non-null value marks a child, because OnSaving only tests for null and takes the real
      // parent from the row's position.
      item.IdParent = -1;
      Categories.Remove(item);
      Categories.Insert(index, item);
    }

    /// <summary>
    /// The casts rely on these still being the DelegateCommand&lt;ThingCategory&gt; instances built
    /// in the constructor.
    /// </summary>
    private void RaiseCanExecuteCommands()
    {
      (UpCommand as DelegateCommand<ThingCategory>).RaiseCanExecuteCommand();
      (DownCommand as DelegateCommand<ThingCategory>).RaiseCanExecuteCommand();
      (LeftCommand as DelegateCommand<ThingCategory>).RaiseCanExecuteCommand();
      (RightCommand as DelegateCommand<ThingCategory>).RaiseCanExecuteCommand();
    }

    #endregion
  }
}
