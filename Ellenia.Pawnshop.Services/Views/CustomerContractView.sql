-- The contracts of each customer; Status is 2 (overdue) for a current loan or purchase past its
-- due or redemption date.
CREATE OR REPLACE VIEW CustomerContractView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       c.IdCustomer,
       c.ContractType,
       c.ContractSubType,
       CASE WHEN c.Status = 1 AND l.DueDate < current_date OR c.Status = 8 AND pu.RedemptionDate < current_date THEN 2 ELSE c.Status END AS Status
FROM Contracts c
JOIN Events e ON e.IDEvent = c.IDEvent
LEFT JOIN Loans l ON l.IDEvent = c.IDEvent
LEFT JOIN Purchases pu ON pu.IDEvent = c.IDEvent
