-- The sales of an invoice, one row per sold thing: Alienation is the takeover value of the
-- quantity sold, Sale its gross sale value.
CREATE OR REPLACE VIEW InvoiceItemView AS
SELECT s.IDEvent AS Id,
       coalesce(s.IdInvoice, 0) AS IdInvoice,
       coalesce(e.IdContract, 0) AS IDContract,
       coalesce(s.ContractNo, c.ContractNo) AS ContractNo,
       th.Description,
       th.Category,
       th.Unit,
       s.Quantity,
       round(s.Quantity * coalesce(th.AlienationValue, 0), 2) AS Alienation,
       round(s.Quantity * s.Amount, 2) AS Sale,
       s.Profit,
       s.Vat,
       s.VatRate
FROM Sales s
JOIN Events e ON e.IDEvent = s.IDEvent
JOIN Things th ON th.IDThing = s.IdThing
LEFT JOIN Contracts c ON c.IDEvent = th.IdContract
