using Ellenia.Core.Services.Model;

namespace Ellenia.Pawnshop.Services.Model
{
    /// <summary>
    /// The schedule of the pawnshop; an entry saved with a contract number is tied to that
    /// contract.
    /// </summary>
    public interface IScheduleService : ICoreScheduleService
    {
    }
}
