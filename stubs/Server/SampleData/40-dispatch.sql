-- Sample data of the back office's stand-in: dispatches sent to the officers of Harbour Gate, and the dispatch forms.

-- The event log and attachments of a dispatch (its narrative HTML).
INSERT INTO Settings VALUES (NULL, 'DispatchNarrativeEnabled', '1');
-- Harbour Gate's officers are notified (in the status bar) of dispatches sent or changed for them.
INSERT INTO Settings VALUES (1, 'DspNotiEnabled', 'true');
INSERT INTO Settings VALUES (1, 'DspNotification_Icon', 'true');

-- The statuses the app sets besides those of 10-company.sql (Pending/Received, end all).
INSERT INTO DispatchStatus VALUES (450, 'Received');
INSERT INTO DispatchStatus VALUES (490, 'End All');

-- A request (event) of the dispatcher, or a self-dispatch a device sent (Dispatch_Cat 1, PP_Guid
-- the device's key for it). Column names as the app's Request table.
CREATE TABLE DSP_Request (Request_ID INTEGER PRIMARY KEY AUTOINCREMENT, Group_ID INTEGER, LocationSectionID TEXT,
    DynamicForm_Type_ID TEXT, Summary TEXT, LOCATION TEXT, REQUEST_NOTE TEXT, REQUEST_DATE_TIME TEXT,
    REQUEST_Narrative TEXT, REQUEST_DetailInfo TEXT, REQUEST_Attachments TEXT, PP_Guid TEXT, Dispatch_Cat TEXT);
-- One officer sent to a request. Downloaded 0: the dispatcher sent or changed it since the
-- officer's device last downloaded it (Change_ID is the dispatcher's change number). CreatedBy: the user
-- who made it, the dispatcher (user 1, a back-office account) or the officer for a self-dispatch.
CREATE TABLE DSP_Activity (Activity_ID INTEGER PRIMARY KEY AUTOINCREMENT, Activity_GuID TEXT, Request_ID INTEGER, User_ID INTEGER,
    Activity_Actual_Starting_Time TEXT, Activity_Actual_Complete_Time TEXT, Activity_Required_Starting_Time TEXT,
    Activity_Required_Complete_Time TEXT, Time_Call_Received TEXT, Activity_Status_ID TEXT, Change_ID INTEGER,
    Latitude TEXT, Longitude TEXT, AssociatedLayerID TEXT, OnOffSite TEXT, CreatedBy TEXT, Request_Description TEXT,
    Event_GUID TEXT, Downloaded BOOLEAN);
-- Notes of an activity (Owner_ID); the dispatcher's have no Note_GUID.
CREATE TABLE DSP_Narrative (Note TEXT, AddNote TEXT, Owner_ID INTEGER, ChangeTime TEXT, Note_GUID TEXT, Officer_ID TEXT,
    First_Name TEXT, Last_Name TEXT, TimeZone TEXT, DateTime TEXT);
-- Answers of a request's form (Owner_ID), per section (Page_ID).
CREATE TABLE DSP_LocationOption (DSP_Option_ID INTEGER PRIMARY KEY AUTOINCREMENT, Option_ID TEXT, Element_ID TEXT, Owner_ID INTEGER,
    Page_ID TEXT, Item_ID TEXT, Add_Num TEXT);
CREATE TABLE DSP_LocationText (DSP_Text_ID INTEGER PRIMARY KEY AUTOINCREMENT, Text TEXT, Element_ID TEXT, Owner_ID INTEGER,
    Page_ID TEXT, Item_ID TEXT, Add_Num TEXT);
-- Status changes the officers sent (UpdateASD), and photos (UploadDSPImg).
CREATE TABLE DSP_Status (Activity_ID INTEGER, Status_ID INT, ChangeTime TEXT, User_ID INTEGER);
CREATE TABLE DSP_Image (Image_ID INTEGER PRIMARY KEY AUTOINCREMENT, Request_ID INTEGER, FileName TEXT, Description TEXT,
    Image BLOB, Upload_User TEXT, Upload_Time DATETIME);

INSERT INTO DSP_Request VALUES (9001, 1, '20', '1', 'Alarm at the loading dock', 'Loading dock', 'Zone 4 door contact',
    '2024-05-01 07:55:00', '<p>Door contact open since 07:50.</p>', 'Zone 4', '<a href="files/9001/dock-camera.jpg">dock-camera.jpg</a>', NULL, '0');
