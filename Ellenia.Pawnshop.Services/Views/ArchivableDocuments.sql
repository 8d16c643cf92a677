-- The documents whose contents ArchiveData moves to the archive database: those attached to the
-- events of contracts closed (paid off 5, cancelled 6, redeemed 7, settled 10, or with every
-- thing sold) more than a year ago, and to the issues (store receipts) of more than a year ago.
CREATE OR REPLACE VIEW ArchivableDocuments AS
SELECT ed.IdDocument AS IDDocument
FROM EventDocuments ed
JOIN Events e ON e.IDEvent = ed.IdEvent
JOIN Contracts c ON c.IDEvent = e.IdContract
WHERE (c.Status IN (5, 6, 7, 10) OR c.Sold)
  AND c.StatusDate < current_date - interval '1 year'
UNION
SELECT sd.IdDocument
FROM StoreDocuments sd
JOIN StoreReceipts sr ON sr.IDReceipt = sd.IdReceipt
WHERE sr.Date < current_date - interval '1 year'
