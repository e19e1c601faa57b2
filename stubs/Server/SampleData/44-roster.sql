-- Sample data of the back office's stand-in: districts, call signs and rosters of North Warehouse, where roster on/off is on.

CREATE TABLE District (DistrictID INTEGER, DistrictName TEXT, Group_ID INTEGER);
INSERT INTO District VALUES (1, 'North', 2);
INSERT INTO District VALUES (2, 'South', 2);

-- A call sign works in a district, may keep to one shift and may be an officer's usual one.
CREATE TABLE CallSign (CallSignID INTEGER, CallSignName TEXT, Group_ID INTEGER, DistrictID INTEGER, ShiftID INTEGER, DefaultUser_ID INTEGER);
INSERT INTO CallSign VALUES (11, 'Alpha 1', 2, 1, 1, 11);
INSERT INTO CallSign VALUES (12, 'Alpha 2', 2, 1, 2, NULL);
INSERT INTO CallSign VALUES (21, 'Bravo 1', 2, 2, NULL, 14);

-- The shifts officers are scheduled for.
CREATE TABLE RosterSchedule (User_ID INTEGER, Group_ID INTEGER, Shift_ID INTEGER, DistrictID INTEGER, CallSignID INTEGER);
INSERT INTO RosterSchedule VALUES (11, 2, 1, 1, 11);

-- Who went on roster; an open roster has no CheckoutTime.
CREATE TABLE Roster (RosterID INTEGER PRIMARY KEY AUTOINCREMENT, User_ID INTEGER, Group_ID INTEGER, DistrictID INTEGER, DistrictName TEXT,
    CallSignID INTEGER, CallSignName TEXT, ShiftID INTEGER, DeviceID TEXT, IPAddress TEXT, CheckinTime DATETIME, CheckoutTime DATETIME);

-- officer3 is on duty as Bravo 1, with a case still open on that call sign.
INSERT INTO Users VALUES (14, 'officer3', 'pass4', 'Nina', 'Night', 'E-014', 'UI_073,UI_160', 1);
INSERT INTO UserSite VALUES (14, 2);
INSERT INTO Roster (User_ID, Group_ID, DistrictID, DistrictName, CallSignID, CallSignName, DeviceID, CheckinTime)
    VALUES (14, 2, 2, 'South', 21, 'Bravo 1', 'device-14', datetime('now', 'localtime', '-1 hours'));

CREATE TABLE CallSignCase (CallSignID INTEGER, DISPLAY_ID TEXT, Closed BOOLEAN);
INSERT INTO CallSignCase VALUES (21, 'DSP-0042', 0);
