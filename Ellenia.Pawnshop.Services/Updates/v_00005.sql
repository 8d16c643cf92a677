-- Archiving with the pawnshop tables: ArchiveData now also moves the pictures of things named by
-- the view ArchivablePictures into the Pictures table of the archive database (the row stays
-- here with Body empty), and ArchivedPictureData reads such a picture back for the named query
-- GetPicture.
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
    FOR item IN SELECT IDPicture, Body FROM Pictures
                WHERE Body IS NOT NULL AND IDPicture IN (SELECT IDPicture FROM ArchivablePictures) LOOP
        PERFORM dblink_exec('archive', format(
            'INSERT INTO Pictures (IDPicture, Body) VALUES (%s, %L) '
            'ON CONFLICT (IDPicture) DO UPDATE SET Body = EXCLUDED.Body',
            item.IDPicture, item.Body));
        UPDATE Pictures SET Body = NULL WHERE IDPicture = item.IDPicture;
    END LOOP;
    PERFORM dblink_disconnect('archive');
END
$$
GO
-- The body of an archived picture, looked up in the archive databases of this database.
CREATE OR REPLACE FUNCTION ArchivedPictureData(id_picture int) RETURNS bytea
LANGUAGE plpgsql
AS $$
DECLARE
    archive record;
    result bytea;
BEGIN
    FOR archive IN SELECT datname FROM pg_database
                   WHERE starts_with(datname, current_database() || 'Archive') ORDER BY datname LOOP
        SELECT t.body INTO result
        FROM dblink(format('dbname=%s user=%s', archive.datname, current_user),
                    format('SELECT Body FROM Pictures WHERE IDPicture = %s', id_picture)) AS t(body bytea);
        IF result IS NOT NULL THEN
            RETURN result;
        END IF;
    END LOOP;
    RETURN NULL;
END
$$
