-- Sample data of the back office's stand-in: asset and task forms, lookups, and a few assets and maintenance tasks.

-- At most 3 assets per search at Harbour Gate; at most 5 new assets and tasks on a device.
INSERT INTO Settings VALUES (1, 'LimitAssetNumber', '3');
INSERT INTO Settings VALUES (NULL, 'MaxAssetNumber', '5');
INSERT INTO Settings VALUES (NULL, 'MaxTaskNumber', '5');

-- Asset and task forms and their lookups, laid out as the app's form database (the system database
-- GetIRDBFile hands over) keeps them. Each asset type is one section.
CREATE TABLE IRDB.ADy_Sctn (Type TEXT, Sctn_ID INTEGER, Name TEXT);
INSERT INTO IRDB.ADy_Sctn VALUES ('Asset', 1201, 'Pump');
INSERT INTO IRDB.ADy_Sctn VALUES ('Asset', 1202, 'Generator');

CREATE TABLE IRDB.ADy_Element (Click BIT, Element_ID INTEGER, Type TEXT);
INSERT INTO IRDB.ADy_Element VALUES (0, 1, 'Text Box');
INSERT INTO IRDB.ADy_Element VALUES (0, 2, 'Dropdown Control');

CREATE TABLE IRDB.ADy_Option (For_Element INTEGER, Name TEXT, Option_ID INTEGER, Sort_Order INTEGER);
INSERT INTO IRDB.ADy_Option VALUES (2, 'Good', 21, 1);
INSERT INTO IRDB.ADy_Option VALUES (2, 'Worn', 22, 2);
INSERT INTO IRDB.ADy_Option VALUES (2, 'Faulty', 23, 3);

CREATE TABLE IRDB.ADy_Item (Attribute NUMERIC, For_Sctn INTEGER, Sort_Order INTEGER, Initial_Load BIT, Item_ID INTEGER, For_Element INTEGER, Name TEXT);
INSERT INTO IRDB.ADy_Item VALUES (1, 1201, 1, 1, 12011, 1, 'Asset Tag Number');
INSERT INTO IRDB.ADy_Item VALUES (0, 1201, 2, 1, 12012, 1, 'Model');
INSERT INTO IRDB.ADy_Item VALUES (0, 1201, 3, 1, 12013, 2, 'Condition');
INSERT INTO IRDB.ADy_Item VALUES (0, 1201, 4, 1, 12014, 1, 'Date of Decommission');
INSERT INTO IRDB.ADy_Item VALUES (0, 1201, 5, 1, 12015, 1, 'Decommissioned By');
INSERT INTO IRDB.ADy_Item VALUES (0, 1201, 6, 1, 12016, 1, 'Reason of Decommission');
INSERT INTO IRDB.ADy_Item VALUES (1, 1202, 1, 1, 12021, 1, 'Asset Tag Number');
INSERT INTO IRDB.ADy_Item VALUES (0, 1202, 2, 1, 12022, 1, 'Model');
INSERT INTO IRDB.ADy_Item VALUES (0, 1202, 3, 1, 12023, 2, 'Condition');
INSERT INTO IRDB.ADy_Item VALUES (0, 1202, 4, 1, 12024, 1, 'Date of Decommission');
INSERT INTO IRDB.ADy_Item VALUES (0, 1202, 5, 1, 12025, 1, 'Decommissioned By');
INSERT INTO IRDB.ADy_Item VALUES (0, 1202, 6, 1, 12026, 1, 'Reason of Decommission');
-- What a replacement task writes into the asset it replaces.
INSERT INTO IRDB.ADy_Item VALUES (0, 1201, 7, 1, 12017, 1, 'Date of Replacement');
INSERT INTO IRDB.ADy_Item VALUES (0, 1201, 8, 1, 12018, 1, 'Replaced by');
INSERT INTO IRDB.ADy_Item VALUES (0, 1201, 9, 1, 12019, 1, 'Replacement Tag Number');
INSERT INTO IRDB.ADy_Item VALUES (0, 1202, 7, 1, 12027, 1, 'Date of Replacement');
INSERT INTO IRDB.ADy_Item VALUES (0, 1202, 8, 1, 12028, 1, 'Replaced by');
INSERT INTO IRDB.ADy_Item VALUES (0, 1202, 9, 1, 12029, 1, 'Replacement Tag Number');

