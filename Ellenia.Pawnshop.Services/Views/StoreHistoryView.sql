-- What became of the things: one row per sale (IdInvoice) or issue (IdReceipt) of a thing, with
-- its contract, its takeover (AlienationValue per unit, AlienationTotalValue for the quantity) and
-- the sale (SaleValue per unit, SaleTotalValue, Profit; for an issue the profit is the value
-- issued less the takeover value). Customer1 is the customer of the contract, Customer2 the buyer.
-- The history's filters: IdSchema, the scheme of the sale or issue; SaleType, PaymentForm and
-- Delivery, those of the invoice (SaleType its VAT kind); ContractSubType, the type of the loan or
-- purchase, else the contract's own (a goods receipt's kind of goods).
CREATE OR REPLACE VIEW StoreHistoryView AS
SELECT m.Id,
       m.IdCompany,
       t.IdStore,
       t.IDThing AS IdThing,
       t.IdContract,
       m.IdInvoice,
       m.IdReceipt,
       c.ContractNo,
       ce.Date AS ContractDate,
       ce.Description AS ContractInfo,
       m.DocumentNo,
       i.RelatedInvoiceNo,
       (i.IdParent IS NOT NULL) AS IsCorrection,
       t.Description,
       t.MoreDescription,
       t.Identifier,
       t.Category,
       tc.IdParent AS CategoryParent,
       tc.Description AS CategoryDescription,
       t.Trial,
       t.Unit,
       m.Quantity,
       t.Parameters,
       t.IdMark,
       t.Status,
       al.Date AS AlienationDate,
       t.AlienationValue,
       round(m.Quantity * t.AlienationValue, 2) AS AlienationTotalValue,
       m.Date AS SaleDate,
       m.Amount AS SaleValue,
       round(m.Quantity * m.Amount, 2) AS SaleTotalValue,
       coalesce(m.Profit, round(m.Quantity * m.Amount, 2) - round(m.Quantity * coalesce(t.AlienationValue, 0), 2)) AS Profit,
       cu1.Name AS Customer1,
       CASE WHEN a1.IDAddress IS NULL THEN NULL ELSE concat(a1.City, ', ', a1.Street, ' ', a1.Number) END AS Address1,
       cu2.Name AS Customer2,
       CASE WHEN a2.IDAddress IS NULL THEN NULL ELSE concat(a2.City, ', ', a2.Street, ' ', a2.Number) END AS Address2,
       CAST(m.LoyaltyCardId AS text) AS LoyaltyCard,
       coalesce(m.FiscalReceiptNo, i.FiscalReceiptNo) AS FiscalReceiptNo,
       i.GTU,
       i.OT,
       t.Barcode,
       m.IdSchema,
       i.Type AS SaleType,
       c.ContractType,
       coalesce(l.Type, p.Type, c.ContractSubType) AS ContractSubType,
       i.PaymentForm,
       i.Delivery
FROM (SELECT s.IDEvent AS Id, e.IdCompany, s.IdThing, s.IdInvoice, CAST(NULL AS int) AS IdReceipt, i.InvoiceNo AS DocumentNo,
             s.Quantity, s.Amount, s.Profit, e.Date, s.LoyaltyCardId, s.FiscalReceiptNo, e.IdSchema
      FROM Sales s
      JOIN Events e ON e.IDEvent = s.IDEvent
      LEFT JOIN Invoices i ON i.IDInvoice = s.IdInvoice
      UNION ALL
      SELECT ri.IDEvent, e.IdCompany, ri.IdThing, NULL, ri.IdReceipt, sr.ReceiptNo,
             ri.Quantity, ri.Amount, NULL, e.Date, NULL, NULL, e.IdSchema
      FROM StoreReceiptItems ri
      JOIN Events e ON e.IDEvent = ri.IDEvent
      LEFT JOIN StoreReceipts sr ON sr.IDReceipt = ri.IdReceipt) m
JOIN Things t ON t.IDThing = m.IdThing
JOIN Contracts c ON c.IDEvent = t.IdContract
JOIN Events ce ON ce.IDEvent = c.IDEvent
LEFT JOIN Loans l ON l.IDEvent = c.IDEvent
LEFT JOIN Purchases p ON p.IDEvent = c.IDEvent
LEFT JOIN Invoices i ON i.IDInvoice = m.IdInvoice
LEFT JOIN ThingCategories tc ON tc.IDCategory = t.Category
LEFT JOIN Events al ON al.IDEvent = t.IdAlienation
LEFT JOIN Customers cu1 ON cu1.IDCustomer = c.IdCustomer
LEFT JOIN Addresses a1 ON a1.IDAddress = cu1.IDAddress
LEFT JOIN Customers cu2 ON cu2.IDCustomer = i.IdCustomer
LEFT JOIN Addresses a2 ON a2.IDAddress = cu2.IDAddress
