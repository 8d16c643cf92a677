-- Purchases made (1: count, amount, redemption profit) and sales (2: count, gross sale, margin)
-- per point and day.
CREATE OR REPLACE VIEW PurchasesSalesPerDay AS
SELECT x.IdCompany,
       x.Date,
       CAST(count(x.Purchase) AS int) AS Count1,
       coalesce(sum(x.Purchase), 0) AS Amount1,
       coalesce(sum(x.PurchaseCosts), 0) AS Costs1,
       CAST(count(x.Sale) AS int) AS Count2,
       coalesce(sum(x.Sale), 0) AS Amount2,
       coalesce(sum(x.SaleCosts), 0) AS Costs2
FROM (SELECT e.IdCompany,
             CAST(e.Date AS date) AS Date,
             pu.Amount AS Purchase,
             pu.RedemptionProfit AS PurchaseCosts,
             CASE WHEN s.IDEvent IS NOT NULL THEN round(s.Quantity * s.Amount, 2) END AS Sale,
             s.Profit AS SaleCosts
      FROM Events e
      LEFT JOIN Purchases pu ON pu.IDEvent = e.IDEvent
      LEFT JOIN Sales s ON s.IDEvent = e.IDEvent
      WHERE pu.IDEvent IS NOT NULL OR s.IDEvent IS NOT NULL) x
GROUP BY x.IdCompany, x.Date
