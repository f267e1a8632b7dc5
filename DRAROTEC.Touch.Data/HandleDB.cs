/*
 * Builds and holds the connections to the touch, management and system databases, and checks,
 * creates or upgrades the first two. SetTouchDbConnString and SetUsSystemDbConnString derive the
 * strings from the INI's. CreateAdoNetObjects then creates unopened connections, and
 * SetOltreDbConnString may later replace the management one. Queries go through Db, which opens a
 * closed connection on first use. The touch database is found and created through master, then
 * filled by an embedded script whose version is kept in VersioneDb; the management database is
 * upgraded the same way.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using System.Windows;
using DRAROTEC.Touch.Data.BackupErrori;
using DRAROTEC.Touch.Data.DAL.Database;
using DRAROTEC.Touch.Data.DAL.Timbrature;
using DRAROTEC.Touch.Data.DataUpdate;

namespace DRAROTEC.Touch.Data
{
    /// <summary>
    /// The three SQL Server databases TouchFlow works on, reached from the INI's connection
    /// strings: the touch database (terminals, switches, associations), the management database
    /// ("Oltre": workers, jobs, punches) and the system database (UsSystem: machine resources).
    /// </summary>
    public class HandleDB
    {
        internal const string TOUCHDB_NAME = "TouchFlow";
        internal const string USSYSTEMDB_NAME = "UsSystem";
        /// <summary>
        /// Compared with the highest version in the database's VersioneDb: a database below it runs
        /// its script again, and one above it is refused.
        /// </summary>
        internal const int TOUCHDB_VERSIONE = 1;
        internal const int OLTREDB_VERSIONE = 1;
        /// <summary>
        /// LocalDB instance that the Esterna mode database file is attached to.
        /// </summary>
        private const string LOCALDB_INSTANCE = "(LocalDB)\\MSSQLLocalDB";

        private SqlConnectionStringBuilder m_csbTouchDb, m_csbUsSystemDb, m_csbOltreDb;
        private SqlConnection m_connTouchDb, m_connUsSystemDb, m_connOltreDb;

        /// <summary>
        /// Goes into every connection string as Application Name, which GetNumTouchFlowConnected
        /// matches against program_name; set it before the strings are built.
        /// </summary>
        internal string AppName { get; set; } = "TouchFlow";

        /// <summary>The INI's connection string: the management database's server, catalog and login.</summary>
        public SqlConnectionStringBuilder SqlConnectionStringFromIni { get; } = new SqlConnectionStringBuilder();
        /// <summary>Tushy mode: the touch database's own connection string.</summary>
        public SqlConnectionStringBuilder TouchDBSqlConnectionStringFromIni { get; } = new SqlConnectionStringBuilder();
        /// <summary>Tushy mode: the system database's own connection string.</summary>
        public SqlConnectionStringBuilder UsSystemDBSqlConnectionStringFromIni { get; } = new SqlConnectionStringBuilder();

        public StatiDb StatoTouchDb { get; set; }
        public StatiDb StatoOltreDb { get; set; }
        /// <summary>
        /// Filled once, by the first successful TryOpenOltreDbConn, with the catalog the connection
        /// is on at that moment.
        /// </summary>
        public string SelectedOltreDbName { get; set; } = string.Empty;

        internal SqlConnection TouchDbConn => m_connTouchDb;
        internal SqlConnection UsSystemDbConn => m_connUsSystemDb;
        internal string OltreDbConnectionString => m_csbOltreDb?.ConnectionString;

        public SqlConnection GetOltreDbConn()
        {
            return m_connOltreDb;
        }

        #region Connection strings and connections

        /// <summary>A string without a login uses the Windows login; every connection carries the program's name.</summary>
        private SqlConnectionStringBuilder Completa(SqlConnectionStringBuilder csb)
        {
            // Example: "Data Source=SRV;Initial Catalog=X" with no User ID gains Integrated
            // Security=true; a string with a login keeps that login.
            if (csb.UserID.Length == 0)
            {
                csb.IntegratedSecurity = true;
            }
            csb.ApplicationName = AppName;
            return csb;
        }

        private bool SetConnString(ref SqlConnectionStringBuilder csb, bool bTushy, SqlConnectionStringBuilder csbTushy, string strDbName, StringBuilder sbResMsg)
        {
            // Builds a copy, so the INI builders are never changed by the completion below.
            csb = new SqlConnectionStringBuilder((bTushy ? csbTushy : SqlConnectionStringFromIni).ConnectionString);
            // Outside Tushy mode the catalog is always replaced: INI "Data Source=SRV;Initial
            // Catalog=Gest" gives SRV with catalog TouchFlow for the touch database. In Tushy mode
            // only an empty catalog is filled in.
            if (!bTushy || csb.InitialCatalog.Length == 0)
            {
                csb.InitialCatalog = strDbName;
            }
            if (csb.DataSource.Length == 0)
            {
                ErroriDb.Append(sbResMsg, "Manca il server (Data Source) nella stringa di connessione del database " + strDbName + ".");
                // With a null builder, CreateAdoNetObjects leaves that connection null and
                // ExistTouchDb reports the string as not set.
                csb = null;
                return false;
            }
            Completa(csb);
            return true;
        }

        /// <summary>Tushy mode takes the touch database's own string, otherwise the INI's server with the catalog TouchFlow.</summary>
        public bool SetTouchDbConnString(bool bTushyMode, StringBuilder sbResMsg)
        {
            return SetConnString(ref m_csbTouchDb, bTushyMode, TouchDBSqlConnectionStringFromIni, TOUCHDB_NAME, sbResMsg);
        }

        public bool SetUsSystemDbConnString(bool bTushyMode, StringBuilder sbResMsg)
        {
            return SetConnString(ref m_csbUsSystemDb, bTushyMode, UsSystemDBSqlConnectionStringFromIni, USSYSTEMDB_NAME, sbResMsg);
        }

        /// <summary>
        /// (Re)creates the connections: touch database, management database as the INI names it,
        /// and, outside Esterna mode (which has no machine resources), the system database.
        /// </summary>
        public bool CreateAdoNetObjects(bool bIsModalitaOperativaEsterna, StringBuilder sbResMsg)
        {
            try
            {
                // Old connections are disposed before new ones replace them; none of the new ones
                // is opened here.
                m_connTouchDb?.Dispose();
                m_connUsSystemDb?.Dispose();
                m_connOltreDb?.Dispose();
                m_connTouchDb = m_csbTouchDb == null ? null : new SqlConnection(m_csbTouchDb.ConnectionString);
                m_connUsSystemDb = m_csbUsSystemDb == null || bIsModalitaOperativaEsterna ? null : new SqlConnection(m_csbUsSystemDb.ConnectionString);
                // Rebuilds the management string from the INI, overwriting any string set earlier
                // by SetOltreDbConnString, so that method must be called after this one when it is
                // needed.
                m_csbOltreDb = SqlConnectionStringFromIni.DataSource.Length == 0 ? null : Completa(new SqlConnectionStringBuilder(SqlConnectionStringFromIni.ConnectionString));
                m_connOltreDb = m_csbOltreDb == null ? null : new SqlConnection(m_csbOltreDb.ConnectionString);
                return true;
            }
            catch (ArgumentException ex)
            {
                ErroriDb.Append(sbResMsg, ex);
                return false;
            }
        }

        /// <summary>
        /// TouchFlowUser: strValue is the terminal's connection string. GoblinMemsql: strValue is
        /// the database file of Esterna mode, attached to the local LocalDB instance under the
        /// Windows login.
        /// </summary>
        public void SetOltreDbConnString(string strValue, DbLogIn login)
        {
            m_connOltreDb?.Dispose();
            m_connOltreDb = null;
            try
            {
                // Example: a file path gives Data Source (LocalDB)\MSSQLLocalDB with that file
                // attached; Completa adds the Windows login because no User ID is set.
                if (login == DbLogIn.GoblinMemsql)
                {
                    m_csbOltreDb = new SqlConnectionStringBuilder
                    {
                        DataSource = LOCALDB_INSTANCE,
                        AttachDBFilename = strValue ?? string.Empty
                    };
                }
                else
                {
                    m_csbOltreDb = new SqlConnectionStringBuilder(strValue ?? string.Empty);
                }
                m_connOltreDb = new SqlConnection(Completa(m_csbOltreDb).ConnectionString);
            }
            catch (ArgumentException)
            {
                // A rejected string leaves both builder and connection null, so TryOpenOltreDbConn
                // reports the string as invalid or missing.
                m_csbOltreDb = null;
            }
        }

        public bool TryOpenOltreDbConn(string strDbName, StringBuilder sbResMsg)
        {
            if (m_connOltreDb == null)
            {
                ErroriDb.Append(sbResMsg, "Stringa di connessione al database gestionale non valida o mancante.");
                return false;
            }
            try
            {
                if (m_connOltreDb.State != ConnectionState.Open)
                {
                    m_connOltreDb.Open();
                }
                if (!string.IsNullOrEmpty(strDbName))
                {
                    // ChangeDatabase moves the open connection to another catalog on the same
                    // server; an empty name keeps the catalog of the connection string.
                    m_connOltreDb.ChangeDatabase(strDbName);
                }
                // Only the first successful open records the name; later calls with another
                // catalog leave it unchanged.
                if (SelectedOltreDbName.Length == 0)
                {
                    SelectedOltreDbName = m_connOltreDb.Database;
                }
                return true;
            }
            catch (Exception ex) when (ex is SqlException || ex is InvalidOperationException || ex is ArgumentException)
            {
                ErroriDb.Append(sbResMsg, ex);
                return false;
            }
        }

        /// <summary>bForce also empties the connection pool, so the server session ends at once.</summary>
        public void CloseOltreDbConn(bool bForce)
        {
            if (m_connOltreDb == null)
            {
                return;
            }
            m_connOltreDb.Close();
            if (bForce)
            {
                // Close only returns the connection to the pool, where its server session stays
                // alive; clearing the pool ends that session, so it no longer shows in
                // sys.sysprocesses.
                SqlConnection.ClearPool(m_connOltreDb);
            }
        }

        public bool OpenTouchDbConn(StringBuilder sbResMsg)
        {
            // Db.Execute opens the connection if it is closed, so this trivial query opens it and
            // proves it works; it stays open afterwards. A null connection gives a message and
            // false.
            return Db.Execute(m_connTouchDb, Db.Cmd("SELECT 1"), sbResMsg);
        }

        public bool IsTouchDbConnOpen()
        {
            return m_connTouchDb != null && m_connTouchDb.State == ConnectionState.Open;
        }

        public void CloseTouchDbConn()
        {
            m_connTouchDb?.Close();
        }

        #endregion

        #region Touch database: existence, creation, conversion

        /// <summary>
        /// The touch catalog may not exist yet, so the existence check and the creation connect to
        /// master with the same server and login; the touch string must already be set.
        /// </summary>
        private SqlConnection NewMasterConn()
        {
            return new SqlConnection(new SqlConnectionStringBuilder(m_csbTouchDb.ConnectionString) { InitialCatalog = "master" }.ConnectionString);
        }

        public bool ExistTouchDb(ref bool exist, StringBuilder sbResMsg)
        {
            if (m_csbTouchDb == null)
            {
                ErroriDb.Append(sbResMsg, "Stringa di connessione del database di TouchFlow non impostata.");
                return false;
            }
            // Scalar returns null both for a missing database and on an error, so success is
            // judged by whether a message was added: length 0 before and 0 after means the check
            // ran.
            int iLen = sbResMsg.Length;
            using (SqlConnection conn = NewMasterConn())
            {
                // DB_ID gives NULL for an unknown name, which Scalar turns into null, so exist
                // becomes false.
                exist = Db.Scalar(conn, Db.Cmd("SELECT DB_ID(@Nome)", "@Nome", m_csbTouchDb.InitialCatalog), sbResMsg) != null;
            }
            if (exist)
            {
                // A missing database leaves StatoTouchDb as it was.
                StatoTouchDb = StatiDb.Esistente;
            }
            return sbResMsg.Length == iLen;
        }

        public bool CreaTouchDb(StringBuilder sbResMsg)
        {
            using (SqlConnection conn = NewMasterConn())
            {
                // CREATE DATABASE takes no parameter for the name, so the statement is built on
                // the server, with QUOTENAME bracketing the name.
                return Db.Execute(conn, Db.Cmd("DECLARE @Sql nvarchar(300) = N'CREATE DATABASE ' + QUOTENAME(@Nome); EXEC (@Sql)", "@Nome", m_csbTouchDb.InitialCatalog), sbResMsg);
            }
        }

        /// <summary>Creates the touch database's tables (script Sql/TouchDb.sql) and writes its version.</summary>
        public bool InitTouchDb(StringBuilder sbResMsg)
        {
            // Runs on the touch connection, whose catalog is the database just created.
            return AggiornamentoDb.Aggiorna(m_connTouchDb, "TouchDb.sql", TOUCHDB_VERSIONE, sbResMsg);
        }

        /// <summary>
        /// Brings an older touch database up to this program's version. A newer database is left
        /// alone and reported (in a message box owned by wndOwner unless bSilent).
        /// </summary>
        public bool CheckAndConvertTouchDb(bool bSilent, Window wndOwner, StringBuilder sbResMsg)
        {
            // -1 means the version could not be read; a database without a VersioneDb table reads
            // as 0.
            int iVersione = AggiornamentoDb.LeggiVersione(m_connTouchDb, sbResMsg);
            if (iVersione < 0)
            {
                return false;
            }
            // Example with TOUCHDB_VERSIONE 1: a database at 2 is reported and left alone, one at
            // 1 needs nothing, and one at 0 runs the script and is written as 1.
            if (iVersione > TOUCHDB_VERSIONE)
            {
                string strMsg = "Il database " + m_csbTouchDb.InitialCatalog + " è di una versione più recente di questo programma: aggiornare " + AppName + ".";
                // The box needs an owner window; without one, or when silent, the text goes only
                // to sbResMsg.
                if (!bSilent && wndOwner != null)
                {
                    MessageBox.Show(wndOwner, strMsg, AppName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
                ErroriDb.Append(sbResMsg, strMsg);
                return false;
            }
            if (iVersione == TOUCHDB_VERSIONE)
            {
                return true;
            }
            StatoTouchDb = StatiDb.DaConvertire;
            bool res = AggiornamentoDb.Aggiorna(m_connTouchDb, "TouchDb.sql", TOUCHDB_VERSIONE, sbResMsg);
            // StatoTouchDb reads DaConvertire only while the script runs, then shows the outcome.
            StatoTouchDb = res ? StatiDb.Aggiornato : StatiDb.ConversioneFallita;
            return res;
        }

        #endregion

        #region Management database conversion

        /// <summary>Only TF5Stelle mode converts: true when the database's version is older than this program's.</summary>
        public bool IsOltreDbDaConvertire(string strDbName, bool bIsModalitaOperativaTF5Stelle, StringBuilder sbResMsg)
        {
            // Opening also switches the connection to strDbName, the catalog ConvertOltreDb then
            // works on.
            if (!bIsModalitaOperativaTF5Stelle || !TryOpenOltreDbConn(strDbName, sbResMsg))
            {
                return false;
            }
            int iVersione = AggiornamentoDb.LeggiVersione(m_connOltreDb, sbResMsg);
            // False covers both an up-to-date database and a failed open or read; only sbResMsg
            // tells them apart.
            if (iVersione >= 0 && iVersione < OLTREDB_VERSIONE)
            {
                StatoOltreDb = StatiDb.DaConvertire;
                return true;
            }
            return false;
        }

        /// <summary>Adds the tables TouchFlow needs (script Sql/OltreDb.sql) and writes the version.</summary>
        public bool ConvertOltreDb(StringBuilder sbResMsg)
        {
            // Works on the catalog that IsOltreDbDaConvertire left the connection on; a connection
            // closed in between and reopened by Db.Execute is back on its connection string's
            // catalog.
            bool res = AggiornamentoDb.Aggiorna(m_connOltreDb, "OltreDb.sql", OLTREDB_VERSIONE, sbResMsg);
            StatoOltreDb = res ? StatiDb.Aggiornato : StatiDb.ConversioneFallita;
            return res;
        }

        /// <summary>
        /// True when other sessions use the database; the message asks whether to try again.
        /// Sessions of this machine count only with bInclusaQuestaMacchina; bDettaglio lists them.
        /// </summary>
        public bool ExistsOtherOpenConns(string strDbName, StringBuilder sbResMsg, bool bInclusaQuestaMacchina, bool bDettaglio)
        {
            StringBuilder sbDettaglio = new StringBuilder();
            int iNum = 0;
            // sys.sysprocesses lists server sessions. The current session is left out by spid, and
            // unless @Tutte is 1 so are sessions from this machine; the bool is sent as bit.
            SqlCommand cmd = Db.Cmd("SELECT RTRIM(hostname) AS Host, RTRIM(program_name) AS Programma FROM sys.sysprocesses " +
                                    "WHERE dbid = DB_ID(@Db) AND spid <> @@SPID AND (@Tutte = 1 OR RTRIM(hostname) <> HOST_NAME())",
                                    "@Db", strDbName, "@Tutte", bInclusaQuestaMacchina);
            // A failed query counts no rows, so the result is false with the error in sbResMsg.
            Db.Execute(m_connOltreDb, cmd, sbResMsg, r =>
            {
                iNum++;
                sbDettaglio.AppendLine().Append("- ").Append(Db.S(r, "Host")).Append(": ").Append(Db.S(r, "Programma"));
            });
            if (iNum > 0)
            {
                // Example: two sessions found give "... in uso da altre 2 connessioni.", then with
                // bDettaglio one "- host: program" line each, then the question.
                ErroriDb.Append(sbResMsg, "Il database " + strDbName + " è in uso da altre " + iNum + " connessioni." + (bDettaglio ? sbDettaglio.ToString() : string.Empty) +
                                          Environment.NewLine + "Chiudere gli altri programmi e riprovare?");
            }
            return iNum > 0;
        }

        #endregion

        #region Server information and counts

        /// <summary>Terminals (distinct machines running this program) connected to the touch database.</summary>
        public int GetNumTouchFlowConnected(StringBuilder sbResMsg)
        {
            // DB_ID() with no argument is the database the touch connection is on. program_name
            // matches because Completa sets Application Name to AppName; this terminal counts too,
            // and an error gives 0.
            return Db.Count(m_connTouchDb, Db.Cmd("SELECT COUNT(DISTINCT RTRIM(hostname)) FROM sys.sysprocesses WHERE dbid = DB_ID() AND RTRIM(program_name) = @App", "@App", AppName), sbResMsg);
        }

        public SqlServerInformations GetSqlServerInformations()
        {
            SqlServerInformations ssi = new SqlServerInformations();
            SqlCommand cmd = Db.Cmd("SELECT CAST(SERVERPROPERTY('EditionID') AS bigint) AS EditionId, CAST(SERVERPROPERTY('EngineEdition') AS int) AS EngineEdition, " +
                                    "CAST(SERVERPROPERTY('ProductVersion') AS nvarchar(50)) AS ProductVersion, @@VERSION AS Versione");
            // Errors are discarded, so a failed query returns the object with its default values.
            Db.Execute(m_connOltreDb, cmd, new StringBuilder(), r =>
            {
                ssi.EditionId = r["EditionId"] is DBNull ? 0 : Convert.ToInt64(r["EditionId"]);
                ssi.EngineEdition = Db.I(r, "EngineEdition");
                // "15.0.2000.5" gives major "15" and minor "0"; an empty value gives "" for both.
                string[] parts = Db.S(r, "ProductVersion").Split('.');
                ssi.MajorVersion = parts[0];
                ssi.MinorVersion = parts.Length > 1 ? parts[1] : string.Empty;
                ssi.Version = Db.S(r, "Versione");
            });
            return ssi;
        }

        private const string FILTRO_LAV_IN_CORSO = "FROM OreBadge WHERE OpeCod = @Ope AND Causale = @Inizio AND DataFine IS NULL AND (@SoloSenzaI40 = 0 OR ISNULL(Ris40Id, '') = '')";

        /// <summary>The worker's running work; with bOneI40PerOperatore the work on a machine is left out.</summary>
        public int GetCountLavorazioniInCorso(int iOpeCod, bool bOneI40PerOperatore, StringBuilder sbResMsg)
        {
            // An error makes Count return 0, the same as no running work.
            return Db.Count(m_connOltreDb, Db.Cmd("SELECT COUNT(*) " + FILTRO_LAV_IN_CORSO, "@Ope", iOpeCod, "@Inizio", (int)CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE, "@SoloSenzaI40", bOneI40PerOperatore), sbResMsg);
        }

        /// <summary>Marks (or unmarks) the worker's running work as simultaneous, so its time is shared out.</summary>
        public bool UpdateTimbratureContemporaneePerOperaio(int iOpeCod, bool bContemporanee, bool bOneI40PerOperatore, StringBuilder sbResMsg)
        {
            return Db.Execute(m_connOltreDb, Db.Cmd("UPDATE OreBadge SET Contemporanea = @Val " + FILTRO_LAV_IN_CORSO, "@Val", bContemporanee, "@Ope", iOpeCod,
                                                    "@Inizio", (int)CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE, "@SoloSenzaI40", bOneI40PerOperatore), sbResMsg);
        }

        /// <summary>
        /// Works out the spare-parts order state of a job from its OrdiniRicambi rows, stores it on
        /// the job (Pratiche.StatoOrdineRicambi) and returns it.
        /// </summary>
        public bool SetStatoOrdineRicambi(string strPraCod, out int iStato, StringBuilder sbResMsg)
        {
            // States follow StatiRicevimentoOrdineRicambi: no rows gives 0, every row received at
            // least as ordered gives 3, some quantity received gives 2, otherwise 1. Example: rows
            // (ordered 2, received 2) and (3, 0) have one full row out of two and 2 received in
            // total, so 2.
            object o = Db.Scalar(m_connOltreDb, Db.Cmd(
                "DECLARE @Stato int = (SELECT CASE WHEN COUNT(*) = 0 THEN 0 WHEN SUM(CASE WHEN QuantitaRicevuta >= Quantita THEN 1 ELSE 0 END) = COUNT(*) THEN 3 " +
                "WHEN SUM(QuantitaRicevuta) > 0 THEN 2 ELSE 1 END FROM OrdiniRicambi WHERE PraCod = @Pra); " +
                "UPDATE Pratiche SET StatoOrdineRicambi = @Stato WHERE PraCod = @Pra; SELECT @Stato", "@Pra", strPraCod), sbResMsg);
            // A null result, from an error, gives state 0 and false.
            iStato = o == null ? 0 : Convert.ToInt32(o);
            return o != null;
        }

        #endregion

        #region Entity Framework connection string of the exe configuration

        public void CreateWandEfEntitiesConnectionString(ConnectionStringSettingsCollection connectionStrings)
        {
            // An empty entry that SetExeConfigurationEntityConnectionString later fills in.
            connectionStrings.Add(new ConnectionStringSettings("WandEfEntities", string.Empty, "System.Data.EntityClient"));
        }

        /// <summary>Points the entity connection string at the management database now in use.</summary>
        public void SetExeConfigurationEntityConnectionString(ConnectionStringSettings css)
        {
            // With no management string the provider string holds only MultipleActiveResultSets.
            SqlConnectionStringBuilder csbProvider = new SqlConnectionStringBuilder(OltreDbConnectionString ?? string.Empty) { MultipleActiveResultSets = true };
            DbConnectionStringBuilder csb = new DbConnectionStringBuilder();
            // The Entity Framework keys metadata, provider and provider connection string; the
            // three resources are the parts of the WandModel model, looked up in all loaded
            // assemblies.
            csb["metadata"] = "res://*/WandModel.csdl|res://*/WandModel.ssdl|res://*/WandModel.msl";
            csb["provider"] = "System.Data.SqlClient";
            csb["provider connection string"] = csbProvider.ConnectionString;
            css.ConnectionString = csb.ConnectionString;
            css.ProviderName = "System.Data.EntityClient";
        }

        #endregion
    }
}
