-- Example data for the stand-in site, loaded by start.sh into an empty database.
INSERT INTO cuyahoga_user (userid, username) VALUES (1, 'admin'), (2, 'jane');

INSERT INTO wit_attribute (id, name, value, active, ordering, application, attributetype, forumid, createdbyid, createddate) VALUES
	(1, 'Open', 'open', 1, 3, 'Weltara-IssueTracker', 'STATUS', -1, 1, NOW()),
	(2, 'In progress', 'progress', 1, 2, 'Weltara-IssueTracker', 'STATUS', -1, 1, NOW()),
	(3, 'Closed', 'closed', 1, 1, 'Weltara-IssueTracker', 'STATUS', -1, 1, NOW()),
	(4, 'High', 'high', 1, 3, 'Weltara-IssueTracker', 'PRIORITY', -1, 1, NOW()),
	(5, 'Normal', 'normal', 1, 2, 'Weltara-IssueTracker', 'PRIORITY', -1, 1, NOW()),
	(6, 'Low', 'low', 1, 1, 'Weltara-IssueTracker', 'PRIORITY', -1, 1, NOW()),
	(7, '1.0', '1.0', 1, 1, 'Weltara-IssueTracker', 'VERSION', 1, 1, NOW()),
	(8, '2.0', '2.0', 1, 2, 'Weltara-IssueTracker', 'VERSION', 1, 1, NOW());

INSERT INTO wit_project (id, shortname, closed, issueid) VALUES (1, 'Website', 0, -1);
INSERT INTO wit_projectsetting (projectid, name, value) VALUES (1, 'useversions', 'True'), (1, 'showversionsinnav', 'True');

INSERT INTO wit_issue (id, projectid, title, subject, summary, initialthoughtid, createddate, modifieddate, complete, completeddate, completedbyid, closed, assignedtoid, createdbyid) VALUES
	(1, 1, 'Contact form sends no mail', 'Contact form', 'Mails from the contact form never arrive', 1, NOW(), NOW(), 0, '9999-12-31 23:59:59', -1, 0, 2, 1),
	(2, 1, 'Logo is blurred', 'Logo', 'The logo is blurred on large screens', 5, NOW(), NOW(), 0, '9999-12-31 23:59:59', -1, 0, -1, 2);
INSERT INTO wit_issuesetting (issueid, name, value) VALUES (1, 'status', 'Open'), (1, 'priority', 'High'), (2, 'status', 'Open'), (2, 'priority', 'Normal');
INSERT INTO wit_issueattribute (issueid, attributeid, createdbyid, createddate) VALUES
	(1, 1, 1, NOW()), (1, 4, 1, NOW()), (1, 7, 1, NOW()), (2, 1, 2, NOW()), (2, 5, 2, NOW());

INSERT INTO wit_issuedetail (id, issueid, thoughttype, createdbyid, createddate, isprivate, createdbyipaddress, thoughtcontent) VALUES
	(1, 1, 'DESCRIPTION', 1, NOW(), 0, '127.0.0.1', 'Messages sent with the contact form never reach the mailbox.'),
	(2, 1, 'COMMENT', 2, NOW(), 0, '127.0.0.1', 'Seen on the staging site too.'),
	(3, 1, 'COMMENT', 1, NOW(), 1, '127.0.0.1', 'The mail server refuses our relay.'),
	(4, 1, 'ISSUE-CHANGES', 1, NOW(), 1, '127.0.0.1', '<changes><change name="Status" previous="In progress" new="Open" /></changes>'),
	(5, 2, 'DESCRIPTION', 2, NOW(), 0, '127.0.0.1', 'The logo looks blurred on screens wider than 1920 pixels.');

INSERT INTO tt_servicetype (id, name, rateperhour) VALUES (1, 'Development', 60.00), (2, 'Support', 40.00);
INSERT INTO tt_timeentry (issueid, servicetypeid, minutes, entrydate, description) VALUES
	(1, 1, 90, NOW(), 'Traced the mail path'),
	(1, 2, 30, NOW(), 'Talked to the host');
