/*
 * Detail level for registry display: None (0), Simple (1) or Extended (2).
 */
namespace Ellenia.Core.Services.Model
{
    public enum RegistryShowDetails
    {
        None = 0,

        Simple = 1,

        Extended = 2,
    }
}
