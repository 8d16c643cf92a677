-- The sales register for accounting, one row per sold thing: the contract the thing came with
-- (Customer1) and the buyer of the invoice (Customer2), the takeover value, the sale and the
-- margin split into net and VAT. SaleReverted is the sale value of a correction's rows; NetValue
-- the net purchase value of the quantity sold.
CREATE OR REPLACE VIEW AccountingSalesView AS
SELECT s.IDEvent AS Id,
       e.IdCompany,
       coalesce(c.IdCustomer, 0) AS IdCustomer1,
       coalesce(i.IdCustomer, 0) AS IdCustomer2,
       th.IDThing AS IdThing,
       e.Date,
       e.RegDescription AS Description,
       i.InvoiceNo,
       coalesce(s.ContractNo, c.ContractNo) AS ContractNo,
       coalesce(i.DocType, 0) AS DocType,
       coalesce(i.Type, 0) AS Type,
       coalesce(c.ContractType, 0) AS ContractType,
       coalesce(c.ContractSubType, 0) AS ContractSubType,
       th.Description AS ThingDescription,
       ce.Date AS ContractDate,
       coalesce(s.FiscalReceiptNo, i.FiscalReceiptNo) AS FiscalReceiptNo,
       i.GTU,
       i.OT,
       cu1.Name AS Customer1,
       CASE WHEN a1.IDAddress IS NULL THEN NULL ELSE concat(a1.City, ', ', a1.Street, ' ', a1.Number) END AS Address1,
       cu2.Name AS Customer2,
       CASE WHEN a2.IDAddress IS NULL THEN NULL ELSE concat(a2.City, ', ', a2.Street, ' ', a2.Number) END AS Address2,
       round(s.Quantity * coalesce(th.AlienationValue, 0), 2) AS Alienation,
       s.Profit AS ProfitSale,
       s.Profit,
       s.Profit - s.Vat AS ProfitNet,
       s.Vat AS ProfitVat,
       round(s.Quantity * s.Amount, 2) AS Sale,
       round(s.Quantity * s.Amount, 2) - s.Vat AS SaleNet,
       s.Vat AS SaleVat,
       CASE WHEN i.IdParent IS NULL THEN 0 ELSE round(s.Quantity * s.Amount, 2) END AS SaleReverted,
       round(s.Quantity * th.NetValue, 2) AS NetValue,
       s.VatRate,
       th.Type AS ThingType,
       it.ExternalNo,
       it.FromPoint
FROM Sales s
JOIN Events e ON e.IDEvent = s.IDEvent
JOIN Things th ON th.IDThing = s.IdThing
LEFT JOIN Contracts c ON c.IDEvent = th.IdContract
LEFT JOIN Events ce ON ce.IDEvent = c.IDEvent
LEFT JOIN Internals it ON it.IDEvent = c.IDEvent
LEFT JOIN Invoices i ON i.IDInvoice = s.IdInvoice
LEFT JOIN Customers cu1 ON cu1.IDCustomer = c.IdCustomer
LEFT JOIN Addresses a1 ON a1.IDAddress = cu1.IDAddress
LEFT JOIN Customers cu2 ON cu2.IDCustomer = i.IdCustomer
LEFT JOIN Addresses a2 ON a2.IDAddress = cu2.IDAddress
