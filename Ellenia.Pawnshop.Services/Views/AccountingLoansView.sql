-- The loan register for accounting, one row per operation on a loan: the loan itself (Loans),
-- its payments (the costs, net and VAT), the sales of its things (takeover value, sale and margin)
-- and the refunds of surpluses. Shift (corrections of costs) has no source and stays empty.
CREATE OR REPLACE VIEW AccountingLoansView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       c.IdCustomer,
       e.Date,
       e.RegDescription AS Description,
       coalesce(k.ContractNo, p.PaymentNo, i.InvoiceNo, r.RefundNo) AS DocumentNo,
       l.Amount AS Loans,
       p.InterestNet,
       p.InterestVat,
       p.InitialFeeNet,
       p.InitialFeeVat,
       p.ChargesNet,
       p.ChargesVat,
       p.FixedCostsNet,
       p.FixedCostsVat,
       p.LatePaymentFeeNet,
       p.LatePaymentFeeVat,
       CAST(NULL AS numeric) AS ShiftNet,
       CAST(NULL AS numeric) AS ShiftVat,
       CASE WHEN s.IDEvent IS NOT NULL THEN round(s.Quantity * coalesce(th.AlienationValue, 0), 2) END AS Alienation,
       CASE WHEN s.IDEvent IS NOT NULL THEN round(s.Quantity * s.Amount, 2) END AS Sales,
       s.Profit - s.Vat AS ProfitNet,
       s.Vat AS ProfitVat,
       r.Surplus,
       r.SurplusFee,
       r.Amount AS Refund
FROM Events e
JOIN Contracts c ON c.IDEvent = e.IdContract AND c.ContractType = 1
LEFT JOIN Contracts k ON k.IDEvent = e.IDEvent
LEFT JOIN Loans l ON l.IDEvent = e.IDEvent
LEFT JOIN Payments p ON p.IDEvent = e.IDEvent
LEFT JOIN Sales s ON s.IDEvent = e.IDEvent
LEFT JOIN Things th ON th.IDThing = s.IdThing
LEFT JOIN Invoices i ON i.IDInvoice = s.IdInvoice
LEFT JOIN Refunds r ON r.IDEvent = e.IDEvent
WHERE l.IDEvent IS NOT NULL OR p.IDEvent IS NOT NULL OR s.IDEvent IS NOT NULL OR r.IDEvent IS NOT NULL
