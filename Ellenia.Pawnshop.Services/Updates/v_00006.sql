-- The fixed dictionary rows the services and the client take as present: store 1 (goods) and
-- store 2 (precious metals), which the code names by id; category 0, the "no category" of the
-- goods store that a thing has until one is chosen; and the cash payment form. The identity
-- series of the stores goes on after the ids written here.
INSERT INTO ThingStores (IDStore, Symbol, Description, Type) VALUES (1, 'TOW', 'Towary', 1)
GO
INSERT INTO ThingStores (IDStore, Symbol, Description, Type) VALUES (2, 'MET', 'Metale szlachetne', 2)
GO
ALTER TABLE ThingStores ALTER COLUMN IDStore RESTART WITH 3
GO
INSERT INTO ThingCategories (IDCategory, IdStore, IdParent, Description, Sequence, DefaultUnit, ReferenceTrial, Pattern, LabelVariant, GTU)
VALUES (0, 1, NULL, 'Bez kategorii', 0, 0, NULL, NULL, 0, NULL)
GO
INSERT INTO PaymentForms (Description, Type, Days, Settle, SetBalance, Sequence, Delivery, Return)
VALUES ('Gotówka', 1, 0, true, true, 1, 0, 1)
