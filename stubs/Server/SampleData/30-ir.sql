-- Sample data of the back office's stand-in: incident report (IR) types, their sections, items, options and preferences.

INSERT INTO Settings VALUES (NULL, 'MaxIRNumber', '1');
INSERT INTO Settings VALUES (NULL, 'IR.EnableMapLocation', '1');
INSERT INTO Settings VALUES (NULL, 'CameraEnabled', '1');
INSERT INTO Settings VALUES (NULL, 'IR.CoordRequired', '1');

-- KeyName/ValueName as GetDefaulPreferenceSetting returns them; "0" makes the app preset the date.
CREATE TABLE IRPreference (Group_ID INTEGER, KeyName TEXT, ValueName TEXT);
INSERT INTO IRPreference VALUES (NULL, 'IRDateOccured', '0');
INSERT INTO IRPreference VALUES (NULL, 'IRDateEnded', '1');

-- The device's system database, as GetIRDBFile hands it over: its tables keep the app's own
-- names and column types. Later files may add their tables to this schema.
ATTACH DATABASE ':memory:' AS IRDB;

CREATE TABLE IRDB.Dy_Access ( IR_Typ_ID INTEGER, Sctn_ID INTEGER, Item_ID INTEGER, Option_ID INTEGER, Access_Type INTEGER );
CREATE TABLE IRDB.Dy_Element ( Click BIT, Element_ID INTEGER, Type TEXT);
CREATE TABLE IRDB.Dy_Item ( Attribute NUMERIC, For_Sctn INTEGER, Sort_Order INTEGER, Initial_Load BIT, Item_ID INTEGER, For_Element INTEGER, Name TEXT );
CREATE TABLE IRDB.Dy_Layers ( LayerId INTEGER PRIMARY KEY, LayerName TEXT );
CREATE TABLE IRDB.Dy_Option ( For_Element INTEGER, Name TEXT, Option_ID INTEGER, Sort_Order INTEGER );
CREATE TABLE IRDB.Dy_Sctn ( Type TEXT, Sctn_ID INTEGER, Name TEXT );
CREATE TABLE IRDB.Dy_Selected_Element ( For_Item INTEGER, For_Option INTEGER, Show_Item INTEGER );
CREATE TABLE IRDB.Dy_Type ( Cat INTEGER, Name TEXT, Sort_Order INTEGER, Type_ID INTEGER, [DESC] TEXT, CoordRequired BIT );
CREATE TABLE IRDB.Dy_Type_Sctn ( Access INTEGER, Sort_Order INTEGER, For_Sctn INTEGER, For_Type INTEGER );

INSERT INTO IRDB.Dy_Type VALUES (0, 'Trespass', 1, 1, 'Someone entered without leave', 1);
INSERT INTO IRDB.Dy_Type VALUES (0, 'Property damage', 2, 2, 'Something on site was damaged', 0);

-- Sort_Order -1 marks a type's location section.
INSERT INTO IRDB.Dy_Sctn VALUES ('Location', 10, 'Location');
INSERT INTO IRDB.Dy_Sctn VALUES ('Dynamic', 11, 'Details');
INSERT INTO IRDB.Dy_Type_Sctn VALUES (1, -1, 10, 1);
INSERT INTO IRDB.Dy_Type_Sctn VALUES (1, 1, 11, 1);
INSERT INTO IRDB.Dy_Type_Sctn VALUES (1, -1, 10, 2);
INSERT INTO IRDB.Dy_Type_Sctn VALUES (1, 1, 11, 2);
-- A trespass may name the vehicles involved: section n takes the entities of type n (Vehicle), item f their field f.
INSERT INTO IRDB.Dy_Sctn VALUES ('Dynamic', 1, 'Vehicle');
INSERT INTO IRDB.Dy_Type_Sctn VALUES (1, 2, 1, 1);

INSERT INTO IRDB.Dy_Element VALUES (0, 100, 'Text Box');
INSERT INTO IRDB.Dy_Element VALUES (0, 101, 'Dropdown Control');

-- Attribute 1 on an item loaded at start makes it (and its section) required.
INSERT INTO IRDB.Dy_Item VALUES (0, 10, 1, 1, 1001, 100, 'Building');
INSERT INTO IRDB.Dy_Item VALUES (1, 11, 1, 1, 1101, 100, 'What happened');
INSERT INTO IRDB.Dy_Item VALUES (0, 11, 2, 1, 1102, 101, 'Police called');
INSERT INTO IRDB.Dy_Item VALUES (0, 1, 1, 1, 1, 100, 'Plate');
INSERT INTO IRDB.Dy_Item VALUES (0, 1, 2, 1, 2, 100, 'Make');
INSERT INTO IRDB.Dy_Option VALUES (101, 'Yes', 1011, 1);
INSERT INTO IRDB.Dy_Option VALUES (101, 'No', 1012, 2);

INSERT INTO IRDB.Dy_Layers VALUES (1, 'Ground floor');

-- What the devices uploaded: the reports go into IR_Dt_* as sent (Store.Append), under the server's ids.
CREATE TABLE IR_Dt_IR (Upload_User TEXT, Upload_Time DATETIME, IR_ID INTEGER);
CREATE TABLE IRImage (IR_ID INTEGER, FileName TEXT, Description TEXT, Image BLOB, Upload_User TEXT, Upload_Time DATETIME);
CREATE TABLE IRSound (IR_ID INTEGER, Sound BLOB, Upload_User TEXT, Upload_Time DATETIME);
