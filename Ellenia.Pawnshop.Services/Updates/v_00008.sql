-- The global schemes (IdCompany 0) of the operations a user cannot add schemes for: loan events,
-- purchase events and sales. Read-only, so they are edited but not deleted; numbered per year
-- and paid in cash. The loan events take the ids Payment and Prolongate name (3 total payment,
-- 4 prolongation with payment, 11 agreement with payment, 16 cancellation); the series goes on
-- after them. SubType holds the operation bits the lookups filter by: EventScheme's PAYMENT 1,
-- PROLONGATE 2, PAWNS 4 (the instalment loan's payment and cancellation), AGREEMENT 8,
-- CANCELLATION 16, ALIENATION 32, SURPLUS_REFUND 1024 (Operation 1 payment, 2 refund);
-- PurchaseEventScheme's PROLONGATE 1, ALIENATION 2, CANCELLATION 16, PRELIMINARY 32,
-- FINAL_PAYMENT 64, RESERVATION 128.
INSERT INTO Schemes (IDScheme, Discriminator, IdCompany, Name, Type, TypeDesc, NumberPrefix, NumberType, NumberMaxLength, NumberMinLength,
    NumberPrefix2, NumberType2, NumberMaxLength2, NumberMinLength2, IsDefault, IsReadonly, IsActive, IsDeleted, SortBy, SignatureMode,
    SubType, Operation, IdPaymentForm)
SELECT s.Id, 'EventScheme', 0, s.Name, 2, 'Obsługa pożyczek', s.Prefix, s.NumberType, 0, 0, s.Prefix2, s.NumberType2, 0, 0, s.Id = 3, true, true, false, 2, 0,
    s.SubType, s.Operation, (SELECT min(IDPaymentForm) FROM PaymentForms WHERE Type = 1)
FROM (VALUES
    (3, 'Całkowita spłata i zwrot towaru', 'KP', 0, NULL, NULL, 5, NULL),
    (4, 'Częściowa spłata i prolongata', 'KP', 0, NULL, NULL, 3, NULL),
    (11, 'Ugoda i prolongata', 'KP', 0, NULL, NULL, 11, NULL),
    (16, 'Odstąpienie od umowy', 'KP', 0, NULL, NULL, 16, NULL),
    (17, 'Odstąpienie od umowy ratalnej', 'KP', 0, NULL, NULL, 20, NULL),
    (18, 'Przewłaszczenie towaru', NULL, NULL, NULL, NULL, 32, NULL),
    (19, 'Rozliczenie sprzedaży - spłata', 'KP', 0, NULL, NULL, 1024, 1),
    (20, 'Rozliczenie sprzedaży - zwrot nadwyżki', NULL, NULL, 'KW', 0, 1024, 2),
    (21, 'Rozliczenie sprzedaży - spłata i zwrot nadwyżki', 'KP', 0, 'KW', 0, 1024, 3)
) AS s (Id, Name, Prefix, NumberType, Prefix2, NumberType2, SubType, Operation)
GO
ALTER TABLE Schemes ALTER COLUMN IDScheme RESTART WITH 22
GO
INSERT INTO Schemes (Discriminator, IdCompany, Name, Type, TypeDesc, NumberPrefix, NumberType, NumberMaxLength, NumberMinLength,
    NumberMaxLength2, NumberMinLength2, IsDefault, IsReadonly, IsActive, IsDeleted, SortBy, SignatureMode,
    SubType, RedemptionDays, RestartCharges, IdPaymentForm)
SELECT 'PurchaseEventScheme', 0, s.Name, 9, 'Obsługa umów kupna-sprzedaży', s.Prefix, s.NumberType, 0, 0, 0, 0, false, true, true, false, 6, 0,
    s.SubType, s.Days, false, (SELECT min(IDPaymentForm) FROM PaymentForms WHERE Type = 1)
FROM (VALUES
    ('Prolongata terminu odkupu', 'KPS', 0, 1, 30),
    ('Prolongata umowy przedwstępnej', 'KPS', 0, 33, 30),
    ('Prolongata terminu rezerwacji', 'KPS', 0, 129, 30),
    ('Odstąpienie od umowy przedwstępnej', 'KPS', 0, 48, 0),
    ('Przejęcie towaru', NULL, NULL, 2, 0),
    ('Zawarcie umowy przyrzeczonej', NULL, NULL, 98, 0)
) AS s (Name, Prefix, NumberType, SubType, Days)
GO
-- Sales: DocType 0 invoice, 1 receipt, 2 and 3 their corrections, 4 an invoice to a receipt;
-- VatMargin 0 VAT on the margin, 1 VAT on the whole price; Repurchase, the redemption of a
-- purchase.
INSERT INTO Schemes (Discriminator, IdCompany, Name, Type, TypeDesc, NumberPrefix, NumberType, NumberMaxLength, NumberMinLength,
    NumberMaxLength2, NumberMinLength2, IsDefault, IsReadonly, IsActive, IsDeleted, SortBy, SignatureMode,
    VatMargin, DocType, Repurchase, Export, IdPaymentForm)
SELECT 'SaleScheme', 0, s.Name, 4, 'Sprzedaż towarów', s.Prefix, 0, 0, 0, 0, 0, s.Prefix = 'PAM', true, true, false, 7, 0,
    s.VatMargin, s.DocType, s.Repurchase, 0, (SELECT min(IDPaymentForm) FROM PaymentForms WHERE Type = 1)
FROM (VALUES
    ('Paragon VAT marża', 'PAM', 0, 1, false),
    ('Faktura VAT marża', 'FVM', 0, 0, false),
    ('Korekta paragonu VAT marża', 'KPM', 0, 3, false),
    ('Korekta faktury VAT marża', 'KFM', 0, 2, false),
    ('Faktura do paragonu VAT marża', 'FPM', 0, 4, false),
    ('Paragon', 'PA', 1, 1, false),
    ('Faktura VAT', 'FV', 1, 0, false),
    ('Korekta paragonu', 'KPA', 1, 3, false),
    ('Korekta faktury VAT', 'KFV', 1, 2, false),
    ('Faktura do paragonu', 'FPA', 1, 4, false),
    ('Odkup towaru', 'FVM', 0, 0, true)
) AS s (Name, Prefix, VatMargin, DocType, Repurchase)
