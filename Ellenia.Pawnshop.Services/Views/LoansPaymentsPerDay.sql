-- Loans made (1: count, amount, agreed costs) and loan payments taken (2: count, loan repaid,
-- gross costs) per point and day.
CREATE OR REPLACE VIEW LoansPaymentsPerDay AS
SELECT x.IdCompany,
       x.Date,
       CAST(count(x.Loan) AS int) AS Count1,
       coalesce(sum(x.Loan), 0) AS Amount1,
       coalesce(sum(x.LoanCosts), 0) AS Costs1,
       CAST(count(x.Paid) AS int) AS Count2,
       coalesce(sum(x.Paid), 0) AS Amount2,
       coalesce(sum(x.PaidCosts), 0) AS Costs2
FROM (SELECT e.IdCompany,
             CAST(e.Date AS date) AS Date,
             l.Amount AS Loan,
             l.InitialFee + l.Interest + l.Charges AS LoanCosts,
             p.Loan AS Paid,
             p.InterestNet + p.InterestVat + p.InitialFeeNet + p.InitialFeeVat + p.ChargesNet + p.ChargesVat
                 + p.FixedCostsNet + p.FixedCostsVat + p.LatePaymentFeeNet + p.LatePaymentFeeVat AS PaidCosts
      FROM Events e
      LEFT JOIN Loans l ON l.IDEvent = e.IDEvent
      LEFT JOIN Payments p ON p.IDEvent = e.IDEvent
      WHERE l.IDEvent IS NOT NULL OR p.IDEvent IS NOT NULL) x
GROUP BY x.IdCompany, x.Date
