-- The purchase register. RedemptionValue is the amount to pay for a redemption (amount and
-- redemption profit); OverdueDays counts the days past the redemption date of a current or
-- overdue purchase; Status is 2 (overdue) for a current purchase past its redemption date;
-- Prolonged marks a purchase whose redemption term was extended.
CREATE OR REPLACE VIEW PurchaseView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       co.Symbol,
       c.ContractNo,
       c.IdCustomer,
       cu.Name AS Customer,
       c.Plenipotentiary,
       cu.Pesel,
       cu.DocType,
       cu.DocNumber,
       cu.Phone,
       CASE WHEN a.IDAddress IS NULL THEN NULL ELSE concat(a.City, ', ', a.Street, ' ', a.Number) END AS Address,
       e.Date,
       c.StatusDate,
       (SELECT max(x.Date) FROM Events x JOIN Alienations al ON al.IDEvent = x.IDEvent WHERE x.IdContract = e.IDEvent) AS AlienationDate,
       pu.Amount,
       e.Description,
       c.Mark,
       c.Sold,
       pu.RedemptionDate,
       pu.StartRedemptionDate,
       pu.RedemptionProfit,
       pu.Amount + pu.RedemptionProfit AS RedemptionValue,
       CASE WHEN c.Status IN (2, 8) AND pu.RedemptionDate < current_date THEN current_date - CAST(pu.RedemptionDate AS date) ELSE 0 END AS OverdueDays,
       pu.Type,
       CASE WHEN c.Status = 8 AND pu.RedemptionDate < current_date THEN 2 ELSE c.Status END AS Status,
       EXISTS (SELECT 1 FROM Events x JOIN RepurchaseTerms rt ON rt.IDEvent = x.IDEvent WHERE x.IdContract = e.IDEvent) AS Prolonged,
       coalesce(cu.Status, 0) AS CustomerStatus,
       pu.ThingsValue
FROM Purchases pu
JOIN Contracts c ON c.IDEvent = pu.IDEvent
JOIN Events e ON e.IDEvent = pu.IDEvent
LEFT JOIN Companies co ON co.IDCompany = e.IdCompany
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
LEFT JOIN Addresses a ON a.IDAddress = cu.IDAddress
