-- Contracts for the count statistics: DayOfWeek runs from 1 (Sunday) to 7 (Saturday); Time and
-- Hour come from the time the contract was made (its date when it has no time). The
-- precious-metals summary receipt (numbered 0000/00/0000000/) is left out. Status is 2 (overdue)
-- for a current loan or purchase past its due or redemption date.
CREATE OR REPLACE VIEW ContractCountStatisticsView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       c.ContractType,
       e.Date,
       CASE WHEN c.Status = 1 AND l.DueDate < current_date OR c.Status = 8 AND pu.RedemptionDate < current_date THEN 2 ELSE c.Status END AS Status,
       CAST(coalesce(e.Time, e.Date) AS time) AS Time,
       CAST(extract(dow FROM e.Date) AS int) + 1 AS DayOfWeek,
       CAST(extract(hour FROM coalesce(e.Time, e.Date)) AS int) AS Hour
FROM Contracts c
JOIN Events e ON e.IDEvent = c.IDEvent
LEFT JOIN Loans l ON l.IDEvent = c.IDEvent
LEFT JOIN Purchases pu ON pu.IDEvent = c.IDEvent
WHERE c.ContractNo IS DISTINCT FROM '0000/00/0000000/'
