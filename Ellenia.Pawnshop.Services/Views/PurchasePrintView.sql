-- The purchase register for printing: the columns of PurchaseView with the things bought and the
-- sale of the things (net and VAT sale and margin). PccAmount is the amount subject to the tax on
-- civil-law transactions (a purchase above 1000) and Pcc that tax (2 %, in whole zloty).
CREATE OR REPLACE VIEW PurchasePrintView AS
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
       CASE WHEN m.IDAddress IS NULL THEN NULL ELSE concat(m.City, ', ', m.Street, ' ', m.Number) END AS MailingAddress,
       pu.Amount,
       e.Description,
       (SELECT string_agg(th.Description, ', ' ORDER BY th.IDThing) FROM Things th WHERE th.IdContract = e.IDEvent) AS Things,
       c.Mark,
       c.Sold,
       pu.RedemptionDate,
       pu.StartRedemptionDate,
       pu.RedemptionProfit,
       pu.Amount + pu.RedemptionProfit AS RedemptionValue,
       CASE WHEN c.Status IN (2, 8) AND pu.RedemptionDate < current_date THEN current_date - CAST(pu.RedemptionDate AS date) ELSE 0 END AS OverdueDays,
       pu.Type,
       CASE WHEN c.Status = 8 AND pu.RedemptionDate < current_date THEN 2 ELSE c.Status END AS Status,
       sa.SaleDate,
       sa.SaleAmount - sa.Vat AS SaleAmountNet,
       sa.Vat AS SaleAmountVat,
       sa.Profit - sa.Vat AS ProfitNet,
       sa.Vat AS ProfitVat,
       CASE WHEN pu.Amount > 1000 THEN pu.Amount ELSE 0 END AS PccAmount,
       CASE WHEN pu.Amount > 1000 THEN round(pu.Amount * 0.02, 0) ELSE 0 END AS Pcc,
       coalesce(cu.Status, 0) AS CustomerStatus,
       pu.ThingsValue,
       e.Date,
       c.StatusDate,
       (SELECT max(x.Date) FROM Events x JOIN Alienations al ON al.IDEvent = x.IDEvent WHERE x.IdContract = e.IDEvent) AS AlienationDate
FROM Purchases pu
JOIN Contracts c ON c.IDEvent = pu.IDEvent
JOIN Events e ON e.IDEvent = pu.IDEvent
LEFT JOIN Companies co ON co.IDCompany = e.IdCompany
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
LEFT JOIN Addresses a ON a.IDAddress = cu.IDAddress
LEFT JOIN Addresses m ON m.IDAddress = cu.IDMailingAddress
LEFT JOIN (SELECT th.IdContract,
                  max(x.Date) AS SaleDate,
                  sum(round(s.Quantity * s.Amount, 2)) AS SaleAmount,
                  sum(s.Vat) AS Vat,
                  sum(s.Profit) AS Profit
           FROM Sales s JOIN Events x ON x.IDEvent = s.IDEvent JOIN Things th ON th.IDThing = s.IdThing
           GROUP BY th.IdContract) sa ON sa.IdContract = e.IDEvent
