-- Filtro 1 (filtri.filtro_descr = 'filtro_fatturate'): i lavori delle sole commesse con ore
-- fatturate, accanto alle ore lavorate di tutte le commesse del mese
DELETE FROM CarGest.dbo.lavori_con_filtro WHERE filtro_cod = 1
GO
INSERT INTO CarGest.dbo.lavori_con_filtro (filtro_cod, lavori_anno, lavori_mese, lavori_numero,
    lavori_tot_ore_preventivate, lavori_tot_ore_lavorate, lavori_tot_ore_fatturate,
    lavori_tot_ore_lavorate_non_filtrate)
SELECT 1, anno, mese,
    SUM(CASE WHEN ore_fatturate > 0 THEN 1 ELSE 0 END),
    SUM(CASE WHEN ore_fatturate > 0 THEN ore_preventivate END),
    SUM(CASE WHEN ore_fatturate > 0 THEN ore_lavorate END),
    SUM(ore_fatturate),
    SUM(ore_lavorate)
FROM CarGest.dbo.importazione_commesse
GROUP BY anno, mese
GO
