/*
 * User service contract: find a user by symbol, list users (optionally by type), get all symbols
 * or a string map of users with points, save (optionally setting the password), delete or block a
 * user, and list, save or delete named permission profiles given as a permissions string.
 */
using System.Collections.Generic;
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Core.Services.Model
{
    public interface IUserService : IDataLoaderService
    {
        User GetUser(string symbol);

        IDictionary<string, string> GetUserWithPoints();

        IList<string> GetUserSymbols();

        IList<User> GetUsers(int type = 0);

        int UpdateUser(User user, bool setPassword, int IdCompany, string userSymbol);

        void DeleteUser(int id, int IdCompany, string userSymbol);

        void BlockUser(int id, bool block, int IdCompany, string userSymbol);

        IList<PermissionProfile> GetPermissionProfiles();

        void SavePermissionProfile(string name, string permissions);

        void DeletePermissionProfile(string name);
    }
}
