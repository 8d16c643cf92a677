-- Sale documents (invoices, receipts and corrections) with totals over their sales: Purchase is
-- the takeover value of the things sold, Sale the gross sale, Profit the margin, Vat the VAT of
-- the sales; the Sale*/Profit* columns split them into net and VAT. SaleReverted is the amount of
-- a correction. Balance is the cash the sales brought.
CREATE OR REPLACE VIEW InvoiceView AS
SELECT i.IDInvoice AS Id,
       i.IdCompany,
       co.Symbol,
       i.IdParent,
       i.Date,
       i.PaymentForm,
       i.Delivery,
       coalesce(i.IdCustomer, 0) AS IdCustomer,
       cu.Name,
       cu.Nip,
       i.InvoiceNo,
       i.Description,
       coalesce(t.Purchase, 0) AS Purchase,
       coalesce(t.Sale, 0) AS Sale,
       coalesce(t.Profit, 0) AS Profit,
       coalesce(t.Sale, 0) - coalesce(t.Purchase, 0) AS ProfitLoss,
       i.Type,
       i.DocType,
       coalesce(t.Vat, 0) AS Vat,
       coalesce(t.Balance, 0) AS Balance,
       i.Redemption,
       i.FiscalReceiptNo,
       i.RelatedDate,
       i.RelatedInvoiceNo,
       pa.InvoiceNo AS ParentInvoiceNo,
       pa.Date AS ParentDate,
       pa.FiscalReceiptNo AS ParentFiscalReceiptNo,
       i.CorrectionReason,
       t.Profit AS ProfitSale,
       t.Profit AS ProfitGross,
       t.Profit - t.Vat AS ProfitNet,
       t.Vat AS ProfitVat,
       t.Sale AS SaleGross,
       t.Sale - t.Vat AS SaleNet,
       t.Vat AS SaleVat,
       CASE WHEN i.IdParent IS NULL THEN 0 ELSE i.Correction END AS SaleReverted,
       i.GTU,
       i.OT
FROM Invoices i
LEFT JOIN Companies co ON co.IDCompany = i.IdCompany
LEFT JOIN Customers cu ON cu.IDCustomer = i.IdCustomer
LEFT JOIN Invoices pa ON pa.IDInvoice = i.IdParent
LEFT JOIN (SELECT s.IdInvoice,
                  sum(round(s.Quantity * coalesce(th.AlienationValue, 0), 2)) AS Purchase,
                  sum(round(s.Quantity * s.Amount, 2)) AS Sale,
                  sum(s.Profit) AS Profit,
                  sum(s.Vat) AS Vat,
                  sum(e.Balance) AS Balance
           FROM Sales s
           JOIN Events e ON e.IDEvent = s.IDEvent
           LEFT JOIN Things th ON th.IDThing = s.IdThing
           GROUP BY s.IdInvoice) t ON t.IdInvoice = i.IDInvoice
