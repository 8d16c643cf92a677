-- Things taken into the store, one row per thing (Id is the thing's): bought (purchases, DocType
-- 3, receipt of goods) or received internally (the internal receipt's DocType; 5 for a transfer
-- from another point, named by FromPoint). The precious-metals summary receipt is left out.
CREATE OR REPLACE VIEW StoreInputsView AS
SELECT t.IDThing AS Id,
       t.IdContract,
       c.IdCustomer,
       c.ContractType,
       c.ContractSubType,
       e.UserSymbol,
       coalesce(it.DocType, 3) AS DocType,
       e.IdCompany,
       (SELECT min(co.IDCompany) FROM Companies co WHERE co.Symbol = it.FromPoint) AS IdSourcePoint,
       t.Description,
       t.Quantity,
       t.Unit,
       coalesce(t.AlienationValue, t.EstimatedValue) AS Amount,
       round(t.Quantity * coalesce(t.AlienationValue, t.EstimatedValue), 2) AS TotalAmount,
       c.ContractNo,
       it.ExternalNo,
       e.Date,
       cu.Name AS Customer,
       it.FromPoint
FROM Things t
JOIN Contracts c ON c.IDEvent = t.IdContract
JOIN Events e ON e.IDEvent = t.IdContract
LEFT JOIN Internals it ON it.IDEvent = t.IdContract
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
WHERE c.ContractType IN (2, 3) AND c.ContractNo IS DISTINCT FROM '0000/00/0000000/'
