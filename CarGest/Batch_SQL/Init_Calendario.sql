-- Calendario dal 2010 al 2030: 8 ore nei giorni feriali, 0 il sabato e la domenica
-- (il 01/01/1900 era lunedì: resto 5 e 6 = sabato e domenica)
WITH giorni AS (
    SELECT CAST('20100101' AS datetime) AS giorno
    UNION ALL
    SELECT DATEADD(day, 1, giorno) FROM giorni WHERE giorno < '20301231'
)
INSERT INTO dbo.calendario (calendario_giorno, calendario_ore_giornata_lavorativa)
SELECT giorno, CASE WHEN DATEDIFF(day, '19000101', giorno) % 7 >= 5 THEN 0 ELSE 8 END
FROM giorni
OPTION (MAXRECURSION 0)
GO
