/*
 * Per-company settings contract: get one setting (company 0 by default), list a company's
 * settings, update by object or by id and value, and import in bulk. Writes take the acting user's
 * symbol.
 */
using Ellenia.Core.Services.Model.Config;
using System.Collections.Generic;

namespace Ellenia.Core.Services.Model
{
    public interface ISettingsService
    {
        Setting GetSetting(int id, int idCompany = 0);

        void UpdateSetting(Setting setting, int idCompany, string userSymbol);

        void UpdateSetting(int id, string value, int idCompany, string userSymbol);

        IList<Setting> GetSettingList(int idCompany);

        void ImportData(IList<Setting> data, int idCompany, string userSymbol);
    }
}
