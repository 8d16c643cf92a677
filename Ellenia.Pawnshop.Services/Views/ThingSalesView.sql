-- The quantity of each thing sold and its gross sale value.
CREATE OR REPLACE VIEW ThingSalesView AS
SELECT s.IdThing,
       sum(s.Quantity) AS Quantity,
       sum(round(s.Quantity * s.Amount, 2)) AS Amount
FROM Sales s
WHERE s.IdThing IS NOT NULL
GROUP BY s.IdThing
