/*
 * Contract returning UpdateInfo items from applied updates and a views version, plus the last
 * version.
 */
using System.Collections.Generic;

namespace Ellenia.Core.Services
{
    public interface IDatabaseUpdatesProvider
    {
        IList<UpdateInfo> GetUpdates(string[] appliedUpdates, string viewsVersion);
        string GetLastVersion();
    }
}
