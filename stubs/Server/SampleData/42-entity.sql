-- Sample data of the back office's stand-in: more entities for the entity search (the types, fields and first entity are in 30-gt.sql) and earlier reports about them.

-- At most 3 entities per search at Harbour Gate.
INSERT INTO Settings VALUES (1, 'EntitySearch.Limit', '3');

INSERT INTO Entity VALUES (2, 1, 'GV-2002 Flatbed truck', 1);
INSERT INTO EntityValue VALUES (2, 1, 'GV-2002');
INSERT INTO EntityValue VALUES (2, 2, 'Flatbed truck');
INSERT INTO Entity VALUES (3, 1, 'GV-3003 Transit van', 1);
INSERT INTO EntityValue VALUES (3, 1, 'GV-3003');
INSERT INTO EntityValue VALUES (3, 2, 'Transit van');
INSERT INTO Entity VALUES (4, 1, 'GV-4004 Box truck', 1);
INSERT INTO EntityValue VALUES (4, 1, 'GV-4004');
INSERT INTO EntityValue VALUES (4, 2, 'Box truck');
INSERT INTO Entity VALUES (5, 1, 'NW-5005 Forklift', 2);
INSERT INTO EntityValue VALUES (5, 1, 'NW-5005');
INSERT INTO EntityValue VALUES (5, 2, 'Forklift');
INSERT INTO OwnerPhoto VALUES (1, 1, X'FFD8FFE000104A464946');

-- Incident reports about entities filed before the devices' own (those come with UploadDIR).
CREATE TABLE EntityIR (EntityID INTEGER, IR_ID INTEGER, Title TEXT, Description TEXT, Report_Date DATETIME);
INSERT INTO EntityIR VALUES (1, 9001, 'Van parked in fire lane', 'Driver moved it when asked.', '2024-04-02 14:20:00');
INSERT INTO EntityIR VALUES (1, 9002, 'Van at the gate after hours', 'Delivery without booking; let in by the supervisor.', '2024-04-10 21:05:00');
INSERT INTO EntityIR VALUES (2, 9003, 'Load not strapped', 'Truck held at the gate until the load was secured.', '2024-04-12 08:40:00');
