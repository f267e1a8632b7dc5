/*
 * Saves a job, its work-sheet rows and its spare-parts order to the OltreConn database, and
 * updates single fields of a saved job or vehicle. Save must run first: it creates the customer,
 * vehicle and job in one SQL batch and writes the new codes back onto the model, and the later
 * methods key their rows by the job's PraCod. The collection methods skip rows that are neither
 * new nor modified, keep going after a failed row, and clear a row's flags only when its statement
 * succeeded, so failed rows stay pending for another call.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using DRAROTEC.Touch.Data.DAL.Database;

namespace DRAROTEC.Touch.Data
{
    public partial class HandleData
    {
        /// <summary>
        /// Codes are held as strings: "42" becomes the int 42, while an empty or non-numeric code
        /// becomes null. Save's SQL tests that null with IS NULL to tell a record still to be
        /// created.
        /// </summary>
        private static object CodOrNull(string strCod)
        {
            return int.TryParse(strCod, out int i) ? (object)i : null;
        }

        /// <summary>
        /// Saves a new job in one transaction: the customer and the vehicle when new (or their
        /// changes), then the job with the next number of the year, with work in progress. The
        /// model gets the new codes.
        /// </summary>
        public bool Save(Commessa commessa, StringBuilder sbResMsg)
        {
            Cliente cli = commessa.Cliente;
            Veicolo vei = commessa.Veicolo;
            // A job with an empty description takes the vehicle's description.
            if (commessa.Descrizione.Length == 0)
            {
                commessa.Descrizione = vei.Descrizione;
            }
            // The year of the entry date picks the numbering series: a job entered on 31 December
            // is numbered in that year.
            int iAnno = commessa.DataEntrata.Year;
            // XACT_ABORT rolls the whole batch back on any error, so no customer or vehicle is
            // left without its job. A customer is inserted only when it has no code and a
            // non-empty surname, and updated only when modified and not locked by another user.
            // The vehicle insert uses @C, so it links to a customer created earlier in the same
            // batch. UPDLOCK and HOLDLOCK stop two saves from reading the same maximum: with 57 as
            // the highest number of the year the job gets 58, and with no job in the year it gets
            // 1.
            SqlCommand cmd = Db.Cmd(
                "SET XACT_ABORT ON; BEGIN TRAN; DECLARE @Pra int, @Num int, @C int = @Cli, @V int = @Vei; " +
                "IF @C IS NULL AND @Cognome <> '' BEGIN INSERT INTO Clienti (Cognome, Nome, Telefono, Cellulare) VALUES (@Cognome, @Nome, @Tel, @Cell); SET @C = SCOPE_IDENTITY(); END " +
                "ELSE IF @C IS NOT NULL AND @CliMod = 1 UPDATE Clienti SET Cognome = @Cognome, Nome = @Nome, Telefono = @Tel, Cellulare = @Cell WHERE CliCod = @C; " +
                "IF @V IS NULL AND @Targa <> '' BEGIN INSERT INTO Veicoli (CliCod, Targa, Descrizione, Colore, TipoSmalto) VALUES (@C, @Targa, @VeiDescr, @Colore, @Smalto); SET @V = SCOPE_IDENTITY(); END " +
                "ELSE IF @V IS NOT NULL AND @VeiMod = 1 UPDATE Veicoli SET Targa = @Targa, Descrizione = @VeiDescr, Colore = @Colore, TipoSmalto = @Smalto WHERE VeiCod = @V; " +
                "SELECT @Num = ISNULL(MAX(DocNumero), 0) + 1 FROM Pratiche WITH (UPDLOCK, HOLDLOCK) WHERE DocAnno = @Anno; " +
                "INSERT INTO Pratiche (DocAnno, DocNumero, VeiCod, CliCod, Descrizione, CuboMagnetico, DataEntrata, TipoLavCod, RepCodCurrent, RepOrderNumber, RepCodNext, StatoPratica) " +
                "VALUES (@Anno, @Num, @V, @C, @Descr, @Cubo, @Entrata, @TipoLav, @RepCur, @RepOrd, @RepNext, @Stato); SET @Pra = SCOPE_IDENTITY(); " +
                "COMMIT; SELECT @C AS Cli, @V AS Vei, @Pra AS Pra, @Num AS Num",
                "@Cli", CodOrNull(cli.CliCod), "@CliMod", cli.IsModified && !cli.IsLockedByAnotherUser, "@Cognome", cli.Cognome, "@Nome", cli.Nome, "@Tel", cli.Telefono, "@Cell", cli.Cellulare,
                "@Vei", CodOrNull(vei.VeiCod), "@VeiMod", vei.IsModified, "@Targa", vei.Targa, "@VeiDescr", vei.Descrizione, "@Colore", vei.Colore, "@Smalto", (int)vei.TipoSmalto,
                "@Anno", iAnno, "@Descr", commessa.Descrizione, "@Cubo", commessa.CuboMagnetico, "@Entrata", commessa.DataEntrata, "@TipoLav", commessa.TipoLavCod,
                "@RepCur", commessa.RepCodCurrent, "@RepOrd", commessa.RepOrderNumber, "@RepNext", commessa.RepCodNext, "@Stato", (int)StatiPratica.LavorazioniInCorso);
            bool bSaved = false;
            // A true result alone does not prove that the final SELECT was read, so bSaved records
            // that the callback ran.
            bool res = Db.Execute(OltreConn, cmd, sbResMsg, r =>
            {
                cli.CliCod = Db.S(r, "Cli");
                vei.VeiCod = Db.S(r, "Vei");
                // The vehicle takes the customer code because that code may only just have been
                // created.
                vei.CliCod = cli.CliCod;
                // The new job identity is both the job code and the work sheet's document code.
                commessa.PraCod = commessa.SchedaLavori.DocCod = Db.S(r, "Pra");
                commessa.SchedaLavori.DocAnno = iAnno;
                commessa.SchedaLavori.DocNumero = Db.I(r, "Num");
                bSaved = true;
            });
            if (res && bSaved)
            {
                // The flags are cleared only after a confirmed save, so a failed call can be
                // repeated with the same data.
                cli.IsNew = vei.IsNew = commessa.IsNew = false;
                cli.IsModified = vei.IsModified = false;
            }
            return res && bSaved;
        }

        /// <summary>Inserts the new rows, updates the changed ones and, with bDeleteVoci, deletes the removed ones.</summary>
        public bool SaveVociSchedaLavori(Commessa commessa, bool bDeleteVoci, StringBuilder sbResMsg)
        {
            bool res = true;
            foreach (VoceSchedaLavori v in commessa.SchedaLavori.VociSchedaLavori)
            {
                if (!v.IsNew && !v.IsModified)
                {
                    continue;
                }
                // Both statements return the row id, so the same step sets VocId for inserts and
                // updates.
                SqlCommand cmd = Db.Cmd(v.IsNew
                    ? "INSERT INTO VociSchedaLavori (PraCod, Descrizione, CatCod, Quantita, Prezzo, VocAliqIva, IvaCod, OpeKey) VALUES (@Pra, @Descr, @Cat, @Q, @P, @Aliq, @Iva, @Ope); SELECT CAST(SCOPE_IDENTITY() AS int)"
                    : "UPDATE VociSchedaLavori SET Descrizione = @Descr, CatCod = @Cat, Quantita = @Q, Prezzo = @P, VocAliqIva = @Aliq, IvaCod = @Iva, OpeKey = @Ope WHERE VocId = @Id; SELECT @Id",
                    "@Pra", commessa.PraCod, "@Id", v.VocId, "@Descr", v.Descrizione, "@Cat", v.CatCod, "@Q", v.Quantita, "@P", v.Prezzo, "@Aliq", v.VocAliqIva, "@Iva", v.IvaCod, "@Ope", v.OpeKey);
                object o = Db.Scalar(OltreConn, cmd, sbResMsg);
                // A null result marks the row as failed; it keeps its flags and the loop carries
                // on with the next row.
                if (o == null)
                {
                    res = false;
                    continue;
                }
                v.VocId = Convert.ToInt32(o);
                v.IsNew = v.IsModified = false;
            }
            if (bDeleteVoci)
            {
                // ToArray copies the list because Remove changes VociDeleted during the loop.
                foreach (VoceSchedaLavori v in commessa.SchedaLavori.VociSchedaLavori.VociDeleted.ToArray())
                {
                    if (Db.Execute(OltreConn, Db.Cmd("DELETE FROM VociSchedaLavori WHERE VocId = @Id", "@Id", v.VocId), sbResMsg))
                    {
                        // Only rows whose delete succeeded leave VociDeleted, so a failed delete
                        // is tried again on the next call.
                        commessa.SchedaLavori.VociSchedaLavori.VociDeleted.Remove(v);
                    }
                    else
                    {
                        res = false;
                    }
                }
            }
            return res;
        }

        /// <summary>Inserts the new rows of the spare-parts order and updates the changed ones.</summary>
        public bool SaveOrdineRicambi(Commessa commessa, OrdineRicambi ordine, StringBuilder sbResMsg)
        {
            bool res = true;
            foreach (RicambioOrdinato ro in ordine)
            {
                if (!ro.IsNew && !ro.IsModified)
                {
                    continue;
                }
                // The parent code goes through CodOrNull, so a job without a numeric code writes
                // NULL as PraCod.
                object o = Db.Scalar(OltreConn, Db.Cmd(ro.IsNew
                    ? "INSERT INTO OrdiniRicambi (PraCod, Descrizione, Quantita, QuantitaRicevuta) VALUES (@Pra, @Descr, @Q, @QR); SELECT CAST(SCOPE_IDENTITY() AS int)"
                    : "UPDATE OrdiniRicambi SET Descrizione = @Descr, Quantita = @Q, QuantitaRicevuta = @QR WHERE Id = @Id; SELECT @Id",
                    "@Pra", CodOrNull(commessa.PraCod), "@Id", ro.Id, "@Descr", ro.Descrizione, "@Q", ro.Quantita, "@QR", ro.QuantitaRicevuta), sbResMsg);
                if (o == null)
                {
                    res = false;
                    continue;
                }
                ro.Id = Convert.ToInt32(o);
                ro.IsNew = ro.IsModified = false;
            }
            return res;
        }

        public bool UpdateVeicolo(Veicolo veicolo, StringBuilder sbResMsg)
        {
            bool res = Db.Execute(OltreConn, Db.Cmd("UPDATE Veicoli SET Targa = @Targa, Descrizione = @Descr, Colore = @Colore, TipoSmalto = @Smalto WHERE VeiCod = @Vei",
                                                    "@Targa", veicolo.Targa, "@Descr", veicolo.Descrizione, "@Colore", veicolo.Colore, "@Smalto", (int)veicolo.TipoSmalto,
                                                    "@Vei", CodOrNull(veicolo.VeiCod)), sbResMsg);
            // The flag clears only on success: a true flag with a failed update stays true,
            // because true & !false is true.
            veicolo.IsModified &= !res;
            return res;
        }

        /// <summary>Flags the job's work sheet for recalculation by the management program.</summary>
        public bool UpdateStatoRicalcoloSchedaLavori(Commessa commessa, StringBuilder sbResMsg)
        {
            // The flag is set on every call, even when it is already 1.
            return Db.Execute(OltreConn, Db.Cmd("UPDATE Pratiche SET StatoRicalcolo = 1 WHERE PraCod = @Pra", "@Pra", CodOrNull(commessa.PraCod)), sbResMsg);
        }

        /// <summary>Jobs without a code (Esterna mode) have nothing to update.</summary>
        internal bool UpdateStatoPratica(Commessa commessa, StatiPratica stato, StringBuilder sbResMsg)
        {
            // A job with no code returns true at once and never reaches the database.
            return commessa.PraCod.Length == 0 ||
                   Db.Execute(OltreConn, Db.Cmd("UPDATE Pratiche SET StatoPratica = @Stato WHERE PraCod = @Pra", "@Stato", (int)stato, "@Pra", CodOrNull(commessa.PraCod)), sbResMsg);
        }

        internal bool UpdateRepartoCommessa(Commessa commessa, StringBuilder sbResMsg)
        {
            // Writes the current department, the order number and the next department in one
            // statement; a job with no code skips it and returns true.
            return commessa.PraCod.Length == 0 ||
                   Db.Execute(OltreConn, Db.Cmd("UPDATE Pratiche SET RepCodCurrent = @Cur, RepOrderNumber = @Ord, RepCodNext = @Next WHERE PraCod = @Pra",
                                                "@Cur", commessa.RepCodCurrent, "@Ord", commessa.RepOrderNumber, "@Next", commessa.RepCodNext, "@Pra", CodOrNull(commessa.PraCod)), sbResMsg);
        }
    }
}