INSERT INTO DSP_Request VALUES (9002, 1, '20', '2', 'Escort to car park', 'Reception', '', '2024-05-01 08:10:00',
    '', '', '', NULL, '0');
INSERT INTO DSP_Request VALUES (9003, 1, '20', '1', 'Alarm at the fence', 'Fence east', '', '2024-05-01 06:30:00',
    '', '', '', NULL, '0');
INSERT INTO DSP_Activity VALUES (7001, NULL, 9001, 11, NULL, NULL, '2024-05-01 08:00:00', '2024-05-01 08:30:00',
    '2024-05-01 07:55:00', '460', 1, '1000', '1000', '-1', NULL, '1', 'Check the door and reset the alarm', 'EV-9001', 0);
INSERT INTO DSP_Activity VALUES (7002, NULL, 9002, 12, NULL, NULL, '2024-05-01 08:15:00', '2024-05-01 08:45:00',
    '2024-05-01 08:10:00', '460', 1, '1000', '1000', '-1', NULL, '1', 'Visitor waits at reception', 'EV-9002', 0);
-- Put on hold by the officer, to be resumed when the other one is completed.
INSERT INTO DSP_Activity VALUES (7003, NULL, 9003, 11, '2024-05-01 06:40:00', NULL, '2024-05-01 06:35:00', '2024-05-01 07:00:00',
    '2024-05-01 06:30:00', '481', 3, '1000', '1000', '-1', NULL, '1', 'Fence alarm', 'EV-9003', 1);
INSERT INTO DSP_Narrative VALUES ('<p>Caller: night shift lead</p>', '', 7001, '2024-05-01 07:56:00', NULL, NULL, 'Dana',
    'Dispatcher', 'UTC', '2024-05-01 07:56:00');
INSERT INTO DSP_LocationText VALUES (1, 'Building B', '200', 9001, '20', '2001', '1');

-- The dispatch forms in the device's system database (see 30-ir.sql); types as DispatchType.
CREATE TABLE IRDB.DDy_Access ( IR_Typ_ID INTEGER, Sctn_ID INTEGER, Item_ID INTEGER, Option_ID INTEGER, Access_Type INTEGER );
CREATE TABLE IRDB.DDy_Element ( Click BIT, Element_ID INTEGER, Type TEXT);
CREATE TABLE IRDB.DDy_Item ( Attribute NUMERIC, For_Sctn INTEGER, Sort_Order INTEGER, Initial_Load BIT, Item_ID INTEGER, For_Element INTEGER, Name TEXT );
CREATE TABLE IRDB.DDy_Option ( For_Element INTEGER, Name TEXT, Option_ID INTEGER, Sort_Order INTEGER );
CREATE TABLE IRDB.DDy_Sctn ( Type TEXT, Sctn_ID INTEGER, Name TEXT );
CREATE TABLE IRDB.DDy_Selected_Element ( For_Item INTEGER, For_Option INTEGER, Show_Item INTEGER );
CREATE TABLE IRDB.DDy_Type ( Cat INTEGER, Name TEXT, Sort_Order INTEGER, Type_ID INTEGER, [DESC] TEXT, CoordRequired BIT );
CREATE TABLE IRDB.DDy_Type_Sctn ( Access INTEGER, Sort_Order INTEGER, For_Sctn INTEGER, For_Type INTEGER );

INSERT INTO IRDB.DDy_Type VALUES (2, 'Alarm', 1, 1, 'Alarm response', 0);
INSERT INTO IRDB.DDy_Type VALUES (2, 'Escort', 2, 2, 'Escort a person', 0);
INSERT INTO IRDB.DDy_Sctn VALUES ('Location', 20, 'Location');
INSERT INTO IRDB.DDy_Sctn VALUES ('Dynamic', 21, 'Response');
INSERT INTO IRDB.DDy_Type_Sctn VALUES (1, -1, 20, 1);
INSERT INTO IRDB.DDy_Type_Sctn VALUES (1, 1, 21, 1);
INSERT INTO IRDB.DDy_Type_Sctn VALUES (1, -1, 20, 2);
INSERT INTO IRDB.DDy_Element VALUES (0, 200, 'Text Box');
INSERT INTO IRDB.DDy_Item VALUES (0, 20, 1, 1, 2001, 200, 'Building');
INSERT INTO IRDB.DDy_Item VALUES (1, 21, 1, 1, 2101, 200, 'Action taken');
