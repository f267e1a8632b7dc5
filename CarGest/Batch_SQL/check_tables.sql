-- Verifica che il database CarGest contenga tutte le tabelle del modello
DECLARE @mancanti nvarchar(1000) = N''
SELECT @mancanti = @mancanti + N' ' + nome
FROM (VALUES (N'addetti'), (N'calendario'), (N'categorie_base'), (N'categorie'), (N'tipi_conto'),
             (N'conti'), (N'dati_mercato'), (N'filtri'), (N'lavori'), (N'lavori_con_filtro'),
             (N'parametri'), (N'tipi_aggiornamento'), (N'parametri_aggiornamento'),
             (N'prima_nota'), (N'prima_nota_con_filtro')) AS t (nome)
WHERE OBJECT_ID(N'dbo.' + nome, N'U') IS NULL
IF @mancanti <> N''
    RAISERROR (N'Tabelle mancanti nel database CarGest:%s', 16, 1, @mancanti)
GO
