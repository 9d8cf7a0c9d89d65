-- ch9: the places on the map, by their point on the big picture (PostgreSQL).
CREATE TABLE MapInfo (
	id serial PRIMARY KEY,
	xPos int NOT NULL,
	yPos int NOT NULL,
	description varchar(200) NOT NULL
);

INSERT INTO MapInfo (xPos, yPos, description) VALUES
	(100, 100, '火车站'),
	(140, 100, '博物馆'),
	(600, 450, '人民公园');
