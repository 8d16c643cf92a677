-- Payments of purchases (redemptions and cancellations) with their contract and customer.
-- ProlongateAmount is the amount of the repurchase term made with the payment; Total is the
-- advance returned plus the gross withdrawal.
CREATE OR REPLACE VIEW PurchasePaymentView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       pp.PaymentNo,
       c.ContractNo,
       coalesce(e.IdContract, 0) AS IdContract,
       pp.PaymentForm,
       e.Date,
       coalesce(c.IdCustomer, 0) AS IdCustomer,
       cu.Name AS CustomerName,
       cu.Nip AS CustomerNip,
       CASE WHEN a.IDAddress IS NULL THEN NULL ELSE concat(a.City, ', ', a.Street, ' ', a.Number) END AS CustomerAddress,
       pp.IsCancelation,
       coalesce(rt.Amount, 0) AS ProlongateAmount,
       pp.Advance,
       pp.WithdrawalNet,
       pp.WithdrawalVat,
       pp.WithdrawalVatRate,
       pp.WithdrawalNet + pp.WithdrawalVat AS WithdrawalGross,
       pp.Advance + pp.WithdrawalNet + pp.WithdrawalVat AS Total,
       e.Balance
FROM PurchasePayments pp
JOIN Events e ON e.IDEvent = pp.IDEvent
LEFT JOIN Contracts c ON c.IDEvent = e.IdContract
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
LEFT JOIN Addresses a ON a.IDAddress = cu.IDAddress
LEFT JOIN LATERAL (SELECT x.Amount FROM RepurchaseTerms x WHERE x.IdRelatedPayment = pp.IDEvent ORDER BY x.IDEvent LIMIT 1) rt ON true
