-- Sample data of the back office's stand-in: a daily post at Harbour Gate with a route over three checkpoints.

-- The post each listed officer works every day at the site, from Start_Time to End_Time (site time).
CREATE TABLE Post (Schedule_ID INTEGER, Group_ID INTEGER, User_ID INTEGER, Assignment_ID INTEGER,
    Start_Time TEXT, End_Time TEXT);
INSERT INTO Post VALUES (501, 1, 11, 301, '07:00:00', '19:00:00');
INSERT INTO Post VALUES (502, 1, 12, 301, '07:00:00', '19:00:00');

CREATE TABLE GT_Route (RouteID INTEGER, RouteName TEXT, RouteType INT, Group_ID INTEGER);
INSERT INTO GT_Route VALUES (301, 'Perimeter round', 0, 1);

-- Scheduled times are offsets from the post's start.
CREATE TABLE GT_Route_CheckPoint (RouteCheckPointID INTEGER, RouteID INTEGER, CheckPointID INTEGER, Sort_Order INT,
    CheckPointScheduledStartTime TEXT, CheckPointScheduledEndTime TEXT, IsRequired BOOLEAN);
INSERT INTO GT_Route_CheckPoint VALUES (3011, 301, 101, 1, '00:00:00', '00:30:00', 1);
INSERT INTO GT_Route_CheckPoint VALUES (3012, 301, 102, 2, '00:30:00', '01:00:00', 1);
INSERT INTO GT_Route_CheckPoint VALUES (3013, 301, 103, 3, '01:00:00', '01:30:00', 0);
