-- The documents whose contents ArchiveData moves to the archive database. The core tables say
-- nothing about a document's age, so none are named here; the pawnshop's views replace this list.
CREATE OR REPLACE VIEW ArchivableDocuments AS
SELECT IDDocument
FROM Documents
WHERE false
