-- The loans lent out and repaid, for the commitments on a day: a row for each loan (Amount) and
-- for each of its payments (Paid, the loan repaid); Status is 8 (current) while the loan is
-- current or overdue, otherwise the loan's status, dated by StatusDate.
CREATE OR REPLACE VIEW CommitmentView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       c.IDEvent AS IdContract,
       e.Date,
       l.DueDate,
       c.StatusDate,
       CASE WHEN c.Status IN (1, 2) THEN 8 ELSE c.Status END AS Status,
       CASE WHEN e.IDEvent = c.IDEvent THEN l.Amount ELSE 0 END AS Amount,
       coalesce(p.Loan, 0) AS Paid
FROM Events e
JOIN Loans l ON l.IDEvent = e.IdContract
JOIN Contracts c ON c.IDEvent = l.IDEvent
LEFT JOIN Payments p ON p.IDEvent = e.IDEvent
WHERE e.IDEvent = c.IDEvent OR p.IDEvent IS NOT NULL
