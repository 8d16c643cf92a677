-- Movements of precious metals (store 2): receipts of things (Type 1), sales (2) and issues (3),
-- one row per event and thing. ReferenceQuantity is the quantity converted to the category's
-- reference fineness.
CREATE OR REPLACE VIEW PreciousMetalsItemView AS
SELECT m.IdEvent,
       t.IDThing AS IdThing,
       m.IdCompany,
       m.Date,
       t.Description,
       m.Type,
       m.IdDocument,
       m.DocumentNo,
       m.Quantity,
       coalesce(t.AlienationValue, 0) AS Value,
       round(m.Quantity * coalesce(t.AlienationValue, 0), 2) AS TotalValue,
       t.Category,
       tc.Description AS CategoryDescription,
       coalesce(t.Trial, 0) AS Trial,
       t.Unit,
       coalesce(tc.ReferenceTrial, 0) AS ReferenceTrial,
       CASE WHEN coalesce(tc.ReferenceTrial, 0) > 0 THEN CAST(round(m.Quantity * coalesce(t.Trial, 0) / tc.ReferenceTrial) AS int) ELSE 0 END AS ReferenceQuantity
FROM (SELECT e.IDEvent AS IdEvent, th.IDThing AS IdThing, e.IdCompany, e.Date, 1 AS Type, e.IDEvent AS IdDocument, c.ContractNo AS DocumentNo, th.Quantity
      FROM Things th
      JOIN Contracts c ON c.IDEvent = th.IdContract
      JOIN Events e ON e.IDEvent = c.IDEvent
      WHERE c.ContractNo IS DISTINCT FROM '0000/00/0000000/'
      UNION ALL
      SELECT e.IDEvent, s.IdThing, e.IdCompany, e.Date, 2, coalesce(s.IdInvoice, 0), i.InvoiceNo, s.Quantity
      FROM Sales s
      JOIN Events e ON e.IDEvent = s.IDEvent
      LEFT JOIN Invoices i ON i.IDInvoice = s.IdInvoice
      UNION ALL
      SELECT e.IDEvent, ri.IdThing, e.IdCompany, e.Date, 3, coalesce(ri.IdReceipt, 0), sr.ReceiptNo, ri.Quantity
      FROM StoreReceiptItems ri
      JOIN Events e ON e.IDEvent = ri.IDEvent
      LEFT JOIN StoreReceipts sr ON sr.IDReceipt = ri.IdReceipt) m
JOIN Things t ON t.IDThing = m.IdThing
LEFT JOIN ThingCategories tc ON tc.IDCategory = t.Category
WHERE t.IdStore = 2
