-- pubs: the employees and their jobs (PostgreSQL), in the plainest form that the pages need.
-- First names compare without regard to case, as under SQL Server's default collation.
CREATE COLLATION ci (provider = icu, locale = 'und-u-ks-level2', deterministic = false);

CREATE TABLE jobs (
	job_id smallint PRIMARY KEY,
	job_desc varchar(50) NOT NULL
);

CREATE TABLE employee (
	emp_id char(9) PRIMARY KEY,
	fname varchar(20) COLLATE ci NOT NULL,
	lname varchar(30) NOT NULL,
	job_id smallint NOT NULL REFERENCES jobs
);

INSERT INTO jobs VALUES (1, 'Chief Executive Officer'), (2, 'Editor'), (3, 'Designer');
INSERT INTO employee VALUES
	('MAS70474F', 'Maria', 'Sommer', 2),
	('MPL36199F', 'Maria', 'Pontes', 3),
	('MJM42217M', 'Martin', 'Jensen', 1),
	('AMD15433F', 'Amanda', 'Chang', 3),
	('PTC11962M', 'Paolo', 'Accorti', 2);
