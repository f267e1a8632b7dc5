-- Touch database of TouchFlow (catalog TouchFlow). InitTouchDb runs it on a new database and
-- CheckAndConvertTouchDb on an older one: it only creates what is missing.
IF OBJECT_ID(N'dbo.Terminali') IS NULL
CREATE TABLE dbo.Terminali (
    IdTerminale tinyint IDENTITY(1, 1) NOT NULL PRIMARY KEY,
    DescrizioneTerminale nvarchar(100) NOT NULL DEFAULT '',
    ModalitaOperativa nvarchar(20) NOT NULL DEFAULT 'TF5STELLE',
    SkinName nvarchar(50) NOT NULL DEFAULT 'Default',
    OltreDbConnStr nvarchar(1000) NOT NULL DEFAULT '',
    SentinelProtectionServerHostName nvarchar(100) NOT NULL DEFAULT '',
    ProtectionType int NOT NULL DEFAULT 0,
    ConBottoniEntUsc bit NOT NULL DEFAULT 0,
    TimerOperazioniAbilitato bit NOT NULL DEFAULT 0,
    DurataMaxInattivita smallint NOT NULL DEFAULT 60,
    FotoGalleryStyleName nvarchar(50) NOT NULL DEFAULT '',
    ScalingFactor float NOT NULL DEFAULT 1,
    CodiceRepartoGestito int NOT NULL DEFAULT 0,
    AssociazioniTermOpeLavAbilitate bit NOT NULL DEFAULT 0,
    AssociazioniTermOpeManAbilitate bit NOT NULL DEFAULT 0,
    DurataLavoroAbilitata bit NOT NULL DEFAULT 0,
    SpostaLavSuAltroTermAbilitato bit NOT NULL DEFAULT 0,
    VisualizzaPrezziAbilitato bit NOT NULL DEFAULT 0)
GO
-- Switches of the windows (BehaviorIDs); TermCod 0 holds for every terminal.
IF OBJECT_ID(N'dbo.UIControlsState') IS NULL
CREATE TABLE dbo.UIControlsState (
    TermCod int NOT NULL,
    BehaviorId int NOT NULL,
    Abilitato bit NOT NULL DEFAULT 0,
    Valore nvarchar(200) NULL,
    PRIMARY KEY (TermCod, BehaviorId))
GO
-- Automatic steps (BehaviorIDs.AUTOMATISMO_*) and the question each asks.
IF OBJECT_ID(N'dbo.AvvisiAutomatismi') IS NULL
CREATE TABLE dbo.AvvisiAutomatismi (
    BehaviorId int NOT NULL PRIMARY KEY,
    Abilitato bit NOT NULL DEFAULT 0,
    Testo nvarchar(500) NULL)
GO
-- Associations (CorrAssociazioneTypes): IdKey a terminal, CorrId1 a worker, CorrId2 a job or activity.
IF OBJECT_ID(N'dbo.CorrispondenzeId') IS NULL
CREATE TABLE dbo.CorrispondenzeId (
    Tipo int NOT NULL,
    IdKey nvarchar(50) NOT NULL,
    CorrId1 nvarchar(50) NOT NULL DEFAULT '',
    CorrId2 nvarchar(50) NOT NULL DEFAULT '',
    PRIMARY KEY (Tipo, IdKey, CorrId1, CorrId2))
GO
IF OBJECT_ID(N'dbo.VersioneDb') IS NULL
CREATE TABLE dbo.VersioneDb (Versione int NOT NULL)
GO
