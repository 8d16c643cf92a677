-- The documents attached to events (Type 1, IdEvent the event's id) and to store receipts
-- (Type 2, IdEvent the receipt's id), with their titles.
CREATE OR REPLACE VIEW DocumentView AS
SELECT 1 AS Type,
       ed.IdEvent,
       ed.IdDocument,
       d.Title
FROM EventDocuments ed
JOIN Documents d ON d.IDDocument = ed.IdDocument
UNION ALL
SELECT 2,
       sd.IdReceipt,
       sd.IdDocument,
       d.Title
FROM StoreDocuments sd
JOIN Documents d ON d.IDDocument = sd.IdDocument
