-- The operations of each employee (UserSymbol) by point and day: contracts made, payments taken
-- and things sold, each amount in the column of its kind (null in the others, so that counting a
-- column counts the operations of its kind). Id is the event's id. The precious-metals summary
-- receipt (numbered 0000/00/0000000/) is left out.
CREATE OR REPLACE VIEW EmployeeSettlementView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       coalesce(e.UserSymbol, '') AS UserSymbol,
       e.Date,
       l.Amount AS LoanAmount,
       pu.Amount AS PurchaseAmount,
       it.Amount AS InternalAmount,
       CASE WHEN p.IDEvent IS NOT NULL THEN e.Balance END AS LoanPaymentAmount,
       CASE WHEN pp.IDEvent IS NOT NULL THEN e.Balance END AS PurchasePaymentAmount,
       CASE WHEN s.IDEvent IS NOT NULL AND c.ContractType = 1 THEN round(s.Quantity * s.Amount, 2) END AS LoanSaleAmount,
       CASE WHEN s.IDEvent IS NOT NULL AND c.ContractType = 2 THEN round(s.Quantity * s.Amount, 2) END AS PurchaseSaleAmount,
       CASE WHEN s.IDEvent IS NOT NULL AND c.ContractType = 3 THEN round(s.Quantity * s.Amount, 2) END AS InternalSaleAmount
FROM Events e
LEFT JOIN Loans l ON l.IDEvent = e.IDEvent
LEFT JOIN Purchases pu ON pu.IDEvent = e.IDEvent
LEFT JOIN Internals it ON it.IDEvent = e.IDEvent
LEFT JOIN Payments p ON p.IDEvent = e.IDEvent
LEFT JOIN PurchasePayments pp ON pp.IDEvent = e.IDEvent
LEFT JOIN Sales s ON s.IDEvent = e.IDEvent
LEFT JOIN Things th ON th.IDThing = s.IdThing
LEFT JOIN Contracts c ON c.IDEvent = th.IdContract
LEFT JOIN Contracts k ON k.IDEvent = it.IDEvent
WHERE (l.IDEvent IS NOT NULL OR pu.IDEvent IS NOT NULL OR it.IDEvent IS NOT NULL OR p.IDEvent IS NOT NULL
       OR pp.IDEvent IS NOT NULL OR s.IDEvent IS NOT NULL)
  AND k.ContractNo IS DISTINCT FROM '0000/00/0000000/'
