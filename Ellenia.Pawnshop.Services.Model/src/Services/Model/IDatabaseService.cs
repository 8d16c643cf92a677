/*
 * Contract for database upkeep: backup, restore, archive, drop, rebuilding indexes, repairing the
 * connection, and checking the version.
 */
using System;

namespace Ellenia.Pawnshop.Services.Model {
  public interface IDatabaseService {
    void BackupData(bool force, string path, string defaultPath);
    void RestoreDatabase(string backupFile,string archiveFile, string path);
    void DropDatabase();
    void RepairDatabaseConnection();
    string GetDatabaseVersion();
    DateTime CheckDatabase(Version version);
    void RebuildIndexes();
    void ArchiveDatabase(string path, string defaultPath);
  }
}
