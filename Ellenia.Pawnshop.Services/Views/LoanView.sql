-- The loan register. Costs are the costs agreed with the loan (initial fee, interest, charges);
-- TermDate is the repayment term (the due date unless a term of its own was set); OverdueDays
-- counts the days past the due date of a current or overdue loan; Status is 2 (overdue) for a
-- current loan past its due date; Prolonged marks a loan with a prolongation; AlienationDate is the
-- date of the takeover of the pledges, StatusDate the date the loan took its status (for a
-- dissolved one, the date of dissolution).
CREATE OR REPLACE VIEW LoanView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       c.IdCustomer,
       c.ContractNo,
       cu.Name,
       cu.Pesel,
       cu.DocNumber,
       c.Plenipotentiary,
       e.Description,
       e.Date,
       l.DueDate,
       coalesce(l.TermDate, l.DueDate) AS TermDate,
       l.RefundDate,
       l.Amount,
       l.InitialFee + l.Interest + l.Charges AS Costs,
       l.Type,
       CASE WHEN c.Status = 1 AND l.DueDate < current_date THEN 2 ELSE c.Status END AS Status,
       CASE WHEN c.Status IN (1, 2) AND l.DueDate < current_date THEN current_date - CAST(l.DueDate AS date) ELSE 0 END AS OverdueDays,
       EXISTS (SELECT 1 FROM Events x JOIN Prolongates pr ON pr.IDEvent = x.IDEvent WHERE x.IdContract = e.IDEvent) AS Prolonged,
       c.Sold,
       c.Mark,
       (SELECT max(x.Date) FROM Events x JOIN Alienations al ON al.IDEvent = x.IDEvent WHERE x.IdContract = e.IDEvent) AS AlienationDate,
       c.StatusDate
FROM Loans l
JOIN Contracts c ON c.IDEvent = l.IDEvent
JOIN Events e ON e.IDEvent = l.IDEvent
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
