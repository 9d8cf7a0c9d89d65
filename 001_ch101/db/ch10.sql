-- ch10: the photo album's categories and photos (PostgreSQL).
CREATE TABLE Category (
	CategoryID int PRIMARY KEY,
	CategoryName varchar(50) NOT NULL,
	FatherID int NOT NULL
);

CREATE TABLE Photo (
	id serial PRIMARY KEY,
	photo_path varchar(200) NOT NULL,
	photo_title varchar(100),
	photo_description text,
	photo_category_id int NOT NULL REFERENCES Category
);

-- 1 where the category has no subcategories.
CREATE FUNCTION IsLeaf(id int) RETURNS int AS $$
	SELECT CASE WHEN EXISTS (SELECT 1 FROM Category WHERE FatherID = id) THEN 0 ELSE 1 END
$$ LANGUAGE sql;

INSERT INTO Category VALUES (1, '全部', 0), (2, '风景', 1), (3, '人物', 1), (4, '山水', 2);
INSERT INTO Photo (photo_path, photo_title, photo_description, photo_category_id) VALUES
	('photos/lake.jpg', '湖', '清晨的湖面', 2),
	('photos/sunset.jpg', '日落', '海边的日落', 2),
	('photos/mountain.jpg', '山', '雪后的山峰', 4);