CREATE TABLE IRDB.ADy_Selected_Element (For_Item INTEGER, For_Option INTEGER, Show_Item INTEGER);

-- Task forms: task types with one "Work" section.
CREATE TABLE IRDB.TDy_Type (Cat INTEGER, Name TEXT, Sort_Order INTEGER, Type_ID INTEGER, [DESC] TEXT, CoordRequired BIT);
INSERT INTO IRDB.TDy_Type VALUES (14, 'Maintenance - New Installation', 1, 1401, '', 0);
INSERT INTO IRDB.TDy_Type VALUES (14, 'Maintenance - Repair', 2, 1402, '', 0);
-- Only a replacement task may name the asset that replaces its current one.
INSERT INTO IRDB.TDy_Type VALUES (14, 'Maintenance - Replacement', 3, 1403, '', 0);

CREATE TABLE IRDB.TDy_Sctn (Type TEXT, Sctn_ID INTEGER, Name TEXT);
INSERT INTO IRDB.TDy_Sctn VALUES ('Task', 1451, 'Work');
-- Repairs also have a Location section (sort order -1), filled by searching the site's task locations.
INSERT INTO Settings VALUES (NULL, 'AssetTaskLocationEnable', '1');
INSERT INTO IRDB.TDy_Sctn VALUES ('Task', 1452, 'Location');

CREATE TABLE IRDB.TDy_Type_Sctn (Access INTEGER, Sort_Order INTEGER, For_Sctn INTEGER, For_Type INTEGER);
INSERT INTO IRDB.TDy_Type_Sctn VALUES (1, 1, 1451, 1401);
INSERT INTO IRDB.TDy_Type_Sctn VALUES (1, 1, 1451, 1402);
INSERT INTO IRDB.TDy_Type_Sctn VALUES (1, 1, 1451, 1403);
INSERT INTO IRDB.TDy_Type_Sctn VALUES (1, -1, 1452, 1402);

CREATE TABLE IRDB.TDy_Element (Click BIT, Element_ID INTEGER, Type TEXT);
INSERT INTO IRDB.TDy_Element VALUES (0, 1, 'Text Box');

CREATE TABLE IRDB.TDy_Item (Attribute NUMERIC, For_Sctn INTEGER, Sort_Order INTEGER, Initial_Load BIT, Item_ID INTEGER, For_Element INTEGER, Name TEXT);
INSERT INTO IRDB.TDy_Item VALUES (0, 1451, 1, 1, 14511, 1, 'Work Done');
INSERT INTO IRDB.TDy_Item VALUES (0, 1452, 1, 1, 14521, 1, 'Place');

CREATE TABLE IRDB.TDy_Access (IR_Typ_ID INTEGER, Sctn_ID INTEGER, Item_ID INTEGER, Option_ID INTEGER, Access_Type INTEGER);
CREATE TABLE IRDB.TDy_Option (For_Element INTEGER, Name TEXT, Option_ID INTEGER, Sort_Order INTEGER);
CREATE TABLE IRDB.TDy_Selected_Element (For_Item INTEGER, For_Option INTEGER, Show_Item INTEGER);

-- Lookups of the task's general page; a due date is due after the SLA rule's hours (-1 matches any value).
CREATE TABLE IRDB.Asset_Severity (ID INTEGER, Name TEXT, ColorID INTEGER);
INSERT INTO IRDB.Asset_Severity VALUES (1, 'Low', 1);
INSERT INTO IRDB.Asset_Severity VALUES (2, 'High', 2);

CREATE TABLE IRDB.Asset_MaintenanceGroup (ID INTEGER, Name TEXT);
INSERT INTO IRDB.Asset_MaintenanceGroup VALUES (1, 'Mechanical');
INSERT INTO IRDB.Asset_MaintenanceGroup VALUES (2, 'Electrical');

CREATE TABLE IRDB.Asset_Assignees (ID INTEGER, First_Name TEXT, Last_Name TEXT, TimeZoneId INTEGER, Name TEXT);
INSERT INTO IRDB.Asset_Assignees VALUES (11, 'Olive', 'Officer', 0, 'Olive Officer');
INSERT INTO IRDB.Asset_Assignees VALUES (12, 'Oscar', 'Guard', 0, 'Oscar Guard');

