-- Customers for the lists: the address as Address.ToString() gives it ("City, Street Number"),
-- the mailing address (Address2), and the entry dates of the personal-data register.
-- HasLoans marks a customer with a loan contract.
CREATE OR REPLACE VIEW CustomerView AS
SELECT c.IDCustomer AS Id,
       c.Type,
       c.Name,
       c.FamilyName,
       c.Pesel,
       c.Nip,
       c.NormalizedNip,
       c.DocType,
       c.DocNumber,
       c.Phone,
       c.Email,
       c.Contact,
       c.Info,
       c.Status,
       CASE WHEN a.IDAddress IS NULL THEN NULL ELSE concat(a.City, ', ', a.Street, ' ', a.Number) END AS Address,
       CASE WHEN m.IDAddress IS NULL THEN NULL ELSE concat(m.City, ', ', m.Street, ' ', m.Number) END AS Address2,
       c.BankAccount,
       c.EmployerName,
       c.EmployerAddress,
       EXISTS (SELECT 1 FROM Contracts k WHERE k.IdCustomer = c.IDCustomer AND k.ContractType = 1) AS HasLoans,
       c.EmployerAdditionalInfo,
       c.DurationOfContract,
       c.FormOfEmployment,
       c.Salary,
       c.Parameter1,
       c.Parameter2,
       c.Parameter3,
       c.Parameter4,
       c.Parameter5,
       coalesce(g.InputDate, timestamp '0001-01-01') AS InputDate,
       g.ModifyDate
FROM Customers c
LEFT JOIN Addresses a ON a.IDAddress = c.IDAddress
LEFT JOIN Addresses m ON m.IDAddress = c.IDMailingAddress
LEFT JOIN CustomersGiodo g ON g.IDCustomer = c.IDCustomer
