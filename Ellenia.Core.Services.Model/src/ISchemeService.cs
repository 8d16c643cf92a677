/*
 * Scheme service contract: get, save (optionally as a duplicate), delete, mark as default or
 * toggle activation. Most writes also take the company id and acting user's symbol.
 */
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Core.Services.Model
{
    public interface ISchemeService : IDataLoaderService
    {
        Scheme GetScheme(int schemeId);

        int UpdateScheme(Scheme Item, bool duplicate, int companyId, string userSymbol);

        void DeleteScheme(int id, int companyId, string userSymbol);

        void SetAsDafaultScheme(int schemeId, int companyId);

        void SetSchemeActivation(int schemeId, bool isActive, int companyId, string userSymbol);
    }
}
