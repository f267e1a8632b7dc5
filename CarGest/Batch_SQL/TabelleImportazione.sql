-- Preparazione dell'importazione (connessione CommesseConnString): la tabella
-- importazione_commesse di CarGest riceve le commesse chiuse di Commesse, lette dalla tabella
-- dbo.commesse (comm_cod, comm_data_chiusura, comm_ore_preventivate, comm_ore_lavorate,
-- comm_ore_fatturate).
IF OBJECT_ID(N'CarGest.dbo.importazione_commesse', N'U') IS NOT NULL
    DROP TABLE CarGest.dbo.importazione_commesse
GO
CREATE TABLE CarGest.dbo.importazione_commesse (
    commessa_cod int NOT NULL PRIMARY KEY,
    anno int NOT NULL,
    mese int NOT NULL,
    ore_preventivate float NULL,
    ore_lavorate float NULL,
    ore_fatturate float NULL
)
GO
INSERT INTO CarGest.dbo.importazione_commesse (commessa_cod, anno, mese, ore_preventivate, ore_lavorate, ore_fatturate)
SELECT comm_cod, YEAR(comm_data_chiusura), MONTH(comm_data_chiusura), comm_ore_preventivate, comm_ore_lavorate, comm_ore_fatturate
FROM dbo.commesse
WHERE comm_data_chiusura IS NOT NULL
GO
-- Fine del periodo (anno, mese): il primo giorno del mese seguente. Ricreata dopo DropFunction.
IF OBJECT_ID(N'CarGest.dbo.fn_DataFineInizioPeriodo', N'FN') IS NULL
    EXEC CarGest.sys.sp_executesql N'CREATE FUNCTION dbo.fn_DataFineInizioPeriodo (@anno int, @mese int)
RETURNS datetime
AS
BEGIN
    RETURN DATEADD(month, @mese, DATEADD(year, @anno - 1900, 0))
END'
GO
