/*
 * Declares an empty class with no members, state or behaviour.
 */
namespace Ellenia.Core.Gui.Helpers
{
    public class CoreSettingsHelper
    {
        
    }
}
