-- Transfers to another point (store receipts of DocType 6, MM out) that the receiving point has
-- not taken in yet by an internal receipt (Internals.IdReceipt). Symbol is the sending point's.
CREATE OR REPLACE VIEW StoreReceiptsToUseView AS
SELECT sr.IDReceipt AS Id,
       sr.IdCompany,
       sr.IdStore,
       sr.ReceiptNo,
       co.Symbol,
       sr.IdDestinationPoint
FROM StoreReceipts sr
LEFT JOIN Companies co ON co.IDCompany = sr.IdCompany
WHERE sr.DocType = 6
  AND NOT EXISTS (SELECT 1 FROM Internals it WHERE it.IdReceipt = sr.IDReceipt)
