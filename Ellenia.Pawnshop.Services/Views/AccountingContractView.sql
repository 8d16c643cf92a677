-- Loans for accounting, one row per loan with what became of it: the costs agreed (Costs), the
-- payments (repaid loan and costs by kind, gross), the takeover and the sale of its things
-- (SaleAmount, SaleProfit) and the refunds of surpluses. PaidDate is the date of repayment.
CREATE OR REPLACE VIEW AccountingContractView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       e.Date,
       c.ContractNo,
       l.DueDate,
       c.IdCustomer,
       cu.Name AS Customer,
       l.Amount,
       l.InitialFee + l.Interest + l.Charges AS Costs,
       (SELECT max(x.Date) FROM Events x JOIN Alienations al ON al.IDEvent = x.IDEvent WHERE x.IdContract = e.IDEvent) AS AlienationDate,
       sa.SaleDate,
       CASE WHEN c.Status = 5 THEN c.StatusDate END AS PaidDate,
       l.RefundDate,
       sa.SaleProfit,
       sa.SaleAmount,
       (SELECT string_agg(th.Description, ', ' ORDER BY th.IDThing) FROM Things th WHERE th.IdContract = e.IDEvent) AS Things,
       (SELECT string_agg(DISTINCT tc.Description, ', ') FROM Things th JOIN ThingCategories tc ON tc.IDCategory = th.Category WHERE th.IdContract = e.IDEvent) AS Categories,
       pa.PaidAmount,
       pa.Interest,
       pa.InitialFee,
       pa.Charges,
       pa.FixedCosts,
       pa.LatePaymentFee,
       re.Surplus,
       re.SurplusFee,
       re.Refund
FROM Loans l
JOIN Contracts c ON c.IDEvent = l.IDEvent
JOIN Events e ON e.IDEvent = l.IDEvent
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
LEFT JOIN (SELECT x.IdContract,
                  sum(p.Loan) AS PaidAmount,
                  sum(p.InterestNet + p.InterestVat) AS Interest,
                  sum(p.InitialFeeNet + p.InitialFeeVat) AS InitialFee,
                  sum(p.ChargesNet + p.ChargesVat) AS Charges,
                  sum(p.FixedCostsNet + p.FixedCostsVat) AS FixedCosts,
                  sum(p.LatePaymentFeeNet + p.LatePaymentFeeVat) AS LatePaymentFee
           FROM Payments p JOIN Events x ON x.IDEvent = p.IDEvent
           GROUP BY x.IdContract) pa ON pa.IdContract = e.IDEvent
LEFT JOIN (SELECT th.IdContract,
                  max(x.Date) AS SaleDate,
                  sum(s.Profit) AS SaleProfit,
                  sum(round(s.Quantity * s.Amount, 2)) AS SaleAmount
           FROM Sales s JOIN Events x ON x.IDEvent = s.IDEvent JOIN Things th ON th.IDThing = s.IdThing
           GROUP BY th.IdContract) sa ON sa.IdContract = e.IDEvent
LEFT JOIN (SELECT x.IdContract,
                  sum(r.Surplus) AS Surplus,
                  sum(r.SurplusFee) AS SurplusFee,
                  sum(r.Amount) AS Refund
           FROM Refunds r JOIN Events x ON x.IDEvent = r.IDEvent
           GROUP BY x.IdContract) re ON re.IdContract = e.IDEvent