CREATE TABLE IRDB.Asset_Timezone (ID INTEGER, Name TEXT);
INSERT INTO IRDB.Asset_Timezone VALUES (0, 'UTC');

CREATE TABLE IRDB.Asset_Location (LocationId INTEGER, Address TEXT, City TEXT, County TEXT, Province TEXT, PostalCode TEXT, Country TEXT,
    Latitude NUMERIC, Longitude NUMERIC);
CREATE TABLE IRDB.Asset_Sites (SiteID INTEGER, SiteCode TEXT, SiteName TEXT, Division TEXT, SiteFunction TEXT, ManagedArea TEXT, ManagedBy TEXT,
    SiteType INT, TimeZoneId INTEGER, VSOC_SiteID INTEGER, LocationId INT);
INSERT INTO IRDB.Asset_Sites VALUES (1, 'HG', 'Harbour Gate', 'Port', 'Gate', 'East', 'Sample Security', 1, 0, 1, NULL);
INSERT INTO IRDB.Asset_Sites VALUES (2, 'NW', 'North Warehouse', 'Logistics', 'Warehouse', 'North', 'Sample Security', 1, 0, 2, NULL);

CREATE TABLE IRDB.Asset_SLARules (RuleID INTEGER, SiteType INTEGER, Severity INTEGER, Hours INTEGER, Active BIT, AssetType INTEGER);
INSERT INTO IRDB.Asset_SLARules VALUES (1, -1, 2, 24, 1, -1);
INSERT INTO IRDB.Asset_SLARules VALUES (2, -1, -1, 72, 1, -1);

-- Assets: AssetEntityID is the current version of the record, EntityOriginID its first one.
CREATE TABLE Asset (AssetID INTEGER, AssetEntityID INTEGER, EntityOriginID INTEGER, For_Sctn INTEGER, Group_ID INTEGER,
    EntityDateTime DATETIME, EntityEditorID INTEGER, PP_GUID TEXT);
INSERT INTO Asset VALUES (1, 101, 101, 1201, 1, '2024-03-01 09:00:00', 11, 'a0000000-0000-0000-0000-000000000001');
INSERT INTO Asset VALUES (2, 102, 102, 1201, 1, '2024-03-01 09:10:00', 11, 'a0000000-0000-0000-0000-000000000002');
INSERT INTO Asset VALUES (3, 103, 103, 1202, 1, '2024-03-02 10:00:00', 11, 'a0000000-0000-0000-0000-000000000003');
INSERT INTO Asset VALUES (4, 104, 104, 1202, 1, '2024-03-02 10:30:00', 12, 'a0000000-0000-0000-0000-000000000004');
INSERT INTO Asset VALUES (5, 105, 105, 1201, 2, '2024-03-05 08:00:00', 11, 'a0000000-0000-0000-0000-000000000005');

CREATE TABLE AssetText (AssetID INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Text TEXT, Add_Num INT);
INSERT INTO AssetText VALUES (1, 1201, 12011, 'PMP-001', 1);
INSERT INTO AssetText VALUES (1, 1201, 12012, 'Grundfos CR5', 1);
INSERT INTO AssetText VALUES (2, 1201, 12011, 'PMP-002', 1);
INSERT INTO AssetText VALUES (3, 1202, 12021, 'GEN-001', 1);
INSERT INTO AssetText VALUES (3, 1202, 12022, 'Cummins C90', 1);
INSERT INTO AssetText VALUES (4, 1202, 12021, 'GEN-002', 1);
INSERT INTO AssetText VALUES (5, 1201, 12011, 'PMP-101', 1);

CREATE TABLE AssetOption (AssetID INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Option INTEGER, Add_Num INT);
INSERT INTO AssetOption VALUES (1, 1201, 12013, 21, 1);
INSERT INTO AssetOption VALUES (3, 1202, 12023, 22, 1);

