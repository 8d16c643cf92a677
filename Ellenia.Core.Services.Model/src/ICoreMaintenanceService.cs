/*
 * Maintenance contract joining the database, update, security, data-loading and SMS services, plus
 * version-based start, per-company starting actions and company lookup.
 */
using Ellenia.Core.Services.Model.Config;

namespace Ellenia.Core.Services.Model
{
    public interface ICoreMaintenanceService : IDatabaseService, IUpdatesService, ISecurityService, IDataLoaderService, ISmsService
    {
        bool Start(System.Version version);

        void StartingActions(int idCompany);

        Company GetCompany(int id);
    }
}
