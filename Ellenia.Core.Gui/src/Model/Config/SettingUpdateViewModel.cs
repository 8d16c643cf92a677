using Ellenia.Core.Gui.Model.Base;
using Ellenia.Core.Gui.View.Config;
using Ellenia.Core.Services.Model;

namespace Ellenia.Core.Gui.Model.Config
{
    /// <summary>
    /// Edits the value of one setting of the current company and saves it under the current
    /// user's name.
    /// </summary>
    public class SettingUpdateViewModel : DialogModel<Setting>
    {
        public SettingUpdateViewModel()
            : base(new SettingUpdateView())
        {
        }

        public bool Show(Setting setting)
        {
            Item = setting;
            return Show();
        }

        protected override bool OnSaving()
        {
            ServiceLocator.GetService<ISettingsService>().UpdateSetting(Item, PrincipalHelper.Identity.Company.Id, PrincipalHelper.Identity.Name);
            return base.OnSaving();
        }
    }

    /// <summary>
    /// Kinds of setting (Setting.Type) that the settings list treats apart: Gui settings are
    /// edited through the application's ISettingsHelper.
    /// </summary>
    public enum SettingType
    {
        Gui = 4,

        /// <summary>Not a kind: the id of the NBP rate setting, as the loan scheme dialog reads it.</summary>
        __NBPRate = 5
    }
}
