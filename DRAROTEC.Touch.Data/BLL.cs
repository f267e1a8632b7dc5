/*
 * Keeps edit locks in the management database's Blocchi table, marks the job, vehicle and customer
 * objects with whether this terminal or someone else holds them, and saves a job's photo changes
 * on a worker thread. Every lock goes through Blocca, which inserts a row if the item has none and
 * then reads back the holder. A row counts as this terminal's when user, machine and program name
 * all match, and Sblocca deletes only such rows. A photo save copies files and writes Fotografie
 * rows off the UI thread, then updates the job's photo list and can release the job's lock.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DRAROTEC.Data;
using DRAROTEC.Touch.Data.BackupErrori;
using DRAROTEC.Touch.Data.DAL.Database;

namespace DRAROTEC.Touch.Data
{
    /// <summary>
    /// Locks shared with the management program (table Blocchi: one row per locked item, with
    /// user, machine and program holding it), the user's logo and the saving of job photos.
    /// </summary>
    public sealed class BLL
    {
        /// <summary>
        /// Values written to Blocchi.Tabella; together with the key they name one locked item, so
        /// changing them would leave existing rows unmatched.
        /// </summary>
        private const string TAB_PRATICHE = "PRATICHE";
        private const string TAB_VEICOLI = "VEICOLI";
        private const string TAB_CLIENTI = "CLIENTI";

        /// <summary>
        /// Private, so the single shared object comes only from Instance.
        /// </summary>
        private BLL()
        {
        }

        public static BLL Instance { get; } = new BLL();

        /// <summary>Photo saves still running.</summary>
        public List<Task> Tasks { get; } = new List<Task>();

        /// <summary>
        /// Part of a lock's identity: if this value changes between locking and unlocking, Sblocca
        /// no longer matches the row and the lock stays.
        /// </summary>
        private static string Applicazione => HandleData.Corrente?.AppProduct ?? "TouchFlow";

        #region Locks

        /// <summary>Takes the lock (or with bSoloVerifica only looks at it). Bloccato fills infos with its holder.</summary>
        private static NotificheIO Blocca(string strTabella, string strChiave, ref LockInfos infos, bool bSoloVerifica, StringBuilder sbResMsg)
        {
            // An item with no code can't be locked and counts as free, with no database call.
            if (string.IsNullOrEmpty(strChiave))
            {
                return NotificheIO.OK;
            }
            LockInfos li = null;
            // Without bSoloVerifica the batch first inserts a row for this terminal if the item
            // has none; in both cases it then selects the holder, so the reader sees either this
            // terminal's new row or the earlier holder's.
            SqlCommand cmd = Db.Cmd((bSoloVerifica ? string.Empty : "IF NOT EXISTS (SELECT 1 FROM Blocchi WHERE Tabella = @T AND Chiave = @K) " +
                                     "INSERT INTO Blocchi (Tabella, Chiave, Utente, Postazione, Applicazione, DataBlocco) VALUES (@T, @K, @U, @P, @A, GETDATE()); ") +
                                    "SELECT Utente, Postazione, Applicazione, DataBlocco FROM Blocchi WHERE Tabella = @T AND Chiave = @K",
                                    "@T", strTabella, "@K", strChiave, "@U", Environment.UserName, "@P", Environment.MachineName, "@A", Applicazione);
            // The row callback keeps the last row read; on a database error the reason is in
            // sbResMsg and infos is untouched.
            if (!Db.Execute(HandleData.DbHandler.GetOltreDbConn(), cmd, sbResMsg, r => li = new LockInfos
            {
                Utente = Db.S(r, "Utente"), Postazione = Db.S(r, "Postazione"), Applicazione = Db.S(r, "Applicazione"), DataBlocco = Db.D(r, "DataBlocco") ?? DateTime.MinValue
            }))
            {
                return NotificheIO.Errore;
            }
            // No row (possible only with bSoloVerifica) or a row held by this same user, machine
            // and program means free, so locking twice from the same terminal succeeds.
            if (li == null || (li.Utente == Environment.UserName && li.Postazione == Environment.MachineName && li.Applicazione == Applicazione))
            {
                return NotificheIO.OK;
            }
            // infos is written only here, so on OK or Errore the caller's earlier holder details
            // stay as they were.
            infos = li;
            return NotificheIO.Bloccato;
        }

        private static void Sblocca(string strTabella, string strChiave)
        {
            if (!string.IsNullOrEmpty(strChiave))
            {
                // The holder filter keeps this from removing another terminal's lock; errors go to
                // a throwaway builder and are not reported.
                Db.Execute(HandleData.DbHandler.GetOltreDbConn(), Db.Cmd("DELETE FROM Blocchi WHERE Tabella = @T AND Chiave = @K AND Utente = @U AND Postazione = @P AND Applicazione = @A",
                                                                        "@T", strTabella, "@K", strChiave, "@U", Environment.UserName, "@P", Environment.MachineName, "@A", Applicazione), new StringBuilder());
            }
        }

        private static NotificheIO BloccaPratica(Commessa cm, StringBuilder sbResMsg)
        {
            // The three flags come from one result, so after each call at most one of them is
            // true.
            NotificheIO n = Blocca(TAB_PRATICHE, cm.PraCod, ref cm.m_LockInfos, false, sbResMsg);
            cm.IsLockedPratica = n == NotificheIO.OK;
            cm.IsLockedPraticaByAnotherUser = n == NotificheIO.Bloccato;
            cm.IsLockFailed = n == NotificheIO.Errore;
            return n;
        }

        /// <summary>True when the job is now locked by this terminal; otherwise the message tells why.</summary>
        public bool LockPratica(Commessa commessa, StringBuilder sbResMsg)
        {
            NotificheIO n = BloccaPratica(commessa, sbResMsg);
            if (n == NotificheIO.Bloccato)
            {
                // Database errors were already appended inside Blocca; only the held-by-another
                // case needs its own text.
                ErroriDb.Append(sbResMsg, "La lavorazione è in uso da un altro utente.");
            }
            return n == NotificheIO.OK;
        }

        /// <summary>Tries the job's lock up to iTentativi times, iAttesaMs apart, while another user holds it.</summary>
        public NotificheIO TryLockPratica(Commessa commessa, int iTentativi, int iAttesaMs)
        {
            // With iTentativi zero or less the loop never runs and the result stays Errore.
            NotificheIO n = NotificheIO.Errore;
            for (int i = 0; i < iTentativi; i++)
            {
                // Each try's messages are discarded; the caller learns the outcome only from the
                // result and the job's flags.
                n = BloccaPratica(commessa, new StringBuilder());
                if (n != NotificheIO.Bloccato)
                {
                    break;
                }
                // No sleep follows the last try: 3 tries at 500 ms block the calling thread for at
                // most 1000 ms.
                if (i + 1 < iTentativi)
                {
                    Thread.Sleep(iAttesaMs);
                }
            }
            return n;
        }

        public void UnlockPratica(Commessa commessa)
        {
            // Runs even when the flag is already false, because the delete matches only a row
            // owned by this terminal.
            Sblocca(TAB_PRATICHE, commessa.PraCod);
            commessa.IsLockedPratica = false;
        }

        /// <summary>Locks job, vehicle and customer as asked; the message tells of holders and failures.</summary>
        public void Lock(Commessa commessa, bool bPratica, bool bVeicolo, bool bCliente, StringBuilder sbResMsg)
        {
            // Flags from an earlier call must not survive, because the steps below test
            // IsLockFailed.
            commessa.ResetInfoLocks();
            if (bPratica)
            {
                BloccaPratica(commessa, sbResMsg);
            }
            // A database error on the job skips the vehicle and the customer; a job held by
            // another user does not.
            if (bVeicolo && !commessa.IsLockFailed)
            {
                // Shares m_LockInfos with the job, so when both are held by others the vehicle's
                // holder is the one left in it.
                NotificheIO n = Blocca(TAB_VEICOLI, commessa.Veicolo.VeiCod, ref commessa.m_LockInfos, false, sbResMsg);
                commessa.IsLockedVeicolo = n == NotificheIO.OK;
                commessa.IsLockedVeicoloByAnotherUser = n == NotificheIO.Bloccato;
                commessa.IsLockFailed = n == NotificheIO.Errore;
            }
            if (bCliente && !commessa.IsLockFailed)
            {
                // The customer's outcome never sets IsLockFailed, and its database errors are not
                // reported.
                LockCliente(commessa.Cliente, ref commessa.m_LockInfos);
            }
            if (commessa.IsLockedByAnotherUser || commessa.Cliente.IsLockedByAnotherUser)
            {
                ErroriDb.Append(sbResMsg, "I dati sono in uso da un altro utente: si possono solo consultare.");
            }
        }

        /// <summary>Releases whatever this terminal holds on the job, its vehicle and its customer.</summary>
        public void Unlock(Commessa commessa)
        {
            // Each release follows the flags, so only what this terminal obtained is deleted.
            if (commessa.IsLockedPratica)
            {
                UnlockPratica(commessa);
            }
            if (commessa.IsLockedVeicolo)
            {
                Sblocca(TAB_VEICOLI, commessa.Veicolo.VeiCod);
                commessa.IsLockedVeicolo = false;
            }
            if (commessa.Cliente.IsLockedByMe)
            {
                UnlockCliente(commessa.Cliente);
            }
        }

        public void LockCliente(Cliente cliente, ref LockInfos infos)
        {
            // On a database error both flags end false.
            NotificheIO n = Blocca(TAB_CLIENTI, cliente.CliCod, ref infos, false, new StringBuilder());
            cliente.IsLockedByMe = n == NotificheIO.OK;
            cliente.IsLockedByAnotherUser = n == NotificheIO.Bloccato;
        }

        public void UnlockCliente(Cliente cliente)
        {
            Sblocca(TAB_CLIENTI, cliente.CliCod);
            cliente.IsLockedByMe = false;
        }

        public void CheckClienteLockedByAnotherUser(Cliente cliente)
        {
            // Verify only: no row is inserted and the holder details are dropped. A row held by
            // this terminal gives false, and IsLockedByMe is left as it was.
            LockInfos li = new LockInfos();
            cliente.IsLockedByAnotherUser = Blocca(TAB_CLIENTI, cliente.CliCod, ref li, true, new StringBuilder()) == NotificheIO.Bloccato;
        }

        #endregion

        #region Logo and photos

        /// <summary>The logo named by option PROGRAMMA/LOGO, or Logo.png beside the program.</summary>
        public bool ExistsLogo(ref string strPathToLogo)
        {
            string strOpz = HandleData.Corrente?.GetOpzione("PROGRAMMA", "LOGO") ?? string.Empty;
            // A set option wins even when its file is missing; then the result is false and
            // Logo.png is not tried. The path is returned either way.
            strPathToLogo = strOpz.Length > 0 ? strOpz : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logo.png");
            return File.Exists(strPathToLogo);
        }

        internal static string CartellaFoto()
        {
            string strOpz = HandleData.Corrente?.GetOpzione("FOTO", "CARTELLA") ?? string.Empty;
            // Each job's photos go into a subfolder named after its job code, below this folder.
            return strOpz.Length > 0 ? strOpz : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "DRAROTEC", "TouchFlow", "Foto");
        }

        /// <summary>
        /// Saves the job's photo changes away from the UI thread: new photos are copied into the
        /// job's folder and recorded in table Fotografie, deleted ones removed from both. With
        /// bUnlockPratica the job's lock is then released.
        /// </summary>
        public async Task DoSaveFotoAsync(Commessa commessa, StringBuilder sbResMsg, bool bUnlockPratica)
        {
            // Folder and rows are keyed by the job code, so without one nothing is saved and the
            // lock is kept.
            if (commessa.PraCod.Length == 0)
            {
                ErroriDb.Append(sbResMsg, "La lavorazione non ha una pratica: le foto non sono state salvate.");
                return;
            }
            // The worker thread reads this snapshot, not the live collection the UI may change
            // meanwhile.
            List<Foto> lstFoto = new List<Foto>(commessa.Fotografie);
            // The worker opens its own connection from this string instead of sharing the
            // long-lived management connection.
            string strConn = HandleData.Corrente?.WandConnectionString ?? HandleData.DbHandler.OltreDbConnectionString;
            string strCartella = Path.Combine(CartellaFoto(), commessa.PraCod);
            // The worker writes into its own builder; that text joins sbResMsg only after the
            // await.
            StringBuilder sbTask = new StringBuilder();
            Task<Dictionary<Foto, string>> t = Task.Run(() => SalvaFoto(strConn, commessa.PraCod, strCartella, lstFoto, sbTask));
            // Tasks lists the saves still running. The finally removes this one even when the save
            // throws; the exception then propagates and the lock is not released.
            Tasks.Add(t);
            Dictionary<Foto, string> fatte;
            try
            {
                fatte = await t;
            }
            finally
            {
                Tasks.Remove(t);
            }
            // Only photos in fatte changed on disk and in the database: deleted ones leave the
            // list, and new ones take their copied path and stop being new.
            foreach (KeyValuePair<Foto, string> kv in fatte)
            {
                if (kv.Key.IsDeleted)
                {
                    commessa.Fotografie.Remove(kv.Key);
                }
                else
                {
                    kv.Key.PercorsoFile = kv.Value;
                    kv.Key.IsNew = false;
                }
            }
            // A photo added and deleted before saving was never written anywhere, so it is only
            // dropped; photos whose save failed keep their flags for a later save.
            foreach (Foto f in lstFoto)
            {
                if (f.IsNew && f.IsDeleted)
                {
                    commessa.Fotografie.Remove(f);
                }
            }
            if (sbTask.Length > 0)
            {
                ErroriDb.Append(sbResMsg, sbTask.ToString());
            }
            // The release comes after the list is updated, and only if this terminal still holds
            // the job.
            if (bUnlockPratica && commessa.IsLockedPratica)
            {
                UnlockPratica(commessa);
            }
        }

        /// <summary>Returns the photos done, with their new path.</summary>
        private static Dictionary<Foto, string> SalvaFoto(string strConn, string strPraCod, string strCartella, List<Foto> lstFoto, StringBuilder sbResMsg)
        {
            Dictionary<Foto, string> fatte = new Dictionary<Foto, string>();
            // The connection is not opened here: Db.Execute opens it on first use, and the using
            // closes it after the last photo.
            using (SqlConnection conn = new SqlConnection(strConn))
            {
                foreach (Foto f in lstFoto)
                {
                    try
                    {
                        if (f.IsNew && !f.IsDeleted)
                        {
                            Directory.CreateDirectory(strCartella);
                            // The copy's name is a timestamp down to the millisecond, an
                            // underscore and the original file name, so two photos with the same
                            // name don't overwrite each other.
                            string strDest = Path.Combine(strCartella, DateTime.Now.ToString("yyyyMMddHHmmssfff") + "_" + Path.GetFileName(f.PercorsoFile));
                            File.Copy(f.PercorsoFile, strDest);
                            // The photo counts as done only if its row was inserted; otherwise the
                            // copied file remains but the photo is left out of fatte.
                            if (Db.Execute(conn, Db.Cmd("INSERT INTO Fotografie (PraCod, NomeFile, DataInserimento) VALUES (@Pra, @Nome, GETDATE())", "@Pra", strPraCod, "@Nome", Path.GetFileName(strDest)), sbResMsg))
                            {
                                fatte[f] = strDest;
                            }
                        }
                        else if (f.IsDeleted && !f.IsNew &&
                                 Db.Execute(conn, Db.Cmd("DELETE FROM Fotografie WHERE PraCod = @Pra AND NomeFile = @Nome", "@Pra", strPraCod, "@Nome", Path.GetFileName(f.PercorsoFile)), sbResMsg))
                        {
                            // The file is deleted only after its row, matched by job and file
                            // name, was removed; null marks the photo as deleted in fatte.
                            File.Delete(f.PercorsoFile);
                            fatte[f] = null;
                        }
                    }
                    catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
                    {
                        // File and argument errors are recorded and the loop goes on with the next
                        // photo; any other exception ends the whole save.
                        ErroriDb.Append(sbResMsg, ex);
                    }
                }
            }
            return fatte;
        }

        /// <summary>Drops the photo changes not saved: new photos leave the list, deleted ones come back.</summary>
        public void CleanUpFoto(Fotografie fotografie)
        {
            // The loop runs over a copy, because removing items from the collection being
            // enumerated would throw.
            foreach (Foto f in new List<Foto>(fotografie))
            {
                if (f.IsNew)
                {
                    fotografie.Remove(f);
                }
                // Every remaining photo, not only the new ones, has its deletion mark cleared.
                f.IsDeleted = false;
            }
        }

        #endregion
    }
}
