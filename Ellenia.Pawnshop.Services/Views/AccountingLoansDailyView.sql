-- The loan register for accounting summed per point and day: the costs of the payments (net and
-- VAT), the sales of the loans' things (takeover value, gross, net and VAT sale, margin) and the
-- refunds of surpluses. Id is the first operation of the day. Shift has no source and stays
-- empty.
CREATE OR REPLACE VIEW AccountingLoansDailyView AS
SELECT min(e.IDEvent) AS Id,
       e.IdCompany,
       CAST(e.Date AS date) AS Date,
       sum(p.InterestNet) AS InterestNet,
       sum(p.InterestVat) AS InterestVat,
       sum(p.InitialFeeNet) AS InitialFeeNet,
       sum(p.InitialFeeVat) AS InitialFeeVat,
       sum(p.ChargesNet) AS ChargesNet,
       sum(p.ChargesVat) AS ChargesVat,
       sum(p.FixedCostsNet) AS FixedCostsNet,
       sum(p.FixedCostsVat) AS FixedCostsVat,
       sum(p.LatePaymentFeeNet) AS LatePaymentFeeNet,
       sum(p.LatePaymentFeeVat) AS LatePaymentFeeVat,
       sum(CASE WHEN s.IDEvent IS NOT NULL THEN round(s.Quantity * coalesce(th.AlienationValue, 0), 2) END) AS Alienation,
       sum(CASE WHEN s.IDEvent IS NOT NULL THEN round(s.Quantity * s.Amount, 2) END) AS Sales,
       sum(CASE WHEN s.IDEvent IS NOT NULL THEN round(s.Quantity * s.Amount, 2) - s.Vat END) AS SaleNet,
       sum(s.Vat) AS SaleVat,
       sum(s.Profit - s.Vat) AS ProfitNet,
       sum(s.Vat) AS ProfitVat,
       sum(r.Surplus) AS Surplus,
       sum(r.SurplusFee) AS SurplusFee,
       sum(r.Amount) AS Refund,
       CAST(NULL AS numeric) AS ShiftNet,
       CAST(NULL AS numeric) AS ShiftVat
FROM Events e
JOIN Contracts c ON c.IDEvent = e.IdContract AND c.ContractType = 1
LEFT JOIN Payments p ON p.IDEvent = e.IDEvent
LEFT JOIN Sales s ON s.IDEvent = e.IDEvent
LEFT JOIN Things th ON th.IDThing = s.IdThing
LEFT JOIN Refunds r ON r.IDEvent = e.IDEvent
WHERE p.IDEvent IS NOT NULL OR s.IDEvent IS NOT NULL OR r.IDEvent IS NOT NULL
GROUP BY e.IdCompany, CAST(e.Date AS date)
