-- Cash supplements (Type 1) and expenses (Type 0).
CREATE OR REPLACE VIEW ExpanseView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       coalesce(e.IdSchema, 0) AS IdSchema,
       e.Date,
       coalesce(su.DocumentNo, ex.DocumentNo) AS DocumentNo,
       coalesce(su.SkipInSettlement, ex.SkipInSettlement) AS SkipInSettlement,
       CASE WHEN su.IDEvent IS NOT NULL THEN 1 ELSE 0 END AS Type,
       e.Description,
       su.Amount AS Supplements,
       ex.Amount AS Expenses,
       e.Balance,
       (e.Balance <> 0) AS IsFinancial
FROM Events e
LEFT JOIN Supplements su ON su.IDEvent = e.IDEvent
LEFT JOIN Expenses ex ON ex.IDEvent = e.IDEvent
WHERE su.IDEvent IS NOT NULL OR ex.IDEvent IS NOT NULL
