-- Sample data of the back office's stand-in: the company, its sites, users, settings and lookup tables.
-- Passwords are kept plain here; the server decodes what the app sends (CUtils/AesCrypto) and compares.

CREATE TABLE Company (Company_ID INT, Name TEXT, AdminUser TEXT, AdminPassword TEXT,
    AppUserName TEXT, AppUserKeyCode TEXT, AppUserKeyCodeA TEXT, SSOEnabled BOOLEAN,
    WebRequestTimeout INT, ConnectionTimeout INT, CertSign TEXT, SupportedPublicKey TEXT, DisableScreenShot BOOLEAN,
    Function TEXT, ClientId TEXT, ClientSecret TEXT, Scope TEXT, ApplicationURL TEXT, AuthenticationURL TEXT, AccessTokenURL TEXT,
    ProfileURL TEXT, ProfileMethod TEXT, ProfileContentType TEXT, UserField TEXT, UserPattern TEXT);
INSERT INTO Company (Company_ID, Name, AdminUser, AdminPassword, AppUserName, AppUserKeyCode, AppUserKeyCodeA, SSOEnabled,
    WebRequestTimeout, ConnectionTimeout, CertSign, SupportedPublicKey, DisableScreenShot, Function)
    VALUES (1, 'Sample Security', 'admin@sample.test', 'admin123',
    'D3MAppSetup', 'app-key-ios', 'app-key-android', 0, 30000, 30000, '', '', 0, 'vsoc');
-- A company whose officers sign in through its identity provider (SSO), which this server stands in for: the admin
-- reply puts this server's address before the provider's paths. The data service holds the first company's sites and
-- users, and takes this company's app key as the password of an officer who signed in here.
INSERT INTO Company VALUES (2, 'Single Sign-On Security', 'admin@sso.test', 'sso123',
    'D3MAppSetup', 'sso-app-key-ios', 'sso-app-key-android', 1, 30000, 30000, '', '', 0, 'vsoc',
    'zalrobex-mobile', 'sso-client-secret', 'openid profile', 'zalrobex:/oauth2redirect', '/sso/authorize',
    '/sso/token', '/sso/userinfo', 'GET', 'application/json', 'preferred_username', '');
-- The tokens the provider handed out.
CREATE TABLE SsoToken (Token TEXT, User_ID INTEGER, Company_ID INT);

CREATE TABLE Site (Group_ID INTEGER, Name TEXT, GroupTimeZoneID INT, GroupTimeZoneName TEXT);
INSERT INTO Site VALUES (1, 'Harbour Gate', 0, 'UTC');
INSERT INTO Site VALUES (2, 'North Warehouse', 0, 'UTC');

CREATE TABLE Users (User_ID INTEGER, UserName TEXT, Password TEXT, First_Name TEXT, Last_Name TEXT, Empl_ID TEXT,
    RoleToken TEXT, Active BOOLEAN);
INSERT INTO Users VALUES (11, 'officer1', 'pass1', 'Olive', 'Officer', 'E-011',
    'UI_073,UI_130,UI_160,UI_1200,UI_1201,UI_1202,UI_1203,UI_1204,UI_1401,UI_1402,UI_1403,UI_1404', 1);
INSERT INTO Users VALUES (12, 'officer2', 'pass2', 'Oscar', 'Guard', 'E-012', 'UI_073,UI_160', 1);
INSERT INTO Users VALUES (13, 'former', 'pass3', 'Fay', 'Former', 'E-013', 'UI_073', 0);

-- The sites each user may choose.
CREATE TABLE UserSite (User_ID INTEGER, Group_ID INTEGER);
INSERT INTO UserSite VALUES (11, 1);
INSERT INTO UserSite VALUES (11, 2);
INSERT INTO UserSite VALUES (12, 1);
INSERT INTO UserSite VALUES (13, 1);

-- One row per log-in of a device; the initial info hands its LoginID to the app.
CREATE TABLE Login (LoginID INTEGER PRIMARY KEY AUTOINCREMENT, User_ID INTEGER, Group_ID INTEGER,
    DeviceID TEXT, DeviceModel TEXT, LoginTime DATETIME, LogoutTime DATETIME);

-- Group_ID NULL: for every site; a site's own row of a key replaces it.
CREATE TABLE Settings (Group_ID INTEGER, keyName TEXT, keyValue TEXT);
INSERT INTO Settings VALUES (NULL, 'LogEnabled', '1');
INSERT INTO Settings VALUES (NULL, 'EnableHelpLog', '1');
INSERT INTO Settings VALUES (NULL, 'ServiceConnection.RetryTimes', '1');
INSERT INTO Settings VALUES (NULL, 'EnableInspection', '1');
INSERT INTO Settings VALUES (NULL, 'EnableEntitySearch', '1');
INSERT INTO Settings VALUES (NULL, 'EnableCheckpointManagement', '1');
INSERT INTO Settings VALUES (NULL, 'EnablePanic', '1');
INSERT INTO Settings VALUES (NULL, 'AssetManagementEnable', '1');
INSERT INTO Settings VALUES (NULL, 'EnableRosterOnOff', '0');
INSERT INTO Settings VALUES (2, 'EnableRosterOnOff', '1');

