/*
 * Database maintenance contract: back up or archive with a path and a default path, restore a
 * backup with archive files, drop, repair the connection, report the version, check it against an
 * application version and demo flag, rebuild indexes and validate the archive.
 */
using Ellenia.Core.Services.Model.Maintenance;

namespace Ellenia.Core.Services.Model
{
    public interface IDatabaseService
    {
        void BackupData(bool force, string path, string defaultPath);

        void RestoreDatabase(string backupFile, string[] archiveFiles, string path);

        void DropDatabase();

        void RepairDatabaseConnection();

        string GetDatabaseVersion();

        DatabaseInfo CheckDatabase(System.Version version, bool isDemo);

        void RebuildIndexes();

        void ArchiveDatabase(string path, string defaultPath);

        void ValidateArchiveDatabase();
    }
}
