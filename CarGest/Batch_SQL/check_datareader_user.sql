-- Utenti di sola lettura del database Commesse (connessione master): l'utente dei report
-- esterni (USERNAMEOLTRE3D / PASSWORDOLTRE3D, da CommesseUserConnString) e CarGest_User,
-- che legge Commesse durante l'importazione.
IF NOT EXISTS (SELECT * FROM sys.server_principals WHERE name = N'USERNAMEOLTRE3D')
    CREATE LOGIN [USERNAMEOLTRE3D] WITH PASSWORD = N'PASSWORDOLTRE3D', CHECK_POLICY = OFF
GO
USE Commesse
GO
IF NOT EXISTS (SELECT * FROM sys.database_principals WHERE name = N'USERNAMEOLTRE3D')
    CREATE USER [USERNAMEOLTRE3D] FOR LOGIN [USERNAMEOLTRE3D]
GO
EXEC sp_addrolemember N'db_datareader', N'USERNAMEOLTRE3D'
GO
IF NOT EXISTS (SELECT * FROM sys.database_principals WHERE name = N'CarGest_User')
    CREATE USER CarGest_User FOR LOGIN CarGest_User
GO
EXEC sp_addrolemember N'db_datareader', N'CarGest_User'
GO
USE master
GO
