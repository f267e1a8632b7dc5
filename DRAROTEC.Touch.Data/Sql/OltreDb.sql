-- Tables of the management database ("Oltre") that TouchFlow reads and writes, in the form it
-- needs them. ConvertOltreDb runs it on an older database (TF5Stelle mode) and it only creates
-- what is missing; the database file of Esterna mode has the same tables.
IF OBJECT_ID(N'dbo.Azienda') IS NULL
CREATE TABLE dbo.Azienda (Nome nvarchar(200) NOT NULL DEFAULT '', PartitaIva nvarchar(20) NOT NULL DEFAULT '', CodiceFiscale nvarchar(20) NOT NULL DEFAULT '')
GO
-- Sections PROGRAMMA (DIFFERENZIAZIONE: 0 none, 1 per department, 2 analytic; LOGO: path of the logo) and FOTO (CARTELLA: photo folder).
IF OBJECT_ID(N'dbo.Opzioni') IS NULL
CREATE TABLE dbo.Opzioni (Sezione nvarchar(50) NOT NULL, Nome nvarchar(50) NOT NULL, Valore nvarchar(500) NULL, PRIMARY KEY (Sezione, Nome))
GO
IF OBJECT_ID(N'dbo.Iva') IS NULL
CREATE TABLE dbo.Iva (IvaCod nvarchar(10) NOT NULL PRIMARY KEY, Descrizione nvarchar(100) NULL, Aliquota decimal(5, 2) NOT NULL, Ordinaria bit NOT NULL DEFAULT 0)
GO
IF OBJECT_ID(N'dbo.Reparti') IS NULL
CREATE TABLE dbo.Reparti (RepCod int NOT NULL PRIMARY KEY, Descrizione nvarchar(100) NOT NULL)
GO
IF OBJECT_ID(N'dbo.TipologieLav') IS NULL
CREATE TABLE dbo.TipologieLav (TipoLavCod int NOT NULL PRIMARY KEY, Descrizione nvarchar(100) NOT NULL)
GO
-- The departments a job type passes through; Ordine 1 is the first.
IF OBJECT_ID(N'dbo.TipologieLavReparti') IS NULL
CREATE TABLE dbo.TipologieLavReparti (TipoLavCod int NOT NULL, RepCod int NOT NULL, Ordine int NOT NULL, PRIMARY KEY (TipoLavCod, RepCod))
GO
IF OBJECT_ID(N'dbo.Operai') IS NULL
CREATE TABLE dbo.Operai (
    OpeKey int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    OpeCod int NOT NULL UNIQUE,
    OpeNome nvarchar(100) NOT NULL,
    PIN nvarchar(20) NULL,
    RepCod int NULL,
    Attivo bit NOT NULL DEFAULT 1)
GO
IF OBJECT_ID(N'dbo.AttivitaOperai') IS NULL
CREATE TABLE dbo.AttivitaOperai (AttCod nvarchar(20) NOT NULL PRIMARY KEY, AttBaseCod nvarchar(20) NULL, Descrizione nvarchar(100) NOT NULL, RepCod int NULL)
GO
-- A worker with rows here does only these activities.
IF OBJECT_ID(N'dbo.OperaiAttivita') IS NULL
CREATE TABLE dbo.OperaiAttivita (OpeKey int NOT NULL, AttCod nvarchar(20) NOT NULL, PRIMARY KEY (OpeKey, AttCod))
GO
IF OBJECT_ID(N'dbo.Clienti') IS NULL
CREATE TABLE dbo.Clienti (
    CliCod int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    Cognome nvarchar(100) NOT NULL,
    Nome nvarchar(100) NULL,
    Telefono nvarchar(30) NULL,
    Cellulare nvarchar(30) NULL,
    IvaCod nvarchar(10) NULL)
GO
IF OBJECT_ID(N'dbo.Veicoli') IS NULL
CREATE TABLE dbo.Veicoli (
    VeiCod int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    CliCod int NULL,
    Targa nvarchar(20) NOT NULL,
    Descrizione nvarchar(100) NULL,
    Colore nvarchar(50) NULL,
    TipoSmalto int NOT NULL DEFAULT 0)
