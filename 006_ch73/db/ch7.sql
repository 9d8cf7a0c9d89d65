-- ch7: the articles that Search looks through (PostgreSQL).
CREATE TABLE Article (
	id serial PRIMARY KEY,
	title varchar(200) NOT NULL,
	author varchar(50) NOT NULL
);

INSERT INTO Article (title, author) VALUES
	('Ajax入門', '山田太郎'),
	('AJAXとXSLT', '佐藤花子'),
	('ASP.NETの基礎', '鈴木一郎'),
	('XMLとWebサービス', '山田太郎');
