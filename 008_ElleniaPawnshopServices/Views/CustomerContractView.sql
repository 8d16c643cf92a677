-- The contracts of each customer.
CREATE OR REPLACE VIEW CustomerContractView AS
SELECT e.IDEvent AS Id,
       e.IdCompany,
       c.IdCustomer,
       c.ContractType,
       c.ContractSubType,
       c.Status
FROM Contracts c
JOIN Events e ON e.IDEvent = c.IDEvent
