-- The module's tables, for MariaDB. An ID of -1 stands for nobody.
CREATE TABLE wit_project (
	id INT AUTO_INCREMENT PRIMARY KEY,
	shortname VARCHAR(100) NOT NULL,
	closed TINYINT(1) NOT NULL DEFAULT 0,
	issueid INT NOT NULL DEFAULT -1
);

CREATE TABLE wit_projectsetting (
	projectid INT NOT NULL,
	name VARCHAR(50) NOT NULL,
	value VARCHAR(255),
	PRIMARY KEY (projectid, name)
);

CREATE TABLE wit_issue (
	id INT AUTO_INCREMENT PRIMARY KEY,
	projectid INT NOT NULL DEFAULT -1,
	title VARCHAR(255),
	subject VARCHAR(255),
	summary TEXT,
	initialthoughtid INT,
	createddate DATETIME NOT NULL,
	modifieddate DATETIME NOT NULL,
	complete TINYINT(1) NOT NULL DEFAULT 0,
	completeddate DATETIME NOT NULL,
	completedbyid INT NOT NULL DEFAULT -1,
	closed TINYINT(1) NOT NULL DEFAULT 0,
	assignedtoid INT NOT NULL DEFAULT -1,
	createdbyid INT NOT NULL DEFAULT -1
);

CREATE TABLE wit_issuesetting (
	issueid INT NOT NULL,
	name VARCHAR(50) NOT NULL,
	value VARCHAR(255),
	PRIMARY KEY (issueid, name)
);

CREATE TABLE wit_issuedetail (
	id INT AUTO_INCREMENT PRIMARY KEY,
	issueid INT NOT NULL,
	thoughttype VARCHAR(50) NOT NULL,
	createdbyid INT NOT NULL DEFAULT -1,
	createddate DATETIME NOT NULL,
	isprivate TINYINT(1) NOT NULL DEFAULT 0,
	hasattachments TINYINT(1) NOT NULL DEFAULT 0,
	createdbyipaddress VARCHAR(50),
	thoughtcontent TEXT
);

CREATE TABLE wit_attribute (
	id INT AUTO_INCREMENT PRIMARY KEY,
	name VARCHAR(100) NOT NULL,
	value VARCHAR(255),
	active TINYINT(1) NOT NULL DEFAULT 1,
	ordering INT NOT NULL DEFAULT 0,
	application VARCHAR(50) NOT NULL,
	attributetype VARCHAR(50) NOT NULL,
	forumid INT NOT NULL DEFAULT -1,
	createdbyid INT NOT NULL DEFAULT -1,
	createddate DATETIME NOT NULL
);

CREATE TABLE wit_issueattribute (
	id INT AUTO_INCREMENT PRIMARY KEY,
	issueid INT NOT NULL,
	attributeid INT NOT NULL,
	createdbyid INT NOT NULL DEFAULT -1,
	createddate DATETIME NOT NULL
);

CREATE TABLE wit_file (
	id INT AUTO_INCREMENT PRIMARY KEY,
	projectid INT NOT NULL,
	issueid INT NOT NULL DEFAULT -1,
	filepath VARCHAR(255) NOT NULL,
	displayname VARCHAR(255),
	title VARCHAR(255),
	filesize INT NOT NULL DEFAULT 0,
	nrofdownloads INT NOT NULL DEFAULT 0,
	contenttype VARCHAR(100),
	createdbyid INT NOT NULL DEFAULT -1,
	createddate DATETIME NOT NULL
);

CREATE TABLE tt_servicetype (
	id INT AUTO_INCREMENT PRIMARY KEY,
	name VARCHAR(100) NOT NULL,
	rateperhour DECIMAL(10,2) NOT NULL DEFAULT 0
);

CREATE TABLE tt_timeentry (
	id INT AUTO_INCREMENT PRIMARY KEY,
	issueid INT NOT NULL,
	servicetypeid INT NOT NULL,
	minutes INT NOT NULL DEFAULT 0,
	entrydate DATETIME NOT NULL,
	description VARCHAR(255)
);
