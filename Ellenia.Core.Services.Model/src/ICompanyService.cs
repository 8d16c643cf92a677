/*
 * Company service contract: get one company or a list, optionally filtered by point ids, plus
 * update and delete. Writes take the acting company id and user symbol, and UpdateCompany returns
 * an int.
 */
using Ellenia.Core.Services.Model.Config;
using System.Collections.Generic;

namespace Ellenia.Core.Services.Model
{
    public interface ICompanyService : IDataLoaderService
    {
        Company GetCompany(bool withUsers = false);

        Company GetCompany(int id, bool withUsers = false);

        IList<Company> GetCompanies(int[] points = null);

        int UpdateCompany(Company item, int idCompany, string userSymbol);

        void DeleteCompany(int id, int idCompany, string userSymbol);
    }
}
