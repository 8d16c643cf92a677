-- Loan payments with their contract and customer. The gross amounts are net plus VAT; TotalCosts
-- is the gross of all costs and Total adds the repaid loan. IsProlongate marks a payment made with
-- a prolongation, ProlongateAmount is that prolongation's amount. Type is the subtype of the
-- payment's scheme.
CREATE OR REPLACE VIEW PaymentView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       p.PaymentNo,
       c.ContractNo,
       coalesce(sc.SubType, 0) AS Type,
       coalesce(e.IdContract, 0) AS IdContract,
       p.PaymentForm,
       e.Date,
       coalesce(c.IdCustomer, 0) AS IdCustomer,
       cu.Name AS CustomerName,
       cu.Nip AS CustomerNip,
       CASE WHEN a.IDAddress IS NULL THEN NULL ELSE concat(a.City, ', ', a.Street, ' ', a.Number) END AS CustomerAddress,
       p.Loan,
       p.InterestNet + p.InterestVat AS InterestGross,
       p.InterestNet,
       p.InterestVat,
       p.InterestVatRate,
       p.InitialFeeNet + p.InitialFeeVat AS InitialFeeGross,
       p.InitialFeeNet,
       p.InitialFeeVat,
       p.InitialFeeVatRate,
       p.ChargesNet + p.ChargesVat AS ChargesGross,
       p.ChargesNet,
       p.ChargesVat,
       p.ChargesVatRate,
       p.FixedCostsNet + p.FixedCostsVat AS FixedCostsGross,
       p.FixedCostsNet,
       p.FixedCostsVat,
       p.FixedCostsVatRate,
       p.LatePaymentFeeNet + p.LatePaymentFeeVat AS LatePaymentFeeGross,
       p.LatePaymentFeeNet,
       p.LatePaymentFeeVat,
       p.LatePaymentFeeVatRate,
       p.InterestNet + p.InterestVat + p.InitialFeeNet + p.InitialFeeVat + p.ChargesNet + p.ChargesVat
           + p.FixedCostsNet + p.FixedCostsVat + p.LatePaymentFeeNet + p.LatePaymentFeeVat AS TotalCosts,
       p.Loan + p.InterestNet + p.InterestVat + p.InitialFeeNet + p.InitialFeeVat + p.ChargesNet + p.ChargesVat
           + p.FixedCostsNet + p.FixedCostsVat + p.LatePaymentFeeNet + p.LatePaymentFeeVat AS Total,
       p.InterestVat + p.InitialFeeVat + p.ChargesVat + p.FixedCostsVat + p.LatePaymentFeeVat AS TotalVat,
       e.Balance,
       (pr.IDEvent IS NOT NULL) AS IsProlongate,
       coalesce(pr.Amount, 0) AS ProlongateAmount
FROM Payments p
JOIN Events e ON e.IDEvent = p.IDEvent
LEFT JOIN Contracts c ON c.IDEvent = e.IdContract
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
LEFT JOIN Addresses a ON a.IDAddress = cu.IDAddress
LEFT JOIN Schemes sc ON sc.IDScheme = e.IdSchema
LEFT JOIN LATERAL (SELECT x.IDEvent, x.Amount FROM Prolongates x WHERE x.IdRelatedPayment = p.IDEvent ORDER BY x.IDEvent LIMIT 1) pr ON true
