/*
 * Security contract: get the admin user and authenticate a login and password for a company.
 */
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Core.Services.Model
{
    public interface ISecurityService : IDataLoaderService
    {
        User GetAdmin();

        SecurityContext Authenticate(string login, string password, int IdCompany);
    }
}
