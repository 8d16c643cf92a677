-- Schedule entries for the list. ContractNo (a Number's raw form) and RefersTo stay empty until
-- the contracts' views replace this one.
CREATE OR REPLACE VIEW ScheduleView AS
SELECT s.IDSchedule AS Id,
       s.IdCompany,
       s.IdContract,
       CAST(NULL AS text) AS ContractNo,
       s.Date,
       s.ActionDate,
       s.Description,
       s.Closed,
       s.ActionId,
       s.Filter,
       CAST(NULL AS text) AS RefersTo
FROM Schedules s