-- Pictures of assets (DocCat 12, OwnerID an AssetID) and of tasks (DocCat 14, OwnerID a TSK_ID).
CREATE TABLE AssetImage (ImgMemo_ID INTEGER PRIMARY KEY AUTOINCREMENT, DocCat INT, OwnerID INTEGER, Name TEXT, p_Name TEXT,
    DateModified DATETIME, ImageData BLOB, IsDefaultPhoto BOOLEAN);

-- Maintenance tasks; Status 401 created, 402 due, 403 completed, 404 closed.
CREATE TABLE Task (TSK_ID INTEGER, For_Type INTEGER, For_Group INTEGER, Assign_Date DATETIME, Empl_ID_Assign_To INTEGER,
    Status INT, Disposition INT, CreateDate DATETIME, Complete_Date DATETIME, Close_Date DATETIME, LocationSectionID INTEGER,
    Narrative TEXT, PP_GUID TEXT, Title TEXT, Due_Date DATETIME, Latitude DOUBLE, Longitude DOUBLE, LayerId INTEGER,
    For_Ticket INTEGER, Case_Number TEXT, AssigneeId INTEGER, MGroupId INTEGER, SeverityID INTEGER, TimeZoneId INTEGER,
    ReplaceEntityId INTEGER);
INSERT INTO Task (TSK_ID, For_Type, For_Group, Assign_Date, Status, CreateDate, Narrative, PP_GUID, Title, Due_Date, Case_Number, AssigneeId, MGroupId, SeverityID)
    VALUES (201, 1402, 1, datetime('now', 'localtime', '-2 days'), 401, datetime('now', 'localtime', '-2 days'), 'Seal leaks.',
    't0000000-0000-0000-0000-000000000201', 'Pump seal', datetime('now', 'localtime', '+5 days'), 'T-201', 11, 1, 2);
INSERT INTO Task (TSK_ID, For_Type, For_Group, Assign_Date, Status, CreateDate, Narrative, PP_GUID, Title, Case_Number, MGroupId, SeverityID)
    VALUES (202, 1402, 1, datetime('now', 'localtime', '-1 days'), 401, datetime('now', 'localtime', '-1 days'), 'Does not start.',
    't0000000-0000-0000-0000-000000000202', 'Generator start', 'T-202', 2, 2);
INSERT INTO Task (TSK_ID, For_Type, For_Group, Assign_Date, Status, CreateDate, Complete_Date, Narrative, PP_GUID, Title, Case_Number, AssigneeId, MGroupId, SeverityID)
    VALUES (203, 1402, 1, datetime('now', 'localtime', '-50 days'), 403, datetime('now', 'localtime', '-50 days'), datetime('now', 'localtime', '-40 days'),
    'Oil changed.', 't0000000-0000-0000-0000-000000000203', 'Generator service', 'T-203', 12, 2, 1);

-- PMP-001 has a second open task, so a scan of it lists both.
INSERT INTO Task (TSK_ID, For_Type, For_Group, Assign_Date, Status, CreateDate, Narrative, PP_GUID, Title, Case_Number, MGroupId, SeverityID)
    VALUES (204, 1402, 1, datetime('now', 'localtime', '-1 days'), 401, datetime('now', 'localtime', '-1 days'), 'Rattles at start.',
    't0000000-0000-0000-0000-000000000204', 'Pump noise', 'T-204', 1, 1);

CREATE TABLE TaskText (TSK_ID INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Text TEXT, Add_Num INT);
INSERT INTO TaskText VALUES (203, 1451, 14511, 'Oil and filter changed', 1);
INSERT INTO TaskText VALUES (203, 1452, 14521, 'Pier 4 generator room', 1);

CREATE TABLE TaskOption (TSK_ID INTEGER, For_Sctn INTEGER, For_Item INTEGER, For_Option INTEGER, Add_Num INT);

-- The assets each task is about.
CREATE TABLE TaskAsset (TSK_ID INTEGER, AssetID INTEGER, Add_Num INT, EntityTypeId INTEGER);
INSERT INTO TaskAsset VALUES (201, 1, 1, 1201);
INSERT INTO TaskAsset VALUES (202, 3, 1, 1202);
INSERT INTO TaskAsset VALUES (203, 3, 1, 1202);
INSERT INTO TaskAsset VALUES (204, 1, 1, 1201);