GO
-- Jobs; StatoPratica 0 open, 1 work in progress, 2 work ended. OreAzienda marks company hours.
IF OBJECT_ID(N'dbo.Pratiche') IS NULL
CREATE TABLE dbo.Pratiche (
    PraCod int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    DocAnno int NOT NULL,
    DocNumero int NOT NULL,
    VeiCod int NULL,
    CliCod int NULL,
    Descrizione nvarchar(200) NULL,
    CuboMagnetico nvarchar(20) NULL,
    DataEntrata datetime NOT NULL,
    DataPrevistaConsegna datetime NULL,
    TipoLavCod int NULL,
    RepCodCurrent int NULL,
    RepOrderNumber int NULL,
    RepCodNext int NULL,
    StatoPratica int NOT NULL DEFAULT 0,
    OreAzienda bit NOT NULL DEFAULT 0,
    StatoRicalcolo int NOT NULL DEFAULT 0,
    StatoOrdineRicambi int NOT NULL DEFAULT 0,
    UNIQUE (DocAnno, DocNumero))
GO
IF OBJECT_ID(N'dbo.CategorieVoci') IS NULL
CREATE TABLE dbo.CategorieVoci (CatCod int NOT NULL PRIMARY KEY, Descrizione nvarchar(100) NOT NULL, ParentApp int NOT NULL DEFAULT 0)
GO
IF OBJECT_ID(N'dbo.VociCinquestelle') IS NULL
CREATE TABLE dbo.VociCinquestelle (VocCod int NOT NULL PRIMARY KEY, Descrizione nvarchar(200) NOT NULL, CatCod int NOT NULL DEFAULT 0, Predefinita bit NOT NULL DEFAULT 0)
GO
IF OBJECT_ID(N'dbo.VociSchedaLavori') IS NULL
CREATE TABLE dbo.VociSchedaLavori (
    VocId int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    PraCod int NOT NULL,
    Descrizione nvarchar(200) NOT NULL DEFAULT '',
    CatCod int NOT NULL DEFAULT 0,
    Quantita decimal(10, 2) NOT NULL DEFAULT 0,
    Prezzo decimal(12, 2) NOT NULL DEFAULT 0,
    VocAliqIva decimal(5, 2) NOT NULL DEFAULT 0,
    IvaCod nvarchar(10) NULL,
    OpeKey int NOT NULL DEFAULT 0)
GO
IF OBJECT_ID(N'dbo.CubiMagnetici') IS NULL
CREATE TABLE dbo.CubiMagnetici (Codice nvarchar(20) NOT NULL PRIMARY KEY)
GO
IF OBJECT_ID(N'dbo.NotePredefiniteCons') IS NULL
CREATE TABLE dbo.NotePredefiniteCons (Id int IDENTITY(1, 1) NOT NULL PRIMARY KEY, Testo nvarchar(200) NOT NULL)
GO
-- Punches (CausaleTimbratura). A clock-in or a work start is open while DataFine is NULL; a
-- pause is pending while its Causale is PAUSA_LAVORO (5).
IF OBJECT_ID(N'dbo.OreBadge') IS NULL
CREATE TABLE dbo.OreBadge (
    OreBadgeId int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    OpeCod int NOT NULL,
    DocAnno int NOT NULL DEFAULT 0,
    DocNumero int NOT NULL DEFAULT 0,
    AttCod nvarchar(20) NULL,
    Causale int NOT NULL,
    DataInizio datetime NOT NULL,
    DataFine datetime NULL,
    IdTerminale int NULL,
    Ris40Id nvarchar(50) NULL,
    Log40Token nvarchar(50) NULL,
    Contemporanea bit NOT NULL DEFAULT 0)
GO
IF OBJECT_ID(N'dbo.OrdiniRicambi') IS NULL
CREATE TABLE dbo.OrdiniRicambi (
    Id int IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    PraCod int NOT NULL,
    Descrizione nvarchar(200) NOT NULL DEFAULT '',
    Quantita decimal(10, 2) NOT NULL DEFAULT 0,
    QuantitaRicevuta decimal(10, 2) NOT NULL DEFAULT 0)
GO
IF OBJECT_ID(N'dbo.Fotografie') IS NULL
CREATE TABLE dbo.Fotografie (Id int IDENTITY(1, 1) NOT NULL PRIMARY KEY, PraCod int NOT NULL, NomeFile nvarchar(260) NOT NULL, DataInserimento datetime NOT NULL)
GO
-- Locks shared with the management program: one row per locked item.
IF OBJECT_ID(N'dbo.Blocchi') IS NULL
CREATE TABLE dbo.Blocchi (
    Tabella nvarchar(30) NOT NULL,
    Chiave nvarchar(50) NOT NULL,
    Utente nvarchar(100) NOT NULL,
    Postazione nvarchar(100) NOT NULL,
    Applicazione nvarchar(100) NOT NULL,
    DataBlocco datetime NOT NULL,
    PRIMARY KEY (Tabella, Chiave))
GO
IF OBJECT_ID(N'dbo.VersioneDb') IS NULL
CREATE TABLE dbo.VersioneDb (Versione int NOT NULL)
GO
