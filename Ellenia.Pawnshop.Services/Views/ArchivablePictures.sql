-- The pictures whose contents ArchiveData moves to the archive database: those of the things of
-- contracts closed more than a year ago (as in ArchivableDocuments) that no thing of another
-- contract still shows.
CREATE OR REPLACE VIEW ArchivablePictures AS
SELECT DISTINCT t.IdPicture AS IDPicture
FROM Things t
JOIN Contracts c ON c.IDEvent = t.IdContract
WHERE t.IdPicture IS NOT NULL
  AND (c.Status IN (5, 6, 7, 10) OR c.Sold)
  AND c.StatusDate < current_date - interval '1 year'
  AND NOT EXISTS (SELECT 1
                  FROM Things o
                  JOIN Contracts oc ON oc.IDEvent = o.IdContract
                  WHERE o.IdPicture = t.IdPicture
                    AND NOT ((oc.Status IN (5, 6, 7, 10) OR oc.Sold) AND oc.StatusDate < current_date - interval '1 year'))
