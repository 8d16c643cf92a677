-- Contracts with the contract they relate to.
CREATE OR REPLACE VIEW RelatedContractView AS
SELECT e.IDEvent AS Id,
       c.IdRelatedContract,
       e.IdCompany,
       e.Date,
       c.ContractNo,
       c.ContractType,
       c.ContractSubType,
       c.Status,
       c.StatusDate
FROM Contracts c
JOIN Events e ON e.IDEvent = c.IDEvent
