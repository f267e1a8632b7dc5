-- Importazione da Commesse, eseguita come un solo comando in una transazione: le ore delle
-- commesse chiuse, per anno e mese, sostituiscono i lavori degli anni importati; le ore di
-- presenza sono le ore lavorative del calendario nel mese per il numero di addetti.
DELETE FROM CarGest.dbo.lavori
WHERE lavori_anno IN (SELECT anno FROM CarGest.dbo.importazione_commesse)

INSERT INTO CarGest.dbo.lavori (lavori_anno, lavori_mese, lavori_numero, lavori_tot_ore_preventivate,
    lavori_tot_ore_lavorate, lavori_tot_ore_fatturate, lavori_tot_ore_presenza)
SELECT i.anno, i.mese, COUNT(*), SUM(i.ore_preventivate), SUM(i.ore_lavorate), SUM(i.ore_fatturate),
    (SELECT SUM(c.calendario_ore_giornata_lavorativa) FROM CarGest.dbo.calendario c
     WHERE c.calendario_giorno >= DATEADD(month, i.mese - 1, DATEADD(year, i.anno - 1900, 0))
       AND c.calendario_giorno < CarGest.dbo.fn_DataFineInizioPeriodo(i.anno, i.mese))
    * (SELECT a.addetti_numero FROM CarGest.dbo.addetti a
       WHERE a.addetti_anno = i.anno AND a.addetti_mese = i.mese)
FROM CarGest.dbo.importazione_commesse i
GROUP BY i.anno, i.mese
