/*
 * Supplies two separate module lists, one standard and one emergency.
 */
using System.Collections.Generic;

namespace Ellenia.Core.Gui.Model
{
    public interface IModulesProvider
    {
        IList<Module> GetStandardModules();
        IList<Module> GetEmergencyModules();
    }
}
