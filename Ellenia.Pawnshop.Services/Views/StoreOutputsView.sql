-- Things going out of the store, one row per issue item (the store receipt's DocType) or sale
-- (DocType 4, issue of goods); Id is the event's. Customer is the buyer of a sale.
CREATE OR REPLACE VIEW StoreOutputsView AS
SELECT m.Id,
       m.DocType,
       m.IdCompany,
       m.IdDestinationPoint,
       t.Description,
       m.Quantity,
       t.Unit,
       m.Amount,
       round(m.Quantity * m.Amount, 2) AS TotalAmount,
       m.DocumentNo,
       m.Date,
       cu.Name AS Customer,
       m.ExternalNo,
       m.ToPoint
FROM (SELECT ri.IDEvent AS Id, sr.DocType, e.IdCompany, sr.IdDestinationPoint, ri.IdThing, ri.Quantity, ri.Amount,
             sr.ReceiptNo AS DocumentNo, e.Date, CAST(NULL AS int) AS IdCustomer, sr.ExternalNo, sr.ToPoint
      FROM StoreReceiptItems ri
      JOIN Events e ON e.IDEvent = ri.IDEvent
      JOIN StoreReceipts sr ON sr.IDReceipt = ri.IdReceipt
      UNION ALL
      SELECT s.IDEvent, 4, e.IdCompany, NULL, s.IdThing, s.Quantity, s.Amount,
             i.InvoiceNo, e.Date, i.IdCustomer, NULL, NULL
      FROM Sales s
      JOIN Events e ON e.IDEvent = s.IDEvent
      LEFT JOIN Invoices i ON i.IDInvoice = s.IdInvoice) m
JOIN Things t ON t.IDThing = m.IdThing
LEFT JOIN Customers cu ON cu.IDCustomer = m.IdCustomer
