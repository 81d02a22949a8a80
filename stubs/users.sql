-- Stand-in of the host's user table.
CREATE TABLE cuyahoga_user (
	userid INT AUTO_INCREMENT PRIMARY KEY,
	username VARCHAR(50) NOT NULL UNIQUE
);
