-- The days of LoansPaymentsPerDay summed per point and month (dated by its first day); the view
-- scripts run in name order, so LoansPaymentsPerDay stands before this one.
CREATE OR REPLACE VIEW LoansPaymentsPerMonth AS
SELECT IdCompany,
       CAST(date_trunc('month', Date) AS date) AS Date,
       CAST(sum(Count1) AS int) AS Count1,
       sum(Amount1) AS Amount1,
       sum(Costs1) AS Costs1,
       CAST(sum(Count2) AS int) AS Count2,
       sum(Amount2) AS Amount2,
       sum(Costs2) AS Costs2
FROM LoansPaymentsPerDay
GROUP BY IdCompany, CAST(date_trunc('month', Date) AS date)
