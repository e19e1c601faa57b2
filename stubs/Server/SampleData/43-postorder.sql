-- Sample data of the back office's stand-in: the post order level of each officer at a site.
-- The pages of a site are the files of postorders/<site id>/, Level<n>.html for level n.

CREATE TABLE PostOrderLevel (User_ID INTEGER, Group_ID INTEGER, Level INT);
INSERT INTO PostOrderLevel VALUES (11, 1, 2);
INSERT INTO PostOrderLevel VALUES (12, 1, 1);
INSERT INTO PostOrderLevel VALUES (11, 2, 1);
