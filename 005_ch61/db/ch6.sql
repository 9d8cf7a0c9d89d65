-- ch6: the news portal's news, users and panel positions, and the procedures that NewsPublish calls
-- (PostgreSQL). A procedure returns 0 where it did its work, 1 where the row is missing, already
-- there or does not match.
-- User names compare without regard to case, as under SQL Server's default collation.
CREATE COLLATION ci (provider = icu, locale = 'und-u-ks-level2', deterministic = false);

CREATE TABLE news (
	id serial PRIMARY KEY,
	title varchar(50) NOT NULL,
	content text NOT NULL,
	addtime timestamp NOT NULL DEFAULT now()
);

CREATE TABLE users (
	username varchar(50) COLLATE ci PRIMARY KEY,
	password varchar(50) NOT NULL
);

CREATE TABLE Position (
	username varchar(50) COLLATE ci NOT NULL,
	panelname varchar(50) COLLATE ci NOT NULL,
	xPos int NOT NULL,
	yPos int NOT NULL,
	PRIMARY KEY (username, panelname)
);

-- The new news' id.
CREATE FUNCTION AddNews(p_title text, p_content text) RETURNS int AS $$
	INSERT INTO news (title, content) VALUES (p_title, p_content) RETURNING id
$$ LANGUAGE sql;

CREATE FUNCTION EditNews(p_id int, p_title text, p_content text) RETURNS int AS $$
	WITH u AS (UPDATE news SET title = p_title, content = p_content WHERE id = p_id RETURNING 1)
	SELECT CASE WHEN EXISTS (SELECT 1 FROM u) THEN 0 ELSE 1 END
$$ LANGUAGE sql;

CREATE FUNCTION DeleteNews(p_id int) RETURNS int AS $$
	WITH d AS (DELETE FROM news WHERE id = p_id RETURNING 1)
	SELECT CASE WHEN EXISTS (SELECT 1 FROM d) THEN 0 ELSE 1 END
$$ LANGUAGE sql;

CREATE FUNCTION GetAllNews() RETURNS SETOF news AS $$
	SELECT * FROM news ORDER BY id DESC
$$ LANGUAGE sql;

CREATE FUNCTION GetNews(p_id int) RETURNS SETOF news AS $$
	SELECT * FROM news WHERE id = p_id
$$ LANGUAGE sql;

CREATE FUNCTION AddUser(p_username text, p_password text) RETURNS int AS $$
	WITH i AS (INSERT INTO users VALUES (p_username, p_password) ON CONFLICT DO NOTHING RETURNING 1)
	SELECT CASE WHEN EXISTS (SELECT 1 FROM i) THEN 0 ELSE 1 END
$$ LANGUAGE sql;

CREATE FUNCTION EditUser(p_username text, p_password text) RETURNS int AS $$
	WITH u AS (UPDATE users SET password = p_password WHERE username = p_username RETURNING 1)
	SELECT CASE WHEN EXISTS (SELECT 1 FROM u) THEN 0 ELSE 1 END
$$ LANGUAGE sql;

CREATE FUNCTION DeleteUser(p_username text) RETURNS int AS $$
	WITH d AS (DELETE FROM users WHERE username = p_username RETURNING 1)
	SELECT CASE WHEN EXISTS (SELECT 1 FROM d) THEN 0 ELSE 1 END
$$ LANGUAGE sql;

CREATE FUNCTION VerifyUser(p_username text, p_password text) RETURNS int AS $$
	SELECT CASE WHEN EXISTS (SELECT 1 FROM users WHERE username = p_username AND password = p_password) THEN 0 ELSE 1 END
$$ LANGUAGE sql;

CREATE FUNCTION GetAllUsers() RETURNS TABLE (username varchar) AS $$
	SELECT u.username FROM users u ORDER BY u.username
$$ LANGUAGE sql;

-- Records the panel's position, replacing one recorded before.
CREATE FUNCTION RecordPosition(p_username text, p_panelname text, p_x int, p_y int) RETURNS int AS $$
	INSERT INTO Position VALUES (p_username, p_panelname, p_x, p_y)
		ON CONFLICT (username, panelname) DO UPDATE SET xPos = EXCLUDED.xPos, yPos = EXCLUDED.yPos;
	SELECT 0
$$ LANGUAGE sql;

INSERT INTO users VALUES ('admin', 'admin');
INSERT INTO news (title, content) VALUES ('欢迎', '新闻门户开通了。'), ('天气', '明天晴。');
