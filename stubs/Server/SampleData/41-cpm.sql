-- Sample data of the back office's stand-in: the location tree each site places its checkpoints in (GetLocationWithScope).

-- A location is an option of an item, under an option of its parent item; -1, -1 is the top.
CREATE TABLE ScopeLocation (LocationID INTEGER, Group_ID INTEGER, ItemID INTEGER, ItemName TEXT, OptionID INTEGER, OptionName TEXT,
    ParentItemID INTEGER, ParentOptionID INTEGER);
INSERT INTO ScopeLocation VALUES (1, 1, 1, 'Building', 11, 'Main building', -1, -1);
INSERT INTO ScopeLocation VALUES (2, 1, 1, 'Building', 12, 'Warehouse', -1, -1);
INSERT INTO ScopeLocation VALUES (3, 1, 2, 'Floor', 21, 'Ground floor', 1, 11);
INSERT INTO ScopeLocation VALUES (4, 1, 2, 'Floor', 22, 'First floor', 1, 11);
INSERT INTO ScopeLocation VALUES (5, 2, 3, 'Yard', 31, 'North yard', -1, -1);

-- The checkpoint screen lists the checklist types by the name their sections carry.
ALTER TABLE CL_Section ADD COLUMN TypeName TEXT;
UPDATE CL_Section SET TypeName = 'Door checklist' WHERE IR_Typ_ID = 1;
UPDATE CL_Section SET TypeName = 'Patrol checklist' WHERE IR_Typ_ID = 2;
