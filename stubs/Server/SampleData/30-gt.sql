-- Sample data of the back office's stand-in: guard tours (a roaming route, checklists, equipment, inventory, entities and
-- evidence at checkpoints) and the tables that keep each day's activities as the devices send them.

-- The checkpoint columns the guard tour and checkpoint screens read and send back (EditState 1 new, 2 changed).
ALTER TABLE CP_CheckPoint ADD COLUMN LocationSectionID INTEGER;
ALTER TABLE CP_CheckPoint ADD COLUMN LayerId INT;
ALTER TABLE CP_CheckPoint ADD COLUMN OwnerType INT;
ALTER TABLE CP_CheckPoint ADD COLUMN OwnerId INTEGER;
ALTER TABLE CP_CheckPoint ADD COLUMN OwnerName TEXT;
ALTER TABLE CP_CheckPoint ADD COLUMN OwnerClassId INTEGER;
ALTER TABLE CP_CheckPoint ADD COLUMN OwnerClassName TEXT;
ALTER TABLE CP_CheckPoint ADD COLUMN EntityTypeId INTEGER;
ALTER TABLE CP_CheckPoint ADD COLUMN EditState INT;
UPDATE CP_CheckPoint SET LocationSectionID = 1, EditState = 0;
-- Roaming checkpoints: one without a checklist, a vehicle to inspect (owner type 1) and an evidence locker (owner type 3).
INSERT INTO CP_CheckPoint VALUES (104, 'Yard lights', 'CP-104', '04A1B2C6', 2, 51.5040, -0.1230, '', 0, 1, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0);
INSERT INTO CP_CheckPoint VALUES (105, 'Gate van', 'CP-105', '04A1B2C7', 2, 51.5011, -0.1201, '', 0, 1, 1, NULL, 1, 1, 'GV-1001', 1, 'Vehicle', 1, 0);
INSERT INTO CP_CheckPoint VALUES (106, 'Evidence locker', 'CP-106', '04A1B2C8', 2, 51.5012, -0.1202, '', 0, 1, 1, NULL, 3, 1, 'Locker bag 7', NULL, NULL, NULL, 0);

INSERT INTO CP_Type VALUES (2, 'Patrol point');
-- North Warehouse's patrol points are read by NFC tag (the tag's id is the checkpoint's code) or found by beacon (the
-- beacon's MAC address without colons is the code); officer1 roams them there every day from 07:00.
INSERT INTO CP_CheckPoint VALUES (202, 'Dock door', '04A1B2D2', '04A1B2D2', 2, 52.1001, -0.5001, '', 0, 2, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0);
INSERT INTO CP_CheckPoint VALUES (203, 'Yard gate', 'AABBCCDDEE23', NULL, 2, 52.1002, -0.5002, '', 0, 2, 1, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 0);
INSERT INTO GT_Route VALUES (303, 'Warehouse roam', 1, 2);
INSERT INTO GT_Route_CheckPoint VALUES (3031, 303, 202, 1, '00:00:00', '00:00:00', 0);
INSERT INTO GT_Route_CheckPoint VALUES (3032, 303, 203, 2, '00:00:00', '00:00:00', 0);
INSERT INTO Post VALUES (504, 2, 11, 303, '07:00:00', '19:00:00');
INSERT INTO Settings VALUES (2, 'ScanMode.NFC', '2');
INSERT INTO Settings VALUES (2, 'ScanMode.Beacon', '3');
INSERT INTO Settings VALUES (2, 'BeaconUUID', 'B9407F30-F5F8-466E-AFF9-25556B57FE6D');

-- The reason list shows the name; picking one puts its description in the notes.
ALTER TABLE CP_SkippingReason ADD COLUMN CheckPointSkippingReasonName TEXT;
UPDATE CP_SkippingReason SET CheckPointSkippingReasonName = CheckPointSkippingReasonDescription;

-- The checklist of checkpoint type 1 (CheckPointDFID): a required yes/no question and a remark.
CREATE TABLE CL_Section (IR_Typ_ID INTEGER, Sctn_ID INTEGER, Name TEXT);
INSERT INTO CL_Section VALUES (1, 11, 'Door check');
CREATE TABLE CL_Element (IR_Typ_ID INTEGER, Sctn_ID INTEGER, Item_ID INTEGER, Element_ID INTEGER, Name TEXT, Element_Type TEXT,
    Attribute INT, Access INT, Initial_Load BOOLEAN, Click BOOLEAN, Sctn_Item_Sort_Order INT);
