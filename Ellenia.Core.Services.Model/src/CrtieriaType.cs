/*
 * Two-value enum: FilterCount (0) and FilterWhere (1).
 */
namespace Ellenia.Core.Services.Model
{
    public enum CrtieriaType
    {
        FilterCount = 0,

        FilterWhere,
    }
}
