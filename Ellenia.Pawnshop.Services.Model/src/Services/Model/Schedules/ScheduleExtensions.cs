/*
 * Declares ScheduleExtensions, an internal class with no members or behaviour.
 */
namespace Ellenia.Pawnshop.Services.Model.Schedules
{
    class ScheduleExtensions
    {
    }
}
