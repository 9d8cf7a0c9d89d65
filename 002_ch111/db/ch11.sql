-- ch11: the web messenger's users, messages and procedures (PostgreSQL).
-- User names compare without regard to case, as under SQL Server's default collation.
CREATE COLLATION ci (provider = icu, locale = 'und-u-ks-level2', deterministic = false);

-- status: 0 offline, 1 online, 2 busy, 3 away.
CREATE TABLE users (
	username varchar(50) COLLATE ci PRIMARY KEY,
	password varchar(50) NOT NULL,
	nickname varchar(50) NOT NULL,
	status int NOT NULL DEFAULT 0
);

-- UsersChanged counts the changes of any user's status, so that clients know when to reload the list.
CREATE TABLE global_info (
	UsersChanged int NOT NULL
);
INSERT INTO global_info VALUES (0);

CREATE FUNCTION users_changed() RETURNS trigger AS $$
BEGIN
	UPDATE global_info SET UsersChanged = UsersChanged + 1;
	RETURN NULL;
END
$$ LANGUAGE plpgsql;

CREATE TRIGGER users_status AFTER UPDATE OF status ON users
	FOR EACH ROW WHEN (OLD.status IS DISTINCT FROM NEW.status) EXECUTE FUNCTION users_changed();

CREATE TABLE messages (
	id serial PRIMARY KEY,
	sender varchar(50) COLLATE ci NOT NULL,
	receiver varchar(50) COLLATE ci NOT NULL,
	content text NOT NULL,
	sendtime timestamp NOT NULL DEFAULT now(),
	isread boolean NOT NULL DEFAULT false
);

-- 0 when name and password match; the user then takes the status.
CREATE FUNCTION UserLogin(p_username text, p_password text, p_status int) RETURNS int AS $$
	WITH u AS (UPDATE users SET status = p_status WHERE username = p_username AND password = p_password RETURNING 1)
	SELECT CASE WHEN EXISTS (SELECT 1 FROM u) THEN 0 ELSE 1 END
$$ LANGUAGE sql;

CREATE FUNCTION UserLogout(p_username text) RETURNS int AS $$
	UPDATE users SET status = 0 WHERE username = p_username;
	SELECT 0
$$ LANGUAGE sql;

CREATE FUNCTION SendMessage(p_myname text, p_username text, p_content text) RETURNS int AS $$
	INSERT INTO messages (sender, receiver, content) VALUES (p_myname, p_username, p_content);
	SELECT 0
$$ LANGUAGE sql;

-- The messages to me not read yet; they count as read from then on.
CREATE FUNCTION GetNewMessage(p_username text) RETURNS TABLE (id int, sender varchar, content text, sendtime timestamp) AS $$
	WITH r AS (UPDATE messages SET isread = true WHERE receiver = p_username AND NOT isread
		RETURNING messages.id, messages.sender, messages.content, messages.sendtime)
	SELECT * FROM r ORDER BY r.id
$$ LANGUAGE sql;

-- The last p_count messages between two users, oldest first.
CREATE FUNCTION GetRecentMsg(p_myname text, p_username text, p_count int) RETURNS TABLE (id int, sender varchar, receiver varchar, content text, sendtime timestamp) AS $$
	SELECT * FROM (
		SELECT m.id, m.sender, m.receiver, m.content, m.sendtime FROM messages m
		WHERE (m.sender = p_myname AND m.receiver = p_username) OR (m.sender = p_username AND m.receiver = p_myname)
		ORDER BY m.id DESC LIMIT p_count) r
	ORDER BY r.id
$$ LANGUAGE sql;

INSERT INTO users VALUES
	('alice', '123', '爱丽丝', 0),
	('bob', '123', '鲍勃', 0),
	('carol', '123', '卡罗尔', 0),
	('dave', '123', '戴夫', 0);
