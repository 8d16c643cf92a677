/*
 * Update contract: check by version and license, on demand or at startup, fetch an update's bytes,
 * and mark a change log read.
 */
using System;

namespace Ellenia.Core.Services.Model
{
    public interface IUpdatesService
    {
        Update CheckUpdates(Version current, License license);

        Update StartupCheckUpdates(Version current, License license);

        byte[] GetUpdate(Update update);

        void ChangeLogRead(int companyId, string version);
    }
}
