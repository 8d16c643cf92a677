-- The employers named by customers, each name and address once.
CREATE OR REPLACE VIEW EmployerView AS
SELECT DISTINCT EmployerName,
       coalesce(EmployerAddress, '') AS EmployerAddress
FROM Customers
WHERE coalesce(EmployerName, '') <> ''
