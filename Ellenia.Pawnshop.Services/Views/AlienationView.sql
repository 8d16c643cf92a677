-- Things taken over (alienated), one row per thing (Id is the thing's), with the contract and its
-- customer. ContractInfo is the contract's description.
CREATE OR REPLACE VIEW AlienationView AS
SELECT t.IDThing AS Id,
       e.IdCompany,
       t.IdContract,
       c.ContractNo,
       e.Date AS ContractDate,
       al.Date AS AlienationDate,
       t.AlienationValue,
       t.Quantity,
       t.Unit,
       round(t.Quantity * t.AlienationValue, 2) AS AlienationTotalValue,
       t.Description,
       t.Category,
       tc.IdParent AS CategoryParent,
       tc.Description AS CategoryDescription,
       c.IdCustomer,
       cu.Name AS Customer,
       CASE WHEN a.IDAddress IS NULL THEN NULL ELSE concat(a.City, ', ', a.Street, ' ', a.Number) END AS CustomerAddress,
       e.Description AS ContractInfo,
       c.ContractType,
       c.ContractSubType,
       t.Type AS ThingType,
       coalesce(t.IdMark, 0) AS IdMark
FROM Things t
JOIN Events al ON al.IDEvent = t.IdAlienation
JOIN Contracts c ON c.IDEvent = t.IdContract
JOIN Events e ON e.IDEvent = t.IdContract
LEFT JOIN ThingCategories tc ON tc.IDCategory = t.Category
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
LEFT JOIN Addresses a ON a.IDAddress = cu.IDAddress
