-- Movements of things into and out of the store, for the inventory on a day: for each thing one
-- row of its intake (OutQuantity 0, no OutDate) and one row per sale or issue of it (OutDate,
-- IdOutEvent, OutQuantity); the services sum the outs up to the day and keep the things with
-- stock left. Id is unique per row (the intake row takes the thing's id negated).
CREATE OR REPLACE VIEW InventoryView AS
SELECT o.Id,
       t.IDThing AS IdThing,
       t.IdContract,
       e.IdCompany,
       t.IdStore,
       c.ContractNo,
       c.ContractType,
       coalesce(l.Type, 0) AS LoanType,
       coalesce(pu.Type, 0) AS PurchaseType,
       cu.Name AS Customer,
       CASE WHEN a.IDAddress IS NULL THEN NULL ELSE concat(a.City, ', ', a.Street, ' ', a.Number) END AS Address,
       t.Description,
       t.Category,
       tc.IdParent AS CategoryParent,
       tc.Description AS CategoryDescription,
       t.Type,
       t.Unit,
       t.Status,
       t.Mark,
       t.IdMark,
       t.Parameters,
       t.Barcode,
       e.UserSymbol,
       e.Date AS InDate,
       o.OutDate,
       o.IdOutEvent,
       t.Quantity AS InQuantity,
       o.OutQuantity,
       al.Date AS AlienationDate,
       t.EstimatedValue,
       t.AlienationValue
FROM Things t
JOIN Contracts c ON c.IDEvent = t.IdContract
JOIN Events e ON e.IDEvent = t.IdContract
LEFT JOIN Loans l ON l.IDEvent = t.IdContract
LEFT JOIN Purchases pu ON pu.IDEvent = t.IdContract
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
LEFT JOIN Addresses a ON a.IDAddress = cu.IDAddress
LEFT JOIN ThingCategories tc ON tc.IDCategory = t.Category
LEFT JOIN Events al ON al.IDEvent = t.IdAlienation
JOIN LATERAL (SELECT -t.IDThing AS Id, CAST(NULL AS timestamp) AS OutDate, CAST(NULL AS int) AS IdOutEvent, CAST(0 AS numeric) AS OutQuantity
              UNION ALL
              SELECT x.IDEvent, x.Date, x.IDEvent, s.Quantity FROM Sales s JOIN Events x ON x.IDEvent = s.IDEvent WHERE s.IdThing = t.IDThing
              UNION ALL
              SELECT x.IDEvent, x.Date, x.IDEvent, ri.Quantity FROM StoreReceiptItems ri JOIN Events x ON x.IDEvent = ri.IDEvent WHERE ri.IdThing = t.IDThing) o ON true
