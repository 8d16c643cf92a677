-- Things of the goods stores (every store but the precious metals, 2), one row per thing, with
-- the quantity still in store (less the sales and issues), its value (takeover value, or the
-- estimated one) and its auctions. AuctionRequired marks a thing taken over from a loan that has
-- no auction yet.
CREATE OR REPLACE VIEW StoreView AS
SELECT t.IDThing AS Id,
       t.IdStore,
       coalesce(t.IdMark, 0) AS IdMark,
       e.IdCompany,
       t.IdContract,
       t.IdPicture,
       c.ContractNo,
       t.Quantity - coalesce(o.Quantity, 0) AS Quantity,
       t.Unit,
       coalesce(t.AlienationValue, t.EstimatedValue) AS Value,
       round((t.Quantity - coalesce(o.Quantity, 0)) * coalesce(t.AlienationValue, t.EstimatedValue), 2) AS TotalValue,
       t.Price,
       t.Description,
       t.MoreDescription,
       t.Identifier,
       t.Status,
       t.Category,
       tc.IdParent AS CategoryParent,
       tc.Description AS CategoryDescription,
       e.Date AS InDate,
       pu.RedemptionDate,
       al.Date AS AlienationDate,
       t.Type,
       t.Barcode,
       a1.Auctions AS Auctions1,
       a2.Auctions AS Auctions2,
       a3.Auctions AS Auctions3,
       (c.ContractType = 1 AND t.Status = 3 AND coalesce(a1.Auctions, '') = '' AND coalesce(a2.Auctions, '') = '' AND coalesce(a3.Auctions, '') = '') AS AuctionRequired,
       a1.StartDate AS Auction1StartDate,
       a1.EndDate AS Auction1EndDate,
       a2.StartDate AS Auction2StartDate,
       a2.EndDate AS Auction2EndDate,
       a3.StartDate AS Auction3StartDate,
       a3.EndDate AS Auction3EndDate,
       t.Parameters,
       t.Block,
       t.Mark
FROM Things t
JOIN Contracts c ON c.IDEvent = t.IdContract
JOIN Events e ON e.IDEvent = t.IdContract
LEFT JOIN Purchases pu ON pu.IDEvent = t.IdContract
LEFT JOIN Events al ON al.IDEvent = t.IdAlienation
LEFT JOIN ThingCategories tc ON tc.IDCategory = t.Category
LEFT JOIN ThingAuctions a1 ON a1.IDThingAuction = t.IdAuction1
LEFT JOIN ThingAuctions a2 ON a2.IDThingAuction = t.IdAuction2
LEFT JOIN ThingAuctions a3 ON a3.IDThingAuction = t.IdAuction3
LEFT JOIN (SELECT x.IdThing, sum(x.Quantity) AS Quantity
           FROM (SELECT IdThing, Quantity FROM Sales UNION ALL SELECT IdThing, Quantity FROM StoreReceiptItems) x
           GROUP BY x.IdThing) o ON o.IdThing = t.IDThing
WHERE t.IdStore <> 2
