-- The report sets of the accounting module: the dialog that defines them edits the stored sets
-- (it names and fills them, it adds none), so ten unnamed, empty sets are there to be defined.
INSERT INTO ReportSets (Description, Reports, Exports)
SELECT NULL, NULL, NULL FROM generate_series(1, 10)
