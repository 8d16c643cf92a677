-- The cash register: every event that moves cash (contracts, payments, refunds, sales, cash
-- supplements and expenses) and the cash balances. Balance is the event's own cash movement (for
-- a balance row the balance itself; EventsViewLoader adds the running balance); the amount
-- columns split it by kind and stay null for the other kinds. PaymentCosts is the costs part of a
-- payment, counted in neither direction. The precious-metals summary receipt (numbered
-- 0000/00/0000000/) is no operation and is left out.
CREATE OR REPLACE VIEW EventView AS
SELECT e.IDEvent AS Id,
       e.Date,
       e.IdCompany,
       coalesce(c.IdCustomer, 0) AS IdCustomer,
       e.IdContract,
       (b.IDEvent IS NOT NULL) AS IsBalance,
       (e.Balance > 0) AS IsIncome,
       (e.Balance <> 0 OR b.IDEvent IS NOT NULL) AS IsFinancial,
       coalesce(k.ContractNo, p.PaymentNo, pp.PaymentNo, r.RefundNo, su.DocumentNo, ex.DocumentNo, i.InvoiceNo) AS DocumentNo,
       e.RegDescription,
       CASE WHEN l.IDEvent IS NOT NULL THEN -e.Balance END AS Loans,
       CASE WHEN pu.IDEvent IS NOT NULL OR it.IDEvent IS NOT NULL THEN -e.Balance END AS Purchases,
       CASE WHEN su.IDEvent IS NOT NULL THEN e.Balance END AS Supplements,
       CASE WHEN ex.IDEvent IS NOT NULL THEN -e.Balance END AS Expenses,
       CASE WHEN s.IDEvent IS NOT NULL THEN e.Balance END AS Sales,
       CASE WHEN r.IDEvent IS NOT NULL THEN -e.Balance END AS Refunds,
       CASE WHEN p.IDEvent IS NOT NULL OR pp.IDEvent IS NOT NULL THEN e.Balance END AS Payments,
       CASE WHEN p.IDEvent IS NOT NULL
            THEN p.InterestNet + p.InterestVat + p.InitialFeeNet + p.InitialFeeVat + p.ChargesNet + p.ChargesVat
                 + p.FixedCostsNet + p.FixedCostsVat + p.LatePaymentFeeNet + p.LatePaymentFeeVat
            WHEN pp.IDEvent IS NOT NULL THEN pp.WithdrawalNet + pp.WithdrawalVat END AS PaymentCosts,
       e.Balance,
       coalesce(p.PaymentForm, pp.PaymentForm, r.PaymentForm, i.PaymentForm, 0) AS PaymentForm
FROM Events e
LEFT JOIN Contracts c ON c.IDEvent = e.IdContract
LEFT JOIN Contracts k ON k.IDEvent = e.IDEvent
LEFT JOIN Loans l ON l.IDEvent = e.IDEvent
LEFT JOIN Purchases pu ON pu.IDEvent = e.IDEvent
LEFT JOIN Internals it ON it.IDEvent = e.IDEvent
LEFT JOIN Payments p ON p.IDEvent = e.IDEvent
LEFT JOIN PurchasePayments pp ON pp.IDEvent = e.IDEvent
LEFT JOIN Refunds r ON r.IDEvent = e.IDEvent
LEFT JOIN Supplements su ON su.IDEvent = e.IDEvent
LEFT JOIN Expenses ex ON ex.IDEvent = e.IDEvent
LEFT JOIN Sales s ON s.IDEvent = e.IDEvent
LEFT JOIN Invoices i ON i.IDInvoice = s.IdInvoice
LEFT JOIN Balances b ON b.IDEvent = e.IDEvent
WHERE (k.IDEvent IS NOT NULL OR p.IDEvent IS NOT NULL OR pp.IDEvent IS NOT NULL OR r.IDEvent IS NOT NULL
       OR su.IDEvent IS NOT NULL OR ex.IDEvent IS NOT NULL OR s.IDEvent IS NOT NULL OR b.IDEvent IS NOT NULL)
  AND k.ContractNo IS DISTINCT FROM '0000/00/0000000/'