CREATE TABLE ShiftTemplate (ShiftTemplateID INTEGER, ShiftTemplateName TEXT, Group_ID INTEGER);
INSERT INTO ShiftTemplate VALUES (1, 'Day patrol', 1);
INSERT INTO ShiftTemplate VALUES (2, 'Night patrol', 1);
-- At Harbour Gate an officer chooses a shift template after log-in and confirms it by typing its name.
INSERT INTO Settings VALUES (1, 'ShiftTemplateMode', '1');
INSERT INTO Settings VALUES (1, 'ConfirmShiftTemplate', '1');
-- North Warehouse tracks the officers' location, a fix every 30 seconds at most.
INSERT INTO Settings VALUES (2, 'XpsEnabled', '1');
INSERT INTO Settings VALUES (2, 'XpsSampleIntervalByTime', '30');

-- Lookup tables of the initial info (table and column names as the app reads them).
CREATE TABLE Shift (Shift_ID INTEGER, Shift_Name TEXT, Shift_From TEXT, Shift_To TEXT, Group_ID INTEGER);
INSERT INTO Shift VALUES (1, 'Day', '07:00:00', '19:00:00', NULL);
INSERT INTO Shift VALUES (2, 'Night', '19:00:00', '07:00:00', NULL);

CREATE TABLE ActivityType (Assignment_ID INTEGER, Assignment_Name TEXT);
INSERT INTO ActivityType VALUES (1, 'Self_Initiated');
INSERT INTO ActivityType VALUES (2, 'Patrol');

CREATE TABLE ActivityStatus (StatusID INT, StatusName TEXT);
INSERT INTO ActivityStatus VALUES (0, 'Scheduled');
INSERT INTO ActivityStatus VALUES (2, 'Pass On');
INSERT INTO ActivityStatus VALUES (4, 'Pass Down');
INSERT INTO ActivityStatus VALUES (8, 'In Progress');
INSERT INTO ActivityStatus VALUES (16, 'Completed');

CREATE TABLE DispatchType (Option_ID INTEGER, Name TEXT);
INSERT INTO DispatchType VALUES (1, 'Alarm');
INSERT INTO DispatchType VALUES (2, 'Escort');

CREATE TABLE DispatchStatus (Status_ID INT, Status_Name TEXT);
INSERT INTO DispatchStatus VALUES (400, 'On Route');
INSERT INTO DispatchStatus VALUES (410, 'On Hold');
INSERT INTO DispatchStatus VALUES (420, 'On Scene');
INSERT INTO DispatchStatus VALUES (430, 'Cleared');
INSERT INTO DispatchStatus VALUES (440, 'Completed');
INSERT INTO DispatchStatus VALUES (460, 'Sent');
INSERT INTO DispatchStatus VALUES (481, 'Suspend');
INSERT INTO DispatchStatus VALUES (482, 'Resume');

CREATE TABLE CP_SkippingReason (CheckPointSkippingReasonID INTEGER, CheckPointSkippingReasonDescription TEXT);
INSERT INTO CP_SkippingReason VALUES (1, 'Blocked access');
INSERT INTO CP_SkippingReason VALUES (2, 'Other');

CREATE TABLE CP_Type (IR_Typ_ID INTEGER, Name TEXT);
INSERT INTO CP_Type VALUES (1, 'Door check');

CREATE TABLE CP_CheckPoint (CheckPointID INTEGER, CheckPointName TEXT, CheckPointBarCode TEXT, NfcTagCode TEXT,
    CheckPointDFID INTEGER, Latitude DOUBLE, Longitude DOUBLE, LocationStr TEXT, ScanOnly BOOLEAN, Group_ID INTEGER);
INSERT INTO CP_CheckPoint VALUES (101, 'Main gate', 'CP-101', '04A1B2C3', 1, 51.5010, -0.1200, '', 0, 1);
INSERT INTO CP_CheckPoint VALUES (102, 'Loading dock', 'CP-102', '04A1B2C4', 1, 51.5020, -0.1210, '', 0, 1);
INSERT INTO CP_CheckPoint VALUES (103, 'Fence east', 'CP-103', '04A1B2C5', 1, 51.5030, -0.1220, '', 1, 1);
INSERT INTO CP_CheckPoint VALUES (201, 'Warehouse door', 'CP-201', '04A1B2D1', 1, 52.1000, -0.5000, '', 0, 2);
