-- Schedule entries for the list, with the number (a Number's raw form) of the contract an entry
-- refers to and, in RefersTo, the name of that contract's customer.
CREATE OR REPLACE VIEW ScheduleView AS
SELECT s.IDSchedule AS Id,
       s.IdCompany,
       s.IdContract,
       c.ContractNo,
       s.Date,
       s.ActionDate,
       s.Description,
       s.Closed,
       s.ActionId,
       s.Filter,
       cu.Name AS RefersTo
FROM Schedules s
LEFT JOIN Contracts c ON c.IDEvent = s.IdContract
LEFT JOIN Customers cu ON cu.IDCustomer = c.IdCustomer