INSERT INTO CL_Element VALUES (1, 11, 111, 1111, 'Door locked', 'Radio Box', 1, NULL, 1, 1, 1);
INSERT INTO CL_Element VALUES (1, 11, 112, 1112, 'Remarks', 'Text Box', 0, NULL, 1, 0, 2);
CREATE TABLE CL_Option (IR_Typ_ID INTEGER, Option_ID INTEGER, Parent_Element_ID INTEGER, Name TEXT, Sort_Order INT);
INSERT INTO CL_Option VALUES (1, 1, 1111, 'Yes', 1);
INSERT INTO CL_Option VALUES (1, 2, 1111, 'No', 2);
CREATE TABLE CL_Option_Element (IR_Typ_ID INTEGER, Item_ID INTEGER, Option_ID INTEGER, Show_Item_ID INTEGER);
-- Checkpoint type 2 (the roaming patrol points) has a checklist with nothing to fill: a scan completes the visit.
INSERT INTO CL_Section VALUES (2, 21, 'Patrol point');

-- The location form of activities and checkpoints (its section is the location page of UpdateDA).
CREATE TABLE L_Section (Sctn_ID INTEGER, Name TEXT);
INSERT INTO L_Section VALUES (1, 'Location');
CREATE TABLE L_Element (Sctn_ID INTEGER, Item_ID INTEGER, Element_ID INTEGER, Name TEXT, Element_Type TEXT,
    Attribute INT, Access INT, Initial_Load BOOLEAN, Click BOOLEAN, Sctn_Item_Sort_Order INT);
INSERT INTO L_Element VALUES (1, 21, 2101, 'Area', 'Text Box', 0, NULL, 1, 0, 1);
CREATE TABLE L_Option (Option_ID INTEGER, Parent_Element_ID INTEGER, Name TEXT, Sort_Order INT);
CREATE TABLE L_Option_Element (Item_ID INTEGER, Option_ID INTEGER, Show_Item_ID INTEGER);
CREATE TABLE CP_LocationOption (ID INT, Option_ID INTEGER, Element_ID INTEGER, Page_ID INTEGER, Owner_ID INTEGER, Item_ID INTEGER);
CREATE TABLE CP_LocationText (ID INT, Text TEXT, Element_ID INTEGER, Page_ID INTEGER, Owner_ID INTEGER, Item_ID INTEGER);

-- A roaming route officer1 works every day beside the perimeter round.
INSERT INTO GT_Route VALUES (302, 'Yard roam', 1, 1);
INSERT INTO GT_Route_CheckPoint VALUES (3021, 302, 104, 1, '00:00:00', '00:00:00', 0);
INSERT INTO GT_Route_CheckPoint VALUES (3022, 302, 105, 2, '00:00:00', '00:00:00', 0);
INSERT INTO GT_Route_CheckPoint VALUES (3023, 302, 106, 3, '00:00:00', '00:00:00', 0);
INSERT INTO Post VALUES (503, 1, 11, 302, '07:00:00', '19:00:00');

-- The equipment an officer takes on a post.
CREATE TABLE PostEquipment (Post_ID INTEGER, Equipment_ID INT, Equipment_Name TEXT);
INSERT INTO PostEquipment VALUES (501, 1, 'Radio R-7');
INSERT INTO PostEquipment VALUES (501, 2, 'Torch');

-- The posts a shift template gives the officer who chooses it.
CREATE TABLE ShiftTemplatePost (ShiftTemplateID INTEGER, Assignment_ID INTEGER, Start_Time TEXT, End_Time TEXT);
INSERT INTO ShiftTemplatePost VALUES (1, 301, '07:00:00', '19:00:00');
INSERT INTO ShiftTemplatePost VALUES (1, 302, '07:00:00', '19:00:00');
INSERT INTO ShiftTemplatePost VALUES (2, 301, '19:00:00', '07:00:00');

