-- Tabelle del database CarGest e contenuto iniziale (connessione CarGestConnString)
CREATE TABLE dbo.addetti (
    addetti_anno int NOT NULL,
    addetti_mese int NOT NULL,
    addetti_numero float NULL,
    addetti_note nvarchar(255) NULL,
    CONSTRAINT PK_addetti PRIMARY KEY (addetti_anno, addetti_mese)
)
GO

CREATE TABLE dbo.calendario (
    calendario_giorno datetime NOT NULL,
    calendario_note nvarchar(255) NULL,
    calendario_ore_giornata_lavorativa float NULL,
    CONSTRAINT PK_calendario PRIMARY KEY (calendario_giorno)
)
GO

CREATE TABLE dbo.categorie_base (
    cat_base_cod int NOT NULL,
    cat_base_descr nvarchar(255) NULL,
    cat_base_note nvarchar(255) NULL,
    CONSTRAINT PK_categorie_base PRIMARY KEY (cat_base_cod)
)
GO

CREATE TABLE dbo.categorie (
    cat_cod int NOT NULL,
    cat_descr nvarchar(255) NULL,
    cat_note nvarchar(255) NULL,
    cat_base_cod int NULL REFERENCES dbo.categorie_base (cat_base_cod),
    CONSTRAINT PK_categorie PRIMARY KEY (cat_cod)
)
GO

CREATE TABLE dbo.tipi_conto (
    tipo_conto_cod int NOT NULL,
    tipo_conto_descr nvarchar(255) NULL,
    tipo_conto_note nvarchar(255) NULL,
    CONSTRAINT PK_tipi_conto PRIMARY KEY (tipo_conto_cod)
)
GO

CREATE TABLE dbo.conti (
    conto_cod int NOT NULL,
    conto_descr nvarchar(255) NULL,
    conto_note nvarchar(255) NULL,
    cat_cod int NULL REFERENCES dbo.categorie (cat_cod),
    tipo_conto_cod int NULL REFERENCES dbo.tipi_conto (tipo_conto_cod),
    CONSTRAINT PK_conti PRIMARY KEY (conto_cod)
)
GO

CREATE TABLE dbo.dati_mercato (
    dato_cod int NOT NULL,
    dato_descr nvarchar(255) NULL,
    dato_note nvarchar(255) NULL,
    dato_valore_int int NULL,
    dato_valore_float float NULL,
    dato_valore_string nvarchar(255) NULL,
    CONSTRAINT PK_dati_mercato PRIMARY KEY (dato_cod)
)
GO

CREATE TABLE dbo.filtri (
    filtro_cod int NOT NULL,
    filtro_descr nvarchar(255) NULL,
    filtro_note nvarchar(255) NULL,
    CONSTRAINT PK_filtri PRIMARY KEY (filtro_cod)
)
GO

CREATE TABLE dbo.lavori (
    lavori_cod int IDENTITY(1, 1) NOT NULL,
    lavori_anno int NULL,
    lavori_mese int NULL,
    lavori_numero int NULL,
    lavori_tot_ore_preventivate float NULL,
    lavori_tot_ore_lavorate float NULL,
    lavori_tot_ore_fatturate float NULL,
    lavori_tot_ore_presenza float NULL,
    lavori_note nvarchar(255) NULL,
    CONSTRAINT PK_lavori PRIMARY KEY (lavori_cod)
)
GO

CREATE TABLE dbo.lavori_con_filtro (
    lavori_cod int IDENTITY(1, 1) NOT NULL,
    lavori_anno int NULL,
    lavori_mese int NULL,
    lavori_numero int NULL,
    lavori_tot_ore_preventivate float NULL,
    lavori_tot_ore_lavorate float NULL,
    lavori_tot_ore_fatturate float NULL,
    lavori_tot_ore_presenza float NULL,
    lavori_note nvarchar(255) NULL,
    lavori_tot_ore_lavorate_non_filtrate float NULL,
    filtro_cod int NULL REFERENCES dbo.filtri (filtro_cod),
    CONSTRAINT PK_lavori_con_filtro PRIMARY KEY (lavori_cod)
)
GO

CREATE TABLE dbo.parametri (
    param_cod int NOT NULL,
    param_descr nvarchar(255) NULL,
    param_note nvarchar(255) NULL,
    param_valore_int int NULL,
    param_valore_float float NULL,
    param_valore_string nvarchar(255) NULL,
    CONSTRAINT PK_parametri PRIMARY KEY (param_cod)
)
GO

CREATE TABLE dbo.tipi_aggiornamento (
    tipo_aggiorna_cod int NOT NULL,
    tipo_aggiorna_descr nvarchar(255) NULL,
    tipo_aggiorna_note nvarchar(255) NULL,
    CONSTRAINT PK_tipi_aggiornamento PRIMARY KEY (tipo_aggiorna_cod)
)
GO

CREATE TABLE dbo.parametri_aggiornamento (
    param_aggiorna_cod int NOT NULL,
    param_aggiorna_descr nvarchar(255) NULL,
    param_aggiorna_note nvarchar(255) NULL,
    conto_cod int NULL REFERENCES dbo.conti (conto_cod),
    tipo_aggiorna_cod int NULL REFERENCES dbo.tipi_aggiornamento (tipo_aggiorna_cod),
    CONSTRAINT PK_parametri_aggiornamento PRIMARY KEY (param_aggiorna_cod)
)
GO

CREATE TABLE dbo.prima_nota (
    pn_cod int IDENTITY(1, 1) NOT NULL,
    pn_anno int NULL,
    pn_mese int NULL,
    pn_importo_dare decimal(18, 2) NULL,
    pn_note_dare nvarchar(255) NULL,
    pn_importo_avere decimal(18, 2) NULL,
    pn_note_avere nvarchar(255) NULL,
    conto_cod int NULL REFERENCES dbo.conti (conto_cod),
    CONSTRAINT PK_prima_nota PRIMARY KEY (pn_cod)
)
GO

CREATE TABLE dbo.prima_nota_con_filtro (
    pn_cod int IDENTITY(1, 1) NOT NULL,
    pn_anno int NULL,
    pn_mese int NULL,
    pn_importo_dare decimal(18, 2) NULL,
    pn_note_dare nvarchar(255) NULL,
    pn_importo_avere decimal(18, 2) NULL,
    pn_note_avere nvarchar(255) NULL,
    conto_cod int NULL REFERENCES dbo.conti (conto_cod),
    filtro_cod int NULL REFERENCES dbo.filtri (filtro_cod),
    CONSTRAINT PK_prima_nota_con_filtro PRIMARY KEY (pn_cod)
)
GO
-- Parametro 3: data di riferimento dei report ('GetDate()' = oggi, altrimenti 'aaaammgg' tra apici)
INSERT INTO dbo.parametri (param_cod, param_descr, param_valore_string) VALUES (3, N'Data di riferimento dei report', N'GetDate()')
INSERT INTO dbo.filtri (filtro_cod, filtro_descr, filtro_note) VALUES (1, N'filtro_fatturate', N'Solo le commesse con ore fatturate')
GO
