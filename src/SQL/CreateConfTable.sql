-- Utility options kept at HQ.
CREATE TABLE RROPT_Configuration (
	Name nvarchar(50) NOT NULL PRIMARY KEY,
	Value nvarchar(255) NULL
)
GO
