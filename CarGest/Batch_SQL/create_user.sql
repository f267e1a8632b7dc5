-- Login e utente CarGest_User, proprietario del database CarGest (connessione master).
-- La password deve essere quella di CarGestConnString e CarGestEntities nel file .config.
IF NOT EXISTS (SELECT * FROM sys.server_principals WHERE name = N'CarGest_User')
    CREATE LOGIN CarGest_User WITH PASSWORD = N'CgUser10', CHECK_POLICY = OFF
GO
USE CarGest
GO
IF NOT EXISTS (SELECT * FROM sys.database_principals WHERE name = N'CarGest_User')
    CREATE USER CarGest_User FOR LOGIN CarGest_User
GO
EXEC sp_addrolemember N'db_owner', N'CarGest_User'
GO
USE master
GO
