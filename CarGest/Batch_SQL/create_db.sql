-- Creazione del database CarGest (connessione master)
CREATE DATABASE CarGest
GO
