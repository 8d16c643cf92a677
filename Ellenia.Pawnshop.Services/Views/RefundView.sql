-- Refunds of surpluses after the sale of a loan's things. SaleToSettle is the part of the sale
-- not yet settled; Refund is the amount paid back.
CREATE OR REPLACE VIEW RefundView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       e.IdContract,
       e.Date,
       r.RefundNo,
       r.PaymentForm,
       ce.Date AS ContractDate,
       c.ContractNo,
       cu.Name AS Customer,
       r.LoanArrears,
       r.Sale,
       r.SaleSettled,
       r.Sale - r.SaleSettled AS SaleToSettle,
       r.Surplus,
       r.SurplusFee,
       r.Amount AS Refund,
       e.Balance
FROM Refunds r
JOIN Events e ON e.IDEvent = r.IDEvent
LEFT JOIN Contracts c ON c.IDEvent = e.IdContract
LEFT JOIN Events ce ON ce.IDEvent = c.IDEvent
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
