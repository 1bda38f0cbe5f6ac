-- SybeNexDB: the two tables and the ten stored procedures that SybeNexSQLServerDAL calls
CREATE DATABASE SybeNexDB
GO
USE SybeNexDB
GO

CREATE TABLE UserGroup
(
	UserGroupID int IDENTITY(1,1) PRIMARY KEY,
	Name varchar(50) NULL,
	Active bit NOT NULL
)
GO

CREATE TABLE [User]
(
	UserName varchar(20) PRIMARY KEY,
	Password varchar(50) NULL,
	Email varchar(50) NULL,
	UserGroup int NULL,
	Active bit NOT NULL
)
GO

CREATE PROCEDURE USP_UserGroupInsert @UserGroupID varchar(100) OUTPUT, @Name varchar(50), @Active bit
AS
	INSERT INTO UserGroup (Name, Active) VALUES (@Name, @Active)
	SET @UserGroupID = CONVERT(varchar(100), SCOPE_IDENTITY())
GO

CREATE PROCEDURE USP_UserGroupGet @UserGroupID int
AS
	SELECT UserGroupID, Name, Active FROM UserGroup WHERE UserGroupID = @UserGroupID
GO

CREATE PROCEDURE USP_UserGroupGetAll
AS
	SELECT UserGroupID, Name, Active FROM UserGroup
GO

CREATE PROCEDURE USP_UserGroupUpdate @UserGroupID int, @Name varchar(50), @Active bit
AS
	UPDATE UserGroup SET Name = @Name, Active = @Active WHERE UserGroupID = @UserGroupID
GO

CREATE PROCEDURE USP_UserGroupDelete @UserGroupID int
AS
	DELETE FROM UserGroup WHERE UserGroupID = @UserGroupID
GO

CREATE PROCEDURE USP_UserInsert @UserName varchar(20), @Password varchar(50), @Email varchar(50) = NULL, @UserGroup int = NULL, @Active bit
AS
	INSERT INTO [User] (UserName, Password, Email, UserGroup, Active) VALUES (@UserName, @Password, @Email, @UserGroup, @Active)
GO

CREATE PROCEDURE USP_UserGet @UserName varchar(20)
AS
	SELECT UserName, Password, Email, UserGroup, Active FROM [User] WHERE UserName = @UserName
GO

CREATE PROCEDURE USP_UserGetAll
AS
	SELECT UserName, Password, Email, UserGroup, Active FROM [User]
GO

CREATE PROCEDURE USP_UserUpdate @UserName varchar(20), @Password varchar(50), @Email varchar(50) = NULL, @UserGroup int = NULL, @Active bit
AS
	UPDATE [User] SET Password = @Password, Email = @Email, UserGroup = @UserGroup, Active = @Active WHERE UserName = @UserName
GO

CREATE PROCEDURE USP_UserDelete @UserName varchar(20)
AS
	DELETE FROM [User] WHERE UserName = @UserName
GO
