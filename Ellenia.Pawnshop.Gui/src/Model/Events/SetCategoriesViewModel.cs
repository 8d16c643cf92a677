/*
 * Dialog model for choosing which thing categories stand for gold and silver. On initialize it
 * turns the category ids held in global settings into category models from the category tree. On
 * save it writes each chosen id, or -1 when nothing is chosen, to the configuration service for
 * the current company, then resets the global settings so they are read again.
 */
using System.Collections.Generic;
using System.Linq;
using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Services.Model;
using Ellenia.Pawnshop.Gui.Model.Common;
using Ellenia.Pawnshop.Services.Model;
using Ellenia.Pawnshop.Services.Model.Config;
using Ellenia.Pawnshop.Gui.View.Events;

namespace Ellenia.Pawnshop.Gui.Model.Events
{
	public class SetCategoriesViewModel : DialogModel
	{
		#region Fields

		private readonly IConfigurationService _configurationService;

		private ThingCategoryViewModel _goldCategory;
		private ThingCategoryViewModel _silverCategory;

		#endregion

		#region Constructors

		public SetCategoriesViewModel()
			: base(new SetCategoriesView())
		{
			_configurationService = ServiceLocator.GetService<IConfigurationService>();
			
		}

		#endregion

		#region Overriden methods

		protected override void OnInitialize()
		{
			GoldCategory = FindCategory(Global.Settings.GoldCategory);
			SilverCategory = FindCategory(Global.Settings.SilverCategory);

			base.OnInitialize();
		}

		protected override bool OnSaving()
		{
			// Each setting is read, changed and written back for the current company with the
			// user's name. A null choice is stored as -1, which FindCategory maps back to no
			// category.
			var goldSetting = _configurationService.GetSetting((int)SettingItem.GoldCategory, Global.IdCompany);
			goldSetting.IntValue = (GoldCategory != null) ? GoldCategory.Id : -1;
			_configurationService.UpdateSetting(goldSetting, Global.IdCompany, PrincipalHelper.Identity.Name);

			var silverSetting = _configurationService.GetSetting((int)SettingItem.SilverCategory, Global.IdCompany);
			silverSetting.IntValue = (SilverCategory != null) ? SilverCategory.Id : -1;
			_configurationService.UpdateSetting(silverSetting, Global.IdCompany, PrincipalHelper.Identity.Name);

			// Reset values to DB ones
			Global.ResetSettings();

			return true; // value for base
		}

		#endregion

		#region Properties

		public IList<ThingCategoryViewModel> ThingCategories
		{
			// Both lookups and the list of choices use the tree's entry at 1.
			get { return Global.ThingCategoriesTree[1]; }
		}

		public ThingCategoryViewModel GoldCategory
		{
			get { return _goldCategory; }
			set { SetProperty(ref _goldCategory, value, () => GoldCategory); }
		}

		public ThingCategoryViewModel SilverCategory 
		{
			get { return _silverCategory; }
			set { SetProperty(ref _silverCategory, value, () => SilverCategory); }
		}

		#endregion

		#region Methods
		/// <summary>
		/// Only two levels are searched, the top-level categories first and then their direct
		/// children. An id found nowhere, such as a grandchild or a deleted category, gives null.
		/// </summary>
		private ThingCategoryViewModel FindCategory(int category)
		{
			if (category == -1)
				return null;
			var categories = ThingCategories;
			var found = categories.FirstOrDefault(x => x.Id == category);
            if (found == null)
            {
                found = categories.Where(x => x.Children != null).SelectMany(x => x.Children)
                                  .FirstOrDefault(x => x.Id == category);
            }

			return found;
		}

		#endregion
	}
}
