-- The stock of precious metals: the things of the summary receipt of each point (numbered
-- 0000/00/0000000/), one per category and fineness, with the quantity left after sales and
-- issues. ReferenceQuantity is that quantity converted to the category's reference fineness.
CREATE OR REPLACE VIEW PreciousMetalsView AS
SELECT t.IDThing AS Id,
       e.IdCompany,
       t.Description,
       t.Category,
       tc.Description AS CategoryDescription,
       t.Trial,
       tc.ReferenceTrial,
       t.Unit,
       t.Quantity - coalesce(o.Quantity, 0) AS Quantity,
       CASE WHEN coalesce(tc.ReferenceTrial, 0) > 0 THEN round((t.Quantity - coalesce(o.Quantity, 0)) * coalesce(t.Trial, 0) / tc.ReferenceTrial, 2) END AS ReferenceQuantity,
       t.Price,
       t.AlienationValue AS Value,
       round((t.Quantity - coalesce(o.Quantity, 0)) * t.AlienationValue, 2) AS TotalValue
FROM Things t
JOIN Contracts c ON c.IDEvent = t.IdContract
JOIN Events e ON e.IDEvent = t.IdContract
LEFT JOIN ThingCategories tc ON tc.IDCategory = t.Category
LEFT JOIN (SELECT x.IdThing, sum(x.Quantity) AS Quantity
           FROM (SELECT IdThing, Quantity FROM Sales UNION ALL SELECT IdThing, Quantity FROM StoreReceiptItems) x
           GROUP BY x.IdThing) o ON o.IdThing = t.IDThing
WHERE c.ContractType = 3 AND c.ContractNo = '0000/00/0000000/'
