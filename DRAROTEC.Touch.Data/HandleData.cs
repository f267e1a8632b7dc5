/*
 * Loads and saves the touch program's data over SQL Server connections taken from the static
 * DbHandler. Terminals, switches and associations live in the touch database; company, VAT,
 * categories, options and notes live in the management database. Most loads build a new object,
 * publish it, and then let the query callback fill it, so a failed query leaves an empty or partly
 * filled object in place of the old one. Errors go into the caller's StringBuilder or, for several
 * loads, into a throwaway one. The constructor must run first, because it names the application on
 * DbHandler and registers the instance as Corrente. Some loads depend on others: SetIvaCliente
 * needs LoadIVAOrdinaria, LoadNotePredefiniteCons reads IsModalitaOperativaTFEsterna, and a
 * terminal's switches go on top of the shared ones.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Data.SqlClient;
using System.Text;
using DRAROTEC.Touch.Data.DAL.Database;
using DRAROTEC.Touch.Data.DAL.Setup;

namespace DRAROTEC.Touch.Data
{
    /// <summary>
    /// TouchFlow's data: the loads the windows show, the punches, the saves, and the state they
    /// read (selection, switches, departments, company). SQL runs on the connections of DbHandler.
    /// </summary>
    public partial class HandleData
    {
        /// <summary>Rows a job load brings at most when the INI sets no other limit.</summary>
        public const int MaxRowLoadedResultSetInternalFixed = 500;

        /// <summary>
        /// Section names of the Opzioni table; LoadOpzioni keys the Opzioni dictionary by them, and
        /// LoadDifferenziazioneCorrente reads PROGRAMMA directly.
        /// </summary>
        private const string OPZ_PROGRAMMA = "PROGRAMMA";
        private const string OPZ_FOTO = "FOTO";

        /// <summary>
        /// Both static members are set here, so a second HandleData replaces the first as Corrente
        /// and renames the shared DbHandler.
        /// </summary>
        public HandleData(string strAppProduct, string strAppVersion)
        {
            AppProduct = strAppProduct;
            AppVersion = strAppVersion;
            DbHandler.AppName = strAppProduct;
            Corrente = this;
        }

        /// <summary>
        /// Static and created once, so every HandleData instance shares the same connections.
        /// </summary>
        public static HandleDB DbHandler { get; } = new HandleDB();

        /// <summary>The handler the program made; the model's own saves go through it.</summary>
        internal static HandleData Corrente { get; private set; }

        internal string AppProduct { get; }
        internal string AppVersion { get; }

        /// <summary>
        /// Read through DbHandler on each use; OltreConn calls GetOltreDbConn every time it is
        /// read.
        /// </summary>
        private static SqlConnection TouchConn => DbHandler.TouchDbConn;
        private static SqlConnection OltreConn => DbHandler.GetOltreDbConn();
        private static SqlConnection UsSysConn => DbHandler.UsSystemDbConn;

        public bool IsModalitaOperativaTFEsterna { get; set; }
        public SelectedData SelectedData { get; } = new SelectedData();
        public Terminali Terminali { get; private set; }
        public UIControlsState UIControlsState { get; private set; } = new UIControlsState();
        public AvvisiAutomatismi AvvisiAutomatismi { get; private set; } = new AvvisiAutomatismi();
        public Azienda AziendaCarrozzeria { get; private set; } = new Azienda();
        public Differenziazione DifferenziazioneCorrente { get; private set; } = new Differenziazione();
        public Iva IvaOrdinaria { get; private set; } = new Iva();
        public Iva IvaClienteOrOrdinaria { get; private set; } = new Iva();
        public Dictionary<int, string> CategorieDiVoci { get; } = new Dictionary<int, string>();
        public List<string> NotePredefiniteCons { get; } = new List<string>();

        /// <summary>Options of the management database by section (PROGRAMMA, FOTO) and name.</summary>
        internal Dictionary<string, Dictionary<string, string>> Opzioni { get; } = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>Provider connection string of the exe configuration's entity connection (InitWandEntities).</summary>
        internal string WandConnectionString { get; private set; }

        /// <summary>
        /// A missing section or name gives an empty string, never null. The section lookup is
        /// case-sensitive and the name lookup is not, because LoadOpzioni builds the inner
        /// dictionaries with OrdinalIgnoreCase.
        /// </summary>
        internal string GetOpzione(string strSezione, string strNome)
        {
            return Opzioni.TryGetValue(strSezione, out Dictionary<string, string> dic) && dic.TryGetValue(strNome, out string v) ? v : string.Empty;
        }

        #region Terminals (touch database)

        private const string TERM_COLS = "DescrizioneTerminale,ModalitaOperativa,SkinName,OltreDbConnStr,SentinelProtectionServerHostName,ProtectionType," +
                                         "ConBottoniEntUsc,TimerOperazioniAbilitato,DurataMaxInattivita,FotoGalleryStyleName,ScalingFactor,CodiceRepartoGestito," +
                                         "AssociazioniTermOpeLavAbilitate,AssociazioniTermOpeManAbilitate,DurataLavoroAbilitata,SpostaLavSuAltroTermAbilitato,VisualizzaPrezziAbilitato";

        /// <summary>
        /// Convert on IdTerminale, DurataMaxInattivita and ScalingFactor throws on NULL, so those
        /// columns must hold values. IsModified is cleared after every assignment, so a freshly
        /// read terminal counts as unchanged.
        /// </summary>
        private static void LeggiTerminale(SqlDataReader r, Terminale t)
        {
            t.IdTerminale = Convert.ToByte(r["IdTerminale"]);
            t.DescrizioneTerminale = Db.S(r, "DescrizioneTerminale");
            t.ModalitaOperativa = Db.S(r, "ModalitaOperativa");
            t.SkinName = Db.S(r, "SkinName");
            t.OltreDbConnStr.ConnectionString = Db.S(r, "OltreDbConnStr");
            t.SentinelProtectionServerHostName = Db.S(r, "SentinelProtectionServerHostName");
            t.ProtectionType = Db.I(r, "ProtectionType");
            t.ConBottoniEntUsc = Db.B(r, "ConBottoniEntUsc");
            t.TimerOperazioniAbilitato = Db.B(r, "TimerOperazioniAbilitato");
            t.DurataMaxInattivitaOperatoreInSecondi = Convert.ToInt16(r["DurataMaxInattivita"]);
            t.FotoGalleryStyleName = Db.S(r, "FotoGalleryStyleName");
            t.ScalingFactor = Convert.ToDouble(r["ScalingFactor"]);
            t.CodiceRepartoGestito = Db.I(r, "CodiceRepartoGestito");
            t.AssociazioniTermOpeLavAbilitate = Db.B(r, "AssociazioniTermOpeLavAbilitate");
            t.AssociazioniTermOpeManAbilitate = Db.B(r, "AssociazioniTermOpeManAbilitate");
            t.IsDurataLavoroAbilitata = Db.B(r, "DurataLavoroAbilitata");
            t.SpostaLavSuAltroTermAbilitato = Db.B(r, "SpostaLavSuAltroTermAbilitato");
            t.VisualizzaPrezziAbilitato = Db.B(r, "VisualizzaPrezziAbilitato");
            t.IsModified = false;
        }

        private static SqlCommand CmdTerminale(string strSql, Terminale t)
        {
            return Db.Cmd(strSql, "@IdTerminale", (int)t.IdTerminale, "@DescrizioneTerminale", t.DescrizioneTerminale, "@ModalitaOperativa", t.ModalitaOperativa,
                          "@SkinName", t.SkinName, "@OltreDbConnStr", t.OltreDbConnStr.ConnectionString, "@SentinelProtectionServerHostName", t.SentinelProtectionServerHostName,
                          "@ProtectionType", t.ProtectionType, "@ConBottoniEntUsc", t.ConBottoniEntUsc, "@TimerOperazioniAbilitato", t.TimerOperazioniAbilitato,
                          "@DurataMaxInattivita", t.DurataMaxInattivitaOperatoreInSecondi, "@FotoGalleryStyleName", t.FotoGalleryStyleName, "@ScalingFactor", t.ScalingFactor,
                          "@CodiceRepartoGestito", t.CodiceRepartoGestito, "@AssociazioniTermOpeLavAbilitate", t.AssociazioniTermOpeLavAbilitate,
                          "@AssociazioniTermOpeManAbilitate", t.AssociazioniTermOpeManAbilitate, "@DurataLavoroAbilitata", t.IsDurataLavoroAbilitata,
                          "@SpostaLavSuAltroTermAbilitato", t.SpostaLavSuAltroTermAbilitato, "@VisualizzaPrezziAbilitato", t.VisualizzaPrezziAbilitato);
        }

        /// <summary>The terminals other than idTerminale, for moving jobs and for copying a login.</summary>
        public bool LoadTerminali(byte idTerminale, StringBuilder sbResMsg)
        {
            // The new list replaces Terminali even when the query fails, so after an error it
            // holds only the rows read before the failure.
            Terminali lst = new Terminali();
            bool res = Db.Execute(TouchConn, Db.Cmd("SELECT IdTerminale," + TERM_COLS + " FROM Terminali WHERE IdTerminale <> @Id ORDER BY IdTerminale", "@Id", (int)idTerminale), sbResMsg,
                                  r => { Terminale t = new Terminale(true); LeggiTerminale(r, t); lst.Add(t); });
            Terminali = lst;
            return res;
        }

        public bool ExistTerminali()
        {
            if (Terminali == null)
            {
                // Loads on first use and drops the error text. With id 0 the filter removes only a
                // row whose id is 0.
                LoadTerminali(0, new StringBuilder());
            }
            return Terminali.Count > 0;
        }

        /// <summary>Reads the terminal's row; TrovatoData tells whether there is one.</summary>
        public bool LoadTermData(ref Terminale terminale, ref bool TrovatoData, StringBuilder sbResMsg)
        {
            // The row is read into the caller's object itself. When no row matches, the object
            // keeps its fields and TrovatoData becomes false, while the return value tells only
            // whether the query ran.
            Terminale t = terminale;
            bool bTrovato = false;
            bool res = Db.Execute(TouchConn, Db.Cmd("SELECT IdTerminale," + TERM_COLS + " FROM Terminali WHERE IdTerminale = @Id", "@Id", (int)t.IdTerminale), sbResMsg,
                                  r => { LeggiTerminale(r, t); bTrovato = true; });
            TrovatoData = bTrovato;
            return res;
        }

        /// <summary>Id 0 inserts a new terminal and gives it its new id; any other id updates the row.</summary>
        public bool Save(Terminale terminale, StringBuilder sbResMsg)
        {
            // With columns A,B the INSERT gets "(A,B) VALUES (@A,@B)" and the UPDATE gets "SET
            // A=@A,B=@B".
            string[] cols = TERM_COLS.Split(',');
            if (terminale.IdTerminale == 0)
            {
                // SCOPE_IDENTITY returns the id made by this insert in the same batch. A null from
                // Scalar means failure and leaves the id at 0.
                object o = Db.Scalar(TouchConn, CmdTerminale("INSERT INTO Terminali (" + TERM_COLS + ") VALUES (@" + string.Join(",@", cols) + "); SELECT CAST(SCOPE_IDENTITY() AS int)", terminale), sbResMsg);
                if (o == null)
                {
                    return false;
                }
                // Convert.ToByte throws above 255, so terminal ids must fit in a byte.
                terminale.IdTerminale = Convert.ToByte(o);
                return true;
            }
            StringBuilder sbSet = new StringBuilder();
            foreach (string c in cols)
            {
                sbSet.Append(sbSet.Length > 0 ? "," : string.Empty).Append(c).Append("=@").Append(c);
            }
            return Db.Execute(TouchConn, CmdTerminale("UPDATE Terminali SET " + sbSet + " WHERE IdTerminale = @IdTerminale", terminale), sbResMsg);
        }

        /// <summary>
        /// Writes only the protection server host column and leaves the rest of the row as stored.
        /// </summary>
        public bool UpdateSentPSrvrName(Terminale terminale, StringBuilder sbResMsg)
        {
            return Db.Execute(TouchConn, Db.Cmd("UPDATE Terminali SET SentinelProtectionServerHostName = @Host WHERE IdTerminale = @Id",
                                                "@Host", terminale.SentinelProtectionServerHostName, "@Id", (int)terminale.IdTerminale), sbResMsg);
        }

        #endregion

        #region Switches (touch database)

        /// <summary>Without iTermCod the rows shared by all terminals; with it the terminal's own rows on top.</summary>
        public bool LoadUIControlsState(StringBuilder sbResMsg, int iTermCod = 0)
        {
            // Only the call with 0 starts a fresh state. A call with a terminal code applies that
            // terminal's rows through Imposta onto the current state, so call with 0 first and
            // then with the terminal's code.
            if (iTermCod == 0)
            {
                UIControlsState = new UIControlsState();
            }
            UIControlsState st = UIControlsState;
            return Db.Execute(TouchConn, Db.Cmd("SELECT BehaviorId, Abilitato, Valore FROM UIControlsState WHERE TermCod = @T", "@T", iTermCod), sbResMsg,
                              r => st.Imposta((BehaviorIDs)Db.I(r, "BehaviorId"), Db.B(r, "Abilitato"), Db.S(r, "Valore")));
        }

        /// <summary>Without a touch database every automatic step is off.</summary>
        public bool LoadAvvisiAutomatismi(StringBuilder sbResMsg)
        {
            AvvisiAutomatismi av = new AvvisiAutomatismi();
            AvvisiAutomatismi = av;
            // With TouchConn null this returns true and leaves the new, empty object, which has
            // every step off.
            return TouchConn == null || Db.Execute(TouchConn, Db.Cmd("SELECT BehaviorId, Abilitato, Testo FROM AvvisiAutomatismi"), sbResMsg,
                                                   r => av.Imposta((BehaviorIDs)Db.I(r, "BehaviorId"), Db.B(r, "Abilitato"), Db.S(r, "Testo")));
        }

        /// <summary>The order the job lists start with: switch ORDINE_COMMESSE_RECENTI of terminal 0.</summary>
        public void LoadDefaultOrderCommesse(out bool OrdRecenti)
        {
            // No row gives false; the error text is dropped.
            object o = Db.Scalar(TouchConn, Db.Cmd("SELECT Abilitato FROM UIControlsState WHERE TermCod = 0 AND BehaviorId = @B", "@B", (int)BehaviorIDs.ORDINE_COMMESSE_RECENTI), new StringBuilder());
            OrdRecenti = o != null && Convert.ToBoolean(o);
        }

        #endregion

        #region Associations (touch database)

        public bool LoadCorrispondenze(CCorrIdList lstCorrIds, CorrAssociazioneTypes tipo, string strIdKey, string strCorrId1, string strCorrId2, StringBuilder sbResMsg)
        {
            // Cleared first, so a failed query leaves the list empty or partial.
            lstCorrIds.Clear();
            // An empty or null filter matches any value. With strIdKey null, strCorrId1 "5" and
            // strCorrId2 "", the query returns every row of the type whose CorrId1 is 5.
            SqlCommand cmd = Db.Cmd("SELECT IdKey, CorrId1, CorrId2 FROM CorrispondenzeId WHERE Tipo = @Tipo AND (@K = '' OR IdKey = @K) AND (@C1 = '' OR CorrId1 = @C1) AND (@C2 = '' OR CorrId2 = @C2)",
                                    "@Tipo", (int)tipo, "@K", strIdKey ?? string.Empty, "@C1", strCorrId1 ?? string.Empty, "@C2", strCorrId2 ?? string.Empty);
            return Db.Execute(TouchConn, cmd, sbResMsg, r => lstCorrIds.Add(new CCorrispondenzaId(tipo, Db.S(r, "IdKey"), Db.S(r, "CorrId1"), Db.S(r, "CorrId2"))));
        }

        public bool Save(CCorrispondenzaId corrId, StringBuilder sbResMsg)
        {
            // The exact four-value row is inserted only when it is absent. Saving the same
            // association twice therefore leaves one row, and both calls report the statement's
            // success.
            return Db.Execute(TouchConn, Db.Cmd("IF NOT EXISTS (SELECT 1 FROM CorrispondenzeId WHERE Tipo = @Tipo AND IdKey = @K AND CorrId1 = @C1 AND CorrId2 = @C2) " +
                                                "INSERT INTO CorrispondenzeId (Tipo, IdKey, CorrId1, CorrId2) VALUES (@Tipo, @K, @C1, @C2)",
                                                "@Tipo", (int)corrId.Tipo, "@K", corrId.IdKey, "@C1", corrId.CorrId1, "@C2", corrId.CorrId2), sbResMsg);
        }

        /// <summary>Saves a new association; null when the save failed.</summary>
        public CCorrispondenzaId SaveNewCorrId(CorrAssociazioneTypes tipo, string strIdKey, string strCorrId1, string strCorrId2, StringBuilder sbResMsg)
        {
            CCorrispondenzaId c = new CCorrispondenzaId(tipo, strIdKey, strCorrId1, strCorrId2);
            // An association that already existed still comes back as a new object, because the
            // save runs without inserting.
            return Save(c, sbResMsg) ? c : null;
        }

        /// <summary>Runs a statement built by DataUtility.GetCorrIdSqlCmd.</summary>
        public bool DeleteCorrId(SqlCommand cmdDelete, StringBuilder sbResMsg)
        {
            return Db.Execute(TouchConn, cmdDelete, sbResMsg);
        }

        private List<string> CorrId(CorrAssociazioneTypes tipo, string strIdKey, string strCorrId1, bool bCorrId2, StringBuilder sbResMsg)
        {
            CCorrIdList lst = new CCorrIdList();
            // Filters on the key and the first id only; bCorrId2 picks which id column the result
            // lists.
            LoadCorrispondenze(lst, tipo, strIdKey, strCorrId1, string.Empty, sbResMsg);
            return lst.ConvertAll(c => bCorrId2 ? c.CorrId2 : c.CorrId1);
        }

        #endregion

        #region Company, VAT, options (management database)

        public bool LoadAzienda()
        {
            Azienda az = new Azienda();
            // Published before the query. With no row or a failure, the company keeps empty
            // strings, and the error text is dropped.
            AziendaCarrozzeria = az;
            return Db.Execute(OltreConn, Db.Cmd("SELECT TOP 1 Nome, PartitaIva, CodiceFiscale FROM Azienda"), new StringBuilder(), r =>
            {
                az.Nome = Db.S(r, "Nome");
                az.PartitaIva = Db.S(r, "PartitaIva");
                az.CodiceFiscale = Db.S(r, "CodiceFiscale");
            });
        }

        private Iva LoadIva(string strWhere, object value, StringBuilder sbResMsg)
        {
            Iva iva = null;
            // strWhere is joined into the SQL and its value is bound as @V. The result stays null
            // when no row matches or the query fails.
            Db.Execute(OltreConn, Db.Cmd("SELECT TOP 1 IvaCod, Aliquota FROM Iva WHERE " + strWhere, "@V", value), sbResMsg,
                       r => iva = new Iva { IvaCod = Db.S(r, "IvaCod"), Aliquota = Convert.ToDecimal(r["Aliquota"]) });
            return iva;
        }

        public bool LoadIVAOrdinaria(StringBuilder sbResMsg)
        {
            // The saved length tells an empty result from a failed query: the missing-rate message
            // is appended only when LoadIva added no error text.
            int iLen = sbResMsg.Length;
            Iva iva = LoadIva("Ordinaria = @V", true, sbResMsg);
            if (iva == null)
            {
                if (sbResMsg.Length == iLen)
                {
                    BackupErrori.ErroriDb.Append(sbResMsg, "Nel database gestionale manca l'aliquota IVA ordinaria.");
                }
                return false;
            }
            // Both rates start as the ordinary one. On failure they keep their earlier values.
            IvaOrdinaria = IvaClienteOrOrdinaria = iva;
            return true;
        }

        /// <summary>The customer's own VAT rate when he has one, otherwise the ordinary rate.</summary>
        public void SetIvaCliente(Cliente cliente)
        {
            // Needs LoadIVAOrdinaria first, or the fallback is the initial empty Iva. An empty
            // IvaCod skips the query, and an unknown code also falls back to the ordinary rate.
            Iva iva = cliente.IvaCod.Length > 0 ? LoadIva("IvaCod = @V", cliente.IvaCod, new StringBuilder()) : null;
            IvaClienteOrOrdinaria = iva ?? IvaOrdinaria;
        }

        public bool LoadCategorieDiVoci(ParentApp parentApp, StringBuilder sbResMsg)
        {
            CategorieDiVoci.Clear();
            // CatCod is the key, so a repeated code keeps the last description read. A parentApp
            // of 0 loads every category.
            return Db.Execute(OltreConn, Db.Cmd("SELECT CatCod, Descrizione FROM CategorieVoci WHERE @App = 0 OR ParentApp = @App", "@App", (int)parentApp), sbResMsg,
                              r => CategorieDiVoci[Db.I(r, "CatCod")] = Db.S(r, "Descrizione"));
        }

        private bool LoadOpzioni(string strSezione, StringBuilder sbResMsg)
        {
            // The section is replaced in Opzioni before the query, so a failed reload empties it
            // instead of keeping the old values. A repeated name keeps the last value.
            Dictionary<string, string> dic = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Opzioni[strSezione] = dic;
            return Db.Execute(OltreConn, Db.Cmd("SELECT Nome, Valore FROM Opzioni WHERE Sezione = @S", "@S", strSezione), sbResMsg, r => dic[Db.S(r, "Nome")] = Db.S(r, "Valore"));
        }

        public bool LoadOpzioniProgramma(StringBuilder sbResMsg)
        {
            return LoadOpzioni(OPZ_PROGRAMMA, sbResMsg);
        }

        public bool LoadOpzioniFoto(StringBuilder sbResMsg)
        {
            return LoadOpzioni(OPZ_FOTO, sbResMsg);
        }

        /// <summary>Option PROGRAMMA/DIFFERENZIAZIONE: 0 none, 1 per department, 2 analytic.</summary>
        public void LoadDifferenziazioneCorrente()
        {
            object o = Db.Scalar(OltreConn, Db.Cmd("SELECT Valore FROM Opzioni WHERE Sezione = @S AND Nome = 'DIFFERENZIAZIONE'", "@S", OPZ_PROGRAMMA), new StringBuilder());
            // A missing or non-numeric value leaves iTipo at 0, meaning no differentiation; a
            // value of "2" makes IsDiffAnalitica true.
            int.TryParse(Convert.ToString(o), out int iTipo);
            DifferenziazioneCorrente = new Differenziazione { Tipo = iTipo };
        }

        /// <summary>
        /// Takes the provider connection string of the exe configuration's WandEfEntities entry (the
        /// management database); the photo saves open their own connections with it.
        /// </summary>
        public void InitWandEntities()
        {
            ConnectionStringSettings css = ConfigurationManager.ConnectionStrings["WandEfEntities"];
            // The management connection string stays in place when the entry is absent, empty or
            // has no provider part.
            WandConnectionString = DbHandler.OltreDbConnectionString;
            if (css != null && css.ConnectionString.Length > 0)
            {
                // DbConnectionStringBuilder parses the entity string and looks keys up without
                // regard to case. From "metadata=...;provider connection string=\"data
                // source=S;...\"" it yields "data source=S;...".
                DbConnectionStringBuilder csb = new DbConnectionStringBuilder { ConnectionString = css.ConnectionString };
                if (csb.TryGetValue("provider connection string", out object o))
                {
                    WandConnectionString = Convert.ToString(o);
                }
            }
        }

        /// <summary>Ready-made delivery notes; Esterna mode has none.</summary>
        public void LoadNotePredefiniteCons()
        {
            // Cleared in both modes, so IsModalitaOperativaTFEsterna must be set before this call
            // to take effect.
            NotePredefiniteCons.Clear();
            if (!IsModalitaOperativaTFEsterna)
            {
                Db.Execute(OltreConn, Db.Cmd("SELECT Testo FROM NotePredefiniteCons ORDER BY Id"), new StringBuilder(), r => NotePredefiniteCons.Add(Db.S(r, "Testo")));
            }
        }

        #endregion
    }
}