-- Each day's activities: one per post and day (Post_ID is the post's Schedule_ID), or one a device began itself.
-- Columns and checkpoint times as the app keeps them; Activity_ID is the device's own and stays empty here.
CREATE TABLE Activity (Activity_ID INT, Schedule_ID INTEGER PRIMARY KEY AUTOINCREMENT, Post_GuID TEXT, Post_ID INTEGER,
    Post_Date TEXT, Post_Actual_Start_Time TEXT, Post_Actual_End_Time TEXT, Post_Start_Time TEXT, Route_Start_Time TEXT,
    Post_End_Time TEXT, ScheduleTimeChanged TEXT, PostTimeChanged TEXT, Officer_ID INT, Post_Status INT, Note TEXT, AddNote TEXT,
    Assignment_ID INT, IsSelf_Initiated BOOLEAN, LocationSectionID INTEGER, LocationStr TEXT, NSchedule INT, Updated INT, Post_CAT INT,
    Group_ID INTEGER);
CREATE TABLE ActivityRoute (RouteID INTEGER, RouteName TEXT, RouteType INT, Post_ID INTEGER, Schedule_ID INTEGER, RouteInterval INT,
    RouteTemplateID INTEGER, IsActive INT, Duration TEXT, RouteStatus INT, LogVisitExtraCheckPoint INT, LogReVisitExtraCheckPoint INT);
CREATE TABLE ActivityCheckPoint (RouteCheckPointID INTEGER PRIMARY KEY AUTOINCREMENT, RouteID INTEGER, CheckPointID INTEGER,
    CheckPointScheduledStartTime TEXT, CheckPointScheduledEndTime TEXT, CheckPointActualStartTime TEXT, CheckPointActualEndTime TEXT,
    CPActualStartTime TEXT, CheckPointStatus INT, CheckPointSkipReasonID INTEGER, IsRequired INT, Updated INT, Note TEXT, AddNote TEXT,
    CheckPointSkippingReasonName TEXT, CheckPointSkippingReasonDescription TEXT, CheckPointTypeName TEXT, CheckPointDFID INTEGER,
    CheckPointCAT INT, LocationSectionID INTEGER, IsSigned BOOLEAN, LocationStr TEXT, LayerId INT, Lat DOUBLE, Lng DOUBLE,
    Schedule_ID INTEGER, Sort_Order INT);
