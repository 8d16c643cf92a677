using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// Upkeep of the pawnshop: its database scripts, permissions, program updates and start.
    /// </summary>
    public interface IMaintenanceService : ICoreMaintenanceService
    {
    }
}
