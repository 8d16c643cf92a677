-- The loan register for printing: the columns of LoanView with the customer's contact data, the
-- pledged things (Pawns), the payments (repaid loan, real costs net and VAT), the takeover and the
-- sale of the things (net and VAT sale and margin). PaidDate is the date of repayment, StatusDate
-- the date the loan took its status, RefundDate its settlement term.
CREATE OR REPLACE VIEW LoanPrintView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       c.IdCustomer,
       c.ContractNo,
       cu.Name,
       cu.Pesel,
       cu.DocType,
       cu.DocNumber,
       cu.Phone,
       CASE WHEN a.IDAddress IS NULL THEN NULL ELSE concat(a.City, ', ', a.Street, ' ', a.Number) END AS Address,
       CASE WHEN m.IDAddress IS NULL THEN NULL ELSE concat(m.City, ', ', m.Street, ' ', m.Number) END AS MailingAddress,
       c.Plenipotentiary,
       e.Description,
       (SELECT string_agg(th.Description, ', ' ORDER BY th.IDThing) FROM Things th WHERE th.IdContract = e.IDEvent) AS Pawns,
       l.Type,
       CASE WHEN c.Status = 1 AND l.DueDate < current_date THEN 2 ELSE c.Status END AS Status,
       CASE WHEN c.Status IN (1, 2) AND l.DueDate < current_date THEN current_date - CAST(l.DueDate AS date) ELSE 0 END AS OverdueDays,
       EXISTS (SELECT 1 FROM Events x JOIN Prolongates pr ON pr.IDEvent = x.IDEvent WHERE x.IdContract = e.IDEvent) AS Prolonged,
       c.Sold,
       c.Mark,
       e.Date,
       l.DueDate,
       (SELECT max(x.Date) FROM Events x JOIN Alienations al ON al.IDEvent = x.IDEvent WHERE x.IdContract = e.IDEvent) AS AlienationDate,
       CASE WHEN c.Status = 5 THEN c.StatusDate END AS PaidDate,
       sa.SaleDate,
       l.Amount,
       l.InitialFee + l.Interest + l.Charges AS Costs,
       l.InitialFee,
       l.Interest,
       l.Charges,
       pa.RealCostsNet,
       pa.RealCostsVat,
       pa.PaidAmount,
       l.PawnsEstimatedValue AS EstimatedValue,
       sa.SaleAmount - sa.Vat AS SaleAmountNet,
       sa.Vat AS SaleAmountVat,
       sa.Profit - sa.Vat AS ProfitNet,
       sa.Vat AS ProfitVat,
       c.StatusDate,
       l.RefundDate
FROM Loans l
JOIN Contracts c ON c.IDEvent = l.IDEvent
JOIN Events e ON e.IDEvent = l.IDEvent
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
LEFT JOIN Addresses a ON a.IDAddress = cu.IDAddress
LEFT JOIN Addresses m ON m.IDAddress = cu.IDMailingAddress
LEFT JOIN (SELECT x.IdContract,
                  sum(p.Loan) AS PaidAmount,
                  sum(p.InterestNet + p.InitialFeeNet + p.ChargesNet + p.FixedCostsNet + p.LatePaymentFeeNet) AS RealCostsNet,
                  sum(p.InterestVat + p.InitialFeeVat + p.ChargesVat + p.FixedCostsVat + p.LatePaymentFeeVat) AS RealCostsVat
           FROM Payments p JOIN Events x ON x.IDEvent = p.IDEvent
           GROUP BY x.IdContract) pa ON pa.IdContract = e.IDEvent
LEFT JOIN (SELECT th.IdContract,
                  max(x.Date) AS SaleDate,
                  sum(round(s.Quantity * s.Amount, 2)) AS SaleAmount,
                  sum(s.Vat) AS Vat,
                  sum(s.Profit) AS Profit
           FROM Sales s JOIN Events x ON x.IDEvent = s.IDEvent JOIN Things th ON th.IDThing = s.IdThing
           GROUP BY th.IdContract) sa ON sa.IdContract = e.IDEvent
