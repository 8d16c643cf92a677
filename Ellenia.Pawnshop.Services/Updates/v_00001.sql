-- The first update: the register of applied updates and the routines DatabaseManager calls
-- (CALL RebuildIndexes(), SELECT GetArchiveName(...), CALL ArchiveData(...)).
-- The archive database is a separate database (<database>Archive), so the archive routines reach
-- it through dblink.
CREATE EXTENSION IF NOT EXISTS dblink
GO
-- IDUpdate holds a script name (v_00001) or a view marker VIEWS_<version>_<guid>.
CREATE TABLE Updates (
    IDUpdate varchar(100) NOT NULL PRIMARY KEY,
    Date timestamp NOT NULL,
    AppVersion varchar(50) NULL,
    Command text NULL
)
GO
-- Rebuilds the indexes of every table of the schema and refreshes its statistics.
CREATE OR REPLACE PROCEDURE RebuildIndexes()
LANGUAGE plpgsql
AS $$
DECLARE
    item record;
BEGIN
    FOR item IN SELECT tablename FROM pg_tables WHERE schemaname = current_schema() LOOP
        EXECUTE format('REINDEX TABLE %I', item.tablename);
        EXECUTE format('ANALYZE %I', item.tablename);
    END LOOP;
END
$$
GO
-- The archive database that ArchiveData fills: the archive base itself (<database>Archive), the
-- one ValidateArchiveData checks. Its backup is written as .arc, the name the restore dialog
-- takes, and RestoreBackup restores a .arc file to it.
CREATE OR REPLACE FUNCTION GetArchiveName(archive_base text) RETURNS text
LANGUAGE sql
AS $$
    SELECT archive_base
$$
GO
-- Moves the contents of the documents named by the view ArchivableDocuments into the Documents
-- table of the archive database (which DatabaseManager has created); the row stays here with Data
-- empty, and GetDocument reads the contents back through ArchivedDocumentData.
CREATE OR REPLACE PROCEDURE ArchiveData(archive text)
LANGUAGE plpgsql
AS $$
DECLARE
    item record;
BEGIN
    PERFORM dblink_connect('archive', format('dbname=%s user=%s', archive, current_user));
    FOR item IN SELECT IDDocument, Type, Title, Data FROM Documents
                WHERE Data IS NOT NULL AND IDDocument IN (SELECT IDDocument FROM ArchivableDocuments) LOOP
        PERFORM dblink_exec('archive', format(
            'INSERT INTO Documents (IDDocument, Type, Title, Data) VALUES (%s, %L, %L, %L) '
            'ON CONFLICT (IDDocument) DO UPDATE SET Type = EXCLUDED.Type, Title = EXCLUDED.Title, Data = EXCLUDED.Data',
            item.IDDocument, coalesce(item.Type, 'docx'), coalesce(item.Title, ''), item.Data));
        UPDATE Documents SET Data = NULL WHERE IDDocument = item.IDDocument;
    END LOOP;
    PERFORM dblink_disconnect('archive');
END
$$
GO
-- The contents of an archived document, looked up in the archive databases of this database.
CREATE OR REPLACE FUNCTION ArchivedDocumentData(id_document int) RETURNS bytea
LANGUAGE plpgsql
AS $$
DECLARE
    archive record;
    result bytea;
BEGIN
    FOR archive IN SELECT datname FROM pg_database
                   WHERE starts_with(datname, current_database() || 'Archive') ORDER BY datname LOOP
        SELECT t.data INTO result
        FROM dblink(format('dbname=%s user=%s', archive.datname, current_user),
                    format('SELECT Data FROM Documents WHERE IDDocument = %s', id_document)) AS t(data bytea);
        IF result IS NOT NULL THEN
            RETURN result;
        END IF;
    END LOOP;
    RETURN NULL;
END
$$
