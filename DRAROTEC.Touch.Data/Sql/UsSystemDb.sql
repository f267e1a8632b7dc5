-- Tables of the system database (catalog UsSystem) that TouchFlow reads and writes: the machine
-- resources (Industria 4.0) and their registrations. TouchFlow does not create this database.
IF OBJECT_ID(N'dbo.RisorseI40') IS NULL
CREATE TABLE dbo.RisorseI40 (
    Identificativo nvarchar(50) NOT NULL PRIMARY KEY,
    Descrizione nvarchar(100) NOT NULL DEFAULT '',
    TokenCorrente nvarchar(50) NULL)
GO
-- A registration runs on a machine from Inizio to Fine; the punches of the work done on it carry its Token.
IF OBJECT_ID(N'dbo.Registrazioni40') IS NULL
CREATE TABLE dbo.Registrazioni40 (
    Id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    Identificativo nvarchar(50) NOT NULL,
    Token nvarchar(50) NOT NULL,
    Inizio datetime NOT NULL,
    Fine datetime NULL)
GO