-- Route checkpoint ids of the days' activities start above the routes' own.
INSERT INTO sqlite_sequence (name, seq) VALUES ('ActivityCheckPoint', 10000);
-- The answers: location (Owner_ID is the activity's Schedule_ID) and checklist, checkpoint location and inventory
-- (Owner_ID or RouteCheckPointID is the route checkpoint's).
CREATE TABLE LocationOption (ID INT, Option_ID INTEGER, Element_ID INTEGER, Page_ID INTEGER, Owner_ID INTEGER, Item_ID INTEGER);
CREATE TABLE LocationText (ID INT, Text TEXT, Element_ID INTEGER, Page_ID INTEGER, Owner_ID INTEGER, Item_ID INTEGER);
CREATE TABLE Equipment (Post_GuID TEXT, ID INT, Equipment_ID INT, Equipment_Name TEXT);
CREATE TABLE GT_CheckListOption (ID INT, Option_ID INTEGER, Element_ID INTEGER, Page_ID INTEGER, Owner_ID INTEGER, Item_ID INTEGER);
CREATE TABLE GT_CheckListText (ID INT, Text TEXT, Element_ID INTEGER, Page_ID INTEGER, Owner_ID INTEGER, Item_ID INTEGER);
CREATE TABLE GT_RouteCheckPoint_LocOption (ID INT, Option_ID INTEGER, Element_ID INTEGER, Page_ID INTEGER, Owner_ID INTEGER, Item_ID INTEGER);
CREATE TABLE GT_RouteCheckPoint_LocText (ID INT, Text TEXT, Element_ID INTEGER, Page_ID INTEGER, Owner_ID INTEGER, Item_ID INTEGER);
CREATE TABLE GT_RouteCheckPoint_Inv (RouteCheckPointID INTEGER, InvStatusId INT, IssuedBy INT, PossessionBy INT, Note TEXT,
    DispositionID INT, StoredLocation TEXT, LastInventoryDate TEXT, ExpectedReturnDate TEXT);

-- Inventory: what is kept at an inventory or evidence checkpoint now; each visit's custody change updates it.
CREATE TABLE InventoryState (CheckPointID INTEGER, InvStatusId INT, IssuedBy INT, PossessionBy INT, Note TEXT,
    DispositionID INT, StoredLocation TEXT, LastInventoryDate TEXT, ExpectedReturnDate TEXT);
INSERT INTO InventoryState VALUES (106, 1, 12, 11, 'Sealed bag', NULL, 'Locker 7', '2024-05-01 08:00:00', NULL);
CREATE TABLE InventoryAction (ActionId INT, ActionName TEXT);
INSERT INTO InventoryAction VALUES (1, 'Checked in');
INSERT INTO InventoryAction VALUES (2, 'Checked out');
INSERT INTO InventoryAction VALUES (3, 'Inspected');
CREATE TABLE InventoryDisposition (DispositionID INT, DispositionName TEXT);
INSERT INTO InventoryDisposition VALUES (1, 'Returned to owner');
INSERT INTO InventoryDisposition VALUES (2, 'Destroyed');

-- Entities (the entity types and fields of GetEntityData) and evidence, found at checkpoints by their owner id.
-- The types of checkpoint entities are listed with negative ids: the app looks up a checkpoint's EntityTypeId 1 as -1.
CREATE TABLE EntityType (EntityTypeId INTEGER, EntityType TEXT, SortOrder INT);
INSERT INTO EntityType VALUES (-1, 'Vehicle', 1);
CREATE TABLE EntityField (ID INTEGER, FieldId INTEGER, DisplayName TEXT, FieldType TEXT, EntityTypeId INTEGER, ListID INTEGER, Visible BOOLEAN);
INSERT INTO EntityField VALUES (1, 1, 'Plate', 'Text Box', -1, NULL, 1);
INSERT INTO EntityField VALUES (2, 2, 'Make', 'Text Box', -1, NULL, 1);
CREATE TABLE EntityOption (EntityTypeId INTEGER, ListID INTEGER, OptionId INTEGER, OptionName TEXT, SortOrder INT);
CREATE TABLE EntityOptionToShow (EntityTypeId INTEGER, FieldId INTEGER, OptionId INTEGER, ShowFieldId INTEGER);
CREATE TABLE Entity (EntityID INTEGER, EntityTypeId INTEGER, IdentityFields TEXT, Group_ID INTEGER);
INSERT INTO Entity VALUES (1, 1, 'GV-1001 Transit van', 1);
CREATE TABLE EntityValue (EntityID INTEGER, FieldId INTEGER, FieldValue TEXT);
INSERT INTO EntityValue VALUES (1, 1, 'GV-1001');
INSERT INTO EntityValue VALUES (1, 2, 'Transit van');
CREATE TABLE Evidence (EvidenceId INTEGER, EvidenceName TEXT, Description TEXT, Group_ID INTEGER);
INSERT INTO Evidence VALUES (1, 'Locker bag 7', 'Found phone, sealed', 1);
-- Photos of an entity or an evidence item (Owner 1 entity, 3 evidence).
CREATE TABLE OwnerPhoto (OwnerType INT, OwnerId INTEGER, File_Data BLOB);

-- Feedback from the help screen, with the diagnostic files sent after it (the help pages are the folder SampleData/help).
CREATE TABLE Feedback (FeedbackID INTEGER PRIMARY KEY AUTOINCREMENT, Upload_User TEXT, Upload_Time DATETIME, LogDate TEXT,
    UserId TEXT, SiteId TEXT, Email TEXT, Phone TEXT, FactoryDeviceId TEXT, MacAddress TEXT, IPAddress TEXT, ConnectionState TEXT,
    OemInfo TEXT, OS TEXT, NetFramework TEXT, Description TEXT);
CREATE TABLE FeedbackFile (FeedbackID INTEGER, Content BLOB, Upload_Time DATETIME);

INSERT INTO Settings VALUES (NULL, 'WiFiSurveyEnabled', '1');
INSERT INTO Settings VALUES (NULL, 'ChecklistWithoutScan', '1');
INSERT INTO Settings VALUES (NULL, 'EnableLogVisitWithoutScan', '1');
INSERT INTO Settings VALUES (NULL, 'EnableInventory', '1');
INSERT INTO Settings VALUES (NULL, 'EnableEvidence', '1');
-- The map section of inspection checkpoints (picture notes: CameraEnabled, in 30-ir.sql).
INSERT INTO Settings VALUES (NULL, 'Inspection.AllowMap', '1');
