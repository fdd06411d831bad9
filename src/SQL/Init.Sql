-- The add-ons' own settings: version (ID 1) and serial key (ID 2) per AppID.
CREATE TABLE RR_Application (
	AppID int NOT NULL,
	ID int NOT NULL,
	Text nvarchar(255) NULL,
	PRIMARY KEY (AppID, ID)
)
GO
