-- Internal receipts of things (the precious-metals summary receipt, numbered 0000/00/0000000/,
-- left out): GrossValue is the receipt's amount, NetValue the net purchase value of its things.
CREATE OR REPLACE VIEW InternalView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       co.Symbol,
       c.ContractNo,
       e.Date,
       c.ContractSubType,
       c.Sold,
       it.ExternalNo,
       it.FromPoint,
       coalesce(th.NetValue, 0) AS NetValue,
       it.Amount AS GrossValue,
       th.Things,
       coalesce(th.ThingType, 0) AS ThingType
FROM Internals it
JOIN Contracts c ON c.IDEvent = it.IDEvent
JOIN Events e ON e.IDEvent = it.IDEvent
LEFT JOIN Companies co ON co.IDCompany = e.IdCompany
LEFT JOIN (SELECT t.IdContract,
                  sum(round(t.Quantity * coalesce(t.NetValue, t.AlienationValue, 0), 2)) AS NetValue,
                  string_agg(t.Description, ', ' ORDER BY t.IDThing) AS Things,
                  max(t.Type) AS ThingType
           FROM Things t
           GROUP BY t.IdContract) th ON th.IdContract = it.IDEvent
WHERE c.ContractNo IS DISTINCT FROM '0000/00/0000000/'
