/*
 * Loads the touch terminal's data into HandleData's lists: workers, activities, departments, job
 * types, machine resources, jobs to do and in progress, vehicles, customers, work sheet rows,
 * photos and spare-parts orders. Most loaders follow one pattern: they empty the target, build a
 * parameterized SqlCommand with Db.Cmd, add one object per row in a Db.Execute callback and return
 * Execute's result, with errors appended to sbResMsg. In Esterna mode LoadExternData has to run
 * first, because the BY_DATA_EXPORT and Musa branches and LoadInLav read the three private record
 * lists it fills instead of querying. LoadTipologieLav should come before the job loaders, because
 * LeggiCommessa takes each job's department sequence from TipologieLav.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using DRAROTEC.Touch.Data.BackupErrori;
using DRAROTEC.Touch.Data.DAL.Database;
using DRAROTEC.Touch.Data.DAL.Timbrature;
using WandModel;

namespace DRAROTEC.Touch.Data
{
    public partial class HandleData
    {
        public Operai OperaiList { get; } = new Operai();
        public Reparti Reparti { get; } = new Reparti();
        public TipologieLav TipologieLav { get; } = new TipologieLav();
        /// <summary>
        /// LoadRisorseI40 replaces this list with a new one rather than clearing it, so a reference
        /// taken before a reload keeps the old list.
        /// </summary>
        public RisorseI40 RisorseI40 { get; private set; } = new RisorseI40();

        #region Esterna mode: data of the import file

        /// <summary>
        /// Raw records of the import file, one array of split fields per line with the tag at index
        /// 0. LoadExternData has already checked f[1] (and f[2] for LAV) with TryParse, so the
        /// int.Parse calls in the helpers below don't throw on records it added.
        /// </summary>
        private readonly List<string[]> m_lstOperaiEsterni = new List<string[]>();
        private readonly List<string[]> m_lstCommesseEsterne = new List<string[]>();
        private readonly List<string[]> m_lstAttivitaEsterne = new List<string[]>();

        /// <summary>
        /// Reads the import file of Esterna mode, a UTF-8 text with one record a line, fields
        /// separated by ';' (blank lines and lines starting with '#' are skipped):
        /// OPE;code;name;PIN - LAV;year;number;plate;vehicle;cube;description - ATT;code;description.
        /// </summary>
        public bool LoadExternData(string strFileName, StringBuilder sbResMsg)
        {
            // Each call starts from empty lists, so records don't pile up when the file is loaded
            // again.
            m_lstOperaiEsterni.Clear();
            m_lstCommesseEsterne.Clear();
            m_lstAttivitaEsterne.Clear();
            try
            {
                int iRiga = 0;
                foreach (string strLine in File.ReadAllLines(strFileName, Encoding.UTF8))
                {
                    // Counts every physical line, skipped ones included, so the line number in the
                    // error message matches the file.
                    iRiga++;
                    // Whitespace-only lines count as blank, and a '#' after leading spaces still
                    // marks a comment.
                    if (strLine.Trim().Length == 0 || strLine.TrimStart().StartsWith("#"))
                    {
                        continue;
                    }
                    string[] f = strLine.Split(';');
                    // Minimum field count for the tag, 0 for an unknown tag; extra fields are
                    // accepted. For example "OPE;12;Name;1234" splits into 4 fields and f[1]
                    // parses, so it passes, while "OPE;A1;Name;1234" is rejected.
                    int iCampi = f[0] == "OPE" ? 4 : f[0] == "LAV" ? 7 : f[0] == "ATT" ? 3 : 0;
                    if (iCampi == 0 || f.Length < iCampi || (f[0] != "ATT" && !int.TryParse(f[1], out _)) || (f[0] == "LAV" && !int.TryParse(f[2], out _)))
                    {
                        // The first bad record stops the whole load and returns false, naming the
                        // file and the line.
                        ErroriDb.Append(sbResMsg, "File " + strFileName + ", riga " + iRiga + ": record non valido.");
                        return false;
                    }
                    (f[0] == "OPE" ? m_lstOperaiEsterni : f[0] == "LAV" ? m_lstCommesseEsterne : m_lstAttivitaEsterne).Add(f);
                }
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                ErroriDb.Append(sbResMsg, ex);
                return false;
            }
        }

        private static Operaio2 OperaioEsterno(string[] f)
        {
            // The file has a single code per worker, so both OpeKey and OpeCod take it.
            return new Operaio2 { OpeKey = int.Parse(f[1]), OpeCod = int.Parse(f[1]), OpeNome = f[2], PIN = f[3], IsModified = false };
        }

        private Commessa CommessaEsterna(string[] f, CommessaTypes tipo)
        {
            // The second constructor argument gets what LeggiCommessa passes from the OreAzienda
            // column, so an external job is built as not a company-hours job.
            Commessa c = new Commessa(tipo, false) { Descrizione = f[6], CuboMagnetico = f[5] };
            c.SchedaLavori.DocAnno = int.Parse(f[1]);
            c.SchedaLavori.DocNumero = int.Parse(f[2]);
            // External jobs get "year/number" as DocCod: fields 5 and 15 give "5/15".
            c.SchedaLavori.DocCod = f[1] + "/" + f[2];
            c.Veicolo = new Veicolo { Targa = f[3], Descrizione = f[4], IsNew = false };
            return c;
        }

        private string[] FindCommessaEsterna(int iAnno, int iNumero)
        {
            // Linear scan that returns the first LAV record with that year and number, or null.
            return m_lstCommesseEsterne.Find(f => int.Parse(f[1]) == iAnno && int.Parse(f[2]) == iNumero);
        }

        private string NomeOperaioEsterno(int iOpeCod)
        {
            string[] f = m_lstOperaiEsterni.Find(o => int.Parse(o[1]) == iOpeCod);
            // Falls back to the code as text when the file has no worker with that code.
            return f == null ? iOpeCod.ToString() : f[2];
        }

        #endregion

        #region Workers and activities

        /// <summary>
        /// Workers by load type: ALL active workers, BY_REP those of department sCodDiffSel, BY_TERM
        /// those linked to terminal sCodDiffSel, BY_DATA_EXPORT those of the import file, NONE none.
        /// </summary>
        public bool LoadOperai(LoadTypes loadType, string sCodDiffSel, bool bIsModalitaOperativaEsterna, StringBuilder sbResMsg)
        {
            // Cleared first, so NONE leaves an empty list and returns true.
            OperaiList.Clear();
            if (loadType == LoadTypes.NONE)
            {
                return true;
            }
            if (loadType == LoadTypes.BY_DATA_EXPORT)
            {
                m_lstOperaiEsterni.ForEach(f => OperaiList.Add(OperaioEsterno(f)));
                return true;
            }
            // @Rep is always bound: the department code for BY_REP, 0 otherwise. Convert.ToInt32
            // turns a null code into 0, while a non-numeric one throws.
            SqlCommand cmd = Db.Cmd(string.Empty, "@Rep", loadType == LoadTypes.BY_REP ? Convert.ToInt32(sCodDiffSel) : 0);
            string strWhere = loadType == LoadTypes.BY_REP ? " AND RepCod = @Rep" : string.Empty;
            if (loadType == LoadTypes.BY_TERM)
            {
                // BY_TERM keeps the workers whose key, compared as text, is among the ids CorrId
                // returns for the terminal; Db.InList builds that IN list on cmd.
                strWhere = " AND CAST(OpeKey AS nvarchar(50)) IN (" + Db.InList(cmd, "@O", CorrId(CorrAssociazioneTypes.TER_OPE, sCodDiffSel, string.Empty, false, sbResMsg)) + ")";
            }
            // Every database branch keeps only active workers, ordered by name.
            cmd.CommandText = "SELECT OpeKey, OpeCod, OpeNome, PIN, RepCod FROM Operai WHERE Attivo = 1" + strWhere + " ORDER BY OpeNome";
            return Db.Execute(OltreConn, cmd, sbResMsg, r => OperaiList.Add(new Operaio2
            {
                OpeKey = Db.I(r, "OpeKey"), OpeCod = Db.I(r, "OpeCod"), OpeNome = Db.S(r, "OpeNome"), PIN = Db.S(r, "PIN"), RepCod = Db.I(r, "RepCod"), IsModified = false
            }));
        }

        /// <summary>
        /// Activities by load type: ALL, BY_REP of department iRepCodDiffSel, BY_TERM linked to
        /// terminal iRepCodDiffSel and the worker, BY_DATA_EXPORT of the import file, NONE none. With
        /// a worker (iOpeCodDiffSel) only his activities, when any are assigned to him.
        /// </summary>
        public bool Load(LoadTypes loadType, int iRepCodDiffSel, int iOpeCodDiffSel, CAttivitaOperaiList lstAttOpe, StringBuilder sbResMsg)
        {
            lstAttOpe.Clear();
            if (loadType == LoadTypes.NONE)
            {
                return true;
            }
            if (loadType == LoadTypes.BY_DATA_EXPORT)
            {
                // External activities use their single code as both the badge and the base
                // activity code.
                m_lstAttivitaEsterne.ForEach(f => lstAttOpe.Add(new AttivitaOperai { BadgeAttCod = f[1], AttBaseCod = f[1], AttOpeDescr = f[2] }));
                return true;
            }
            // Both parameters are always bound, because the worker test in the query reads @Ope
            // for every load type.
            SqlCommand cmd = Db.Cmd(string.Empty, "@Rep", iRepCodDiffSel, "@Ope", iOpeCodDiffSel);
            string strWhere = loadType == LoadTypes.BY_REP ? " AND a.RepCod = @Rep" : string.Empty;
            if (loadType == LoadTypes.BY_TERM)
            {
                // For BY_TERM, iRepCodDiffSel is passed to CorrId as the terminal code, together
                // with the worker.
                strWhere = " AND a.AttCod IN (" + Db.InList(cmd, "@A", CorrId(CorrAssociazioneTypes.TERMINALI_OPERAI_MANSIONI, iRepCodDiffSel.ToString(), iOpeCodDiffSel.ToString(), true, sbResMsg)) + ")";
            }
            // A row passes when no worker is given (@Ope = 0), when the worker has no rows in
            // OperaiAttivita, or when the activity is one of his. Worker 7 with A1 and A2 assigned
            // sees only those two; a worker with no assignments sees every activity.
            cmd.CommandText = "SELECT a.AttCod, a.AttBaseCod, a.Descrizione FROM AttivitaOperai a WHERE (@Ope = 0 OR NOT EXISTS (SELECT 1 FROM OperaiAttivita WHERE OpeKey = @Ope) " +
                              "OR a.AttCod IN (SELECT AttCod FROM OperaiAttivita WHERE OpeKey = @Ope))" + strWhere + " ORDER BY a.Descrizione";
            return Db.Execute(OltreConn, cmd, sbResMsg, r => lstAttOpe.Add(new AttivitaOperai
            {
                BadgeAttCod = Db.S(r, "AttCod"), AttBaseCod = Db.S(r, "AttBaseCod"), AttOpeDescr = Db.S(r, "Descrizione")
            }));
        }

        #endregion

        #region Departments, job types, machines

        /// <summary>The departments; the one the terminal manages is selected.</summary>
        public bool LoadReparti(Terminale terminale, StringBuilder sbResMsg)
        {
            Reparti.Clear();
            return Db.Execute(OltreConn, Db.Cmd("SELECT RepCod, Descrizione FROM Reparti ORDER BY Descrizione"), sbResMsg, r =>
            {
                Reparto rep = new Reparto { RepCod = Db.I(r, "RepCod"), Descrizione = Db.S(r, "Descrizione") };
                // Selects the department whose code equals the one the terminal manages.
                rep.IsItemSelezionato = rep.RepCod == terminale.CodiceRepartoGestito;
                Reparti.Add(rep);
            });
        }

        /// <summary>The job types, each with its departments in order.</summary>
        public bool LoadTipologieLav(StringBuilder sbResMsg)
        {
            TipologieLav.Clear();
            // tl holds the current job type across callback calls. This works because the ORDER BY
            // keeps each type's rows together, and sorting by TipoLavCod after Descrizione keeps
            // apart two types that share a description.
            TipologiaLav tl = null;
            return Db.Execute(OltreConn, Db.Cmd("SELECT t.TipoLavCod, t.Descrizione, r.RepCod, r.Descrizione AS RepDescrizione, tr.Ordine FROM TipologieLav t " +
                                                "LEFT JOIN TipologieLavReparti tr ON tr.TipoLavCod = t.TipoLavCod LEFT JOIN Reparti r ON r.RepCod = tr.RepCod " +
                                                "ORDER BY t.Descrizione, t.TipoLavCod, tr.Ordine"), sbResMsg, r =>
            {
                if (tl == null || tl.TipoLavCod != Db.I(r, "TipoLavCod"))
                {
                    tl = new TipologiaLav { TipoLavCod = Db.I(r, "TipoLavCod"), Descrizione = Db.S(r, "Descrizione") };
                    TipologieLav.Add(tl);
                }
                // The LEFT JOINs give a type without departments a single row with null RepCod;
                // the type is still added, with an empty department list.
                if (Db.NI(r, "RepCod") != null)
                {
                    tl.RepartiPerTipologiaLav.Add(new Reparto { RepCod = Db.I(r, "RepCod"), Descrizione = Db.S(r, "RepDescrizione"), RepOrderNumber4GivenTipologiaLav = Db.I(r, "Ordine") });
                }
            });
        }

        /// <summary>
        /// Returns the type's own Reparti instance, shared by every job of that type, or a new
        /// empty list when the code is null or not found.
        /// </summary>
        private Reparti RepartiDiTipologia(int? iTipoLavCod)
        {
            foreach (TipologiaLav tl in TipologieLav)
            {
                if (tl.TipoLavCod == iTipoLavCod)
                {
                    return tl.RepartiPerTipologiaLav;
                }
            }
            return new Reparti();
        }

        /// <summary>The machine resources (UsSystem database); bSoloLibere leaves out those with a registration running.</summary>
        public bool LoadRisorseI40(StringBuilder sbResMsg, bool bSoloLibere)
        {
            // The new list is published before the query runs, so after a failure the property
            // holds the rows read so far.
            RisorseI40 lst = new RisorseI40();
            RisorseI40 = lst;
            // With bSoloLibere false, @Libere is 0 and every resource is returned; with true, only
            // those with a null TokenCorrente.
            return Db.Execute(UsSysConn, Db.Cmd("SELECT Identificativo, Descrizione, TokenCorrente FROM RisorseI40 WHERE @Libere = 0 OR TokenCorrente IS NULL ORDER BY Descrizione", "@Libere", bSoloLibere), sbResMsg,
                              r => lst.Add(new RisorsaI40(true) { Identificativo = Db.S(r, "Identificativo"), Descrizione = Db.S(r, "Descrizione"), TokenCorrente = r["TokenCorrente"] as string }));
        }

        /// <summary>
        /// Returns an empty string for a null id or when there is no UsSysConn. Query errors go to
        /// a throwaway StringBuilder and are not reported, and a null or DBNull result becomes ""
        /// through Convert.ToString.
        /// </summary>
        private static string DescrizioneRisorsaI40(string strId)
        {
            return strId == null || UsSysConn == null ? string.Empty : Convert.ToString(Db.Scalar(UsSysConn, Db.Cmd("SELECT Descrizione FROM RisorseI40 WHERE Identificativo = @Id", "@Id", strId), new StringBuilder()));
        }

        #endregion

        #region Jobs

        /// <summary>
        /// Shared column list, so LeggiCommessa can read rows from both job queries; its aliases,
        /// such as VeiDescrizione, must match the names LeggiCommessa reads.
        /// </summary>
        private const string SELECT_PRATICHE =
            "p.PraCod, p.DocAnno, p.DocNumero, p.Descrizione, p.CuboMagnetico, p.DataEntrata, p.DataPrevistaConsegna, p.TipoLavCod, p.RepCodCurrent, p.RepOrderNumber, " +
            "p.RepCodNext, p.OreAzienda, p.StatoOrdineRicambi, v.VeiCod, v.Targa, v.Descrizione AS VeiDescrizione, v.Colore, v.TipoSmalto, " +
            "c.CliCod, c.Cognome, c.Nome, c.Telefono, c.Cellulare, c.IvaCod";
        /// <summary>
        /// Expects the jobs table to be aliased p; the joins are LEFT, so a job without a vehicle
        /// or customer is still returned.
        /// </summary>
        private const string FROM_PRATICHE = " LEFT JOIN Veicoli v ON v.VeiCod = p.VeiCod LEFT JOIN Clienti c ON c.CliCod = p.CliCod";

        private Commessa LeggiCommessa(SqlDataReader r, CommessaTypes tipo)
        {
            Commessa cm = new Commessa(tipo, Db.B(r, "OreAzienda"))
            {
                PraCod = Db.S(r, "PraCod"), Descrizione = Db.S(r, "Descrizione"), CuboMagnetico = Db.S(r, "CuboMagnetico"),
                DataEntrata = Db.D(r, "DataEntrata") ?? DateTime.MinValue, DataPrevistaConsegna = Db.D(r, "DataPrevistaConsegna"),
                TipoLavCod = Db.NI(r, "TipoLavCod"), RepCodCurrent = Db.NI(r, "RepCodCurrent"), RepOrderNumber = Db.NI(r, "RepOrderNumber"), RepCodNext = Db.NI(r, "RepCodNext"),
                StatoOrdineRicambi = (StatiRicevimentoOrdineRicambi)Db.I(r, "StatoOrdineRicambi")
            };
            // Database jobs use PraCod as DocCod, unlike the "year/number" code given to external
            // jobs.
            cm.SchedaLavori.DocCod = cm.PraCod;
            cm.SchedaLavori.DocAnno = Db.I(r, "DocAnno");
            cm.SchedaLavori.DocNumero = Db.I(r, "DocNumero");
            cm.Cliente = new Cliente { CliCod = Db.S(r, "CliCod"), Cognome = Db.S(r, "Cognome"), Nome = Db.S(r, "Nome"), Telefono = Db.S(r, "Telefono"), Cellulare = Db.S(r, "Cellulare"), IvaCod = Db.S(r, "IvaCod") };
            cm.Veicolo = new Veicolo { VeiCod = Db.S(r, "VeiCod"), CliCod = cm.Cliente.CliCod, Targa = Db.S(r, "Targa"), Descrizione = Db.S(r, "VeiDescrizione"), Colore = Db.S(r, "Colore"), TipoSmalto = (SmaltoTypes)Db.I(r, "TipoSmalto"), Cliente = cm.Cliente };
            // A job whose customer or vehicle code reads as empty marks that object as new.
            cm.Cliente.IsNew = cm.Cliente.CliCod.Length == 0;
            cm.Veicolo.IsNew = cm.Veicolo.VeiCod.Length == 0;
            // Needs TipologieLav loaded; otherwise every job gets an empty department sequence.
            cm.RepartiInSequenza = RepartiDiTipologia(cm.TipoLavCod);
            cm.IsInRepartoGestitoDalTouchFlow = cm.RepCodCurrent == Reparti.RepartoGestitoDalTouchFlow.RepCod;
            // Flags are reset last, so the fresh job, customer and vehicle start as unchanged
            // whatever the assignments above did.
            cm.Cliente.IsModified = cm.Veicolo.IsModified = cm.IsModified = false;
            return cm;
        }

        /// <summary>
        /// The jobs to do (pratiche with work in progress), by load type: DifferenziazioneNeutra and
        /// TutteLeCommesse all of them, CommesseRepartoConLavs those in the department this terminal
        /// manages, CommesseOperaio those linked to terminal iTermCod and worker iOpeKey, Musa those
        /// of the import file. Company-hours jobs come along with bConOreAzienda. At most iMaxRows
        /// rows are loaded; iRowsFound tells how many there were.
        /// </summary>
        public bool Load(LoadTypes loadType, int iTermCod, int iOpeKey, Commesse lstCommesse, bool bIsModalitaOperativaTF5Stelle, bool bAccoda, int iMaxRows,
                         out int iRowsFound, out int iRowsLoaded, StringBuilder sbResMsg, bool bConOreAzienda)
        {
            // With bAccoda, rows are appended to the list; the counts still start at 0 and cover
            // only this call.
            if (!bAccoda)
            {
                lstCommesse.Clear();
            }
            int iFound = 0, iLoaded = 0;
            bool res = true;
            if (loadType == LoadTypes.Musa)
            {
                foreach (string[] f in m_lstCommesseEsterne)
                {
                    // Musa counts every external job but adds only the first iMaxRows: with 80
                    // records and a limit of 50, iFound is 80 and iLoaded is 50.
                    if (++iFound <= iMaxRows)
                    {
                        lstCommesse.Add(CommessaEsterna(f, CommessaTypes.DaLav));
                        iLoaded++;
                    }
                }
            }
            else
            {
                SqlCommand cmd = Db.Cmd(string.Empty, "@Max", iMaxRows, "@Stato", (int)StatiPratica.LavorazioniInCorso, "@OreAzi", bConOreAzienda,
                                        "@Rep", Reparti.RepartoGestitoDalTouchFlow.RepCod);
                // The default filter lets every non-company-hours job in progress through.
                string strFiltro = "1 = 1";
                if (loadType == LoadTypes.CommesseRepartoConLavs)
                {
                    strFiltro = "p.RepCodCurrent = @Rep";
                }
                else if (loadType == LoadTypes.CommesseOperaio)
                {
                    // CommesseOperaio keeps the jobs whose code, as text, is among the ids CorrId
                    // links to the terminal and worker.
                    strFiltro = "CAST(p.PraCod AS nvarchar(50)) IN (" + Db.InList(cmd, "@D", CorrId(CorrAssociazioneTypes.TERMINALI_OPERAI_LAVORAZIONI, iTermCod.ToString(), iOpeKey.ToString(), true, sbResMsg)) + ")";
                }
                // TOP (@Max) limits the rows, while COUNT(*) OVER () gives on every row the total
                // count of matching rows before TOP. Company-hours jobs skip the filter and come
                // only with @OreAzi = 1. Company-hours jobs are listed first, then the most
                // recently entered.
                cmd.CommandText = "SELECT TOP (@Max) COUNT(*) OVER () AS Totale, " + SELECT_PRATICHE + " FROM Pratiche p" + FROM_PRATICHE +
                                  " WHERE p.StatoPratica = @Stato AND ((p.OreAzienda = 1 AND @OreAzi = 1) OR (p.OreAzienda = 0 AND " + strFiltro + "))" +
                                  " ORDER BY p.OreAzienda DESC, p.DataEntrata DESC";
                res = Db.Execute(OltreConn, cmd, sbResMsg, r =>
                {
                    iFound = Db.I(r, "Totale");
                    lstCommesse.Add(LeggiCommessa(r, CommessaTypes.DaLav));
                    iLoaded++;
                });
            }
            // When rows were left out, a notice goes into sbResMsg while the result can still be
            // true; with no rows at all iFound stays 0.
            if (iFound > iLoaded)
            {
                ErroriDb.Append(sbResMsg, "Caricate " + iLoaded + " lavorazioni su " + iFound + ": usare la ricerca per trovare le altre.");
            }
            iRowsFound = iFound;
            iRowsLoaded = iLoaded;
            return res;
        }

        /// <summary>The selected worker's jobs in progress (running or paused), company hours left out.</summary>
        public bool LoadCommesseInLav(Commesse lstCommesse, bool bIsModalitaOperativaEsterna, StringBuilder sbResMsg)
        {
            // This loader clears the list and LoadOreAziInLav appends to it, so callers who want
            // both call this one first.
            lstCommesse.Clear();
            return LoadInLav(lstCommesse, false, bIsModalitaOperativaEsterna, sbResMsg);
        }

        /// <summary>Adds the selected worker's company hours in progress; only TF5Stelle mode has them.</summary>
        public bool LoadOreAziInLav(Commesse lstCommesse, bool bIsModalitaOperativaTF5Stelle, StringBuilder sbResMsg)
        {
            // Outside TF5Stelle mode this returns true without querying.
            return !bIsModalitaOperativaTF5Stelle || LoadInLav(lstCommesse, true, false, sbResMsg);
        }

        private bool LoadInLav(Commesse lstCommesse, bool bOreAzienda, bool bEsterna, StringBuilder sbResMsg)
        {
            List<Commessa> lst = new List<Commessa>();
            // Reads the selected worker's badge rows that are started and not yet ended, or
            // paused, so SelectedData.Operaio must be set. ISNULL treats a badge with no matching
            // job as not a company-hours job.
            SqlCommand cmd = Db.Cmd("SELECT b.OreBadgeId, b.Causale, b.AttCod, b.DataInizio, b.Ris40Id, b.Log40Token, b.DocAnno AS BadgeAnno, b.DocNumero AS BadgeNumero, " +
                                    "a.AttBaseCod, a.Descrizione AS AttDescrizione, " + SELECT_PRATICHE +
                                    " FROM OreBadge b LEFT JOIN Pratiche p ON p.DocAnno = b.DocAnno AND p.DocNumero = b.DocNumero" + FROM_PRATICHE +
                                    " LEFT JOIN AttivitaOperai a ON a.AttCod = b.AttCod" +
                                    " WHERE b.OpeCod = @Ope AND ((b.Causale = @Inizio AND b.DataFine IS NULL) OR b.Causale = @Pausa) AND ISNULL(p.OreAzienda, 0) = @OreAzi ORDER BY b.DataInizio",
                                    "@Ope", SelectedData.Operaio.OpeCod, "@Inizio", (int)CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE,
                                    "@Pausa", (int)CausaleTimbratura.CAUSALE_PAUSA_LAVORO, "@OreAzi", bOreAzienda);
            // Rows go into a local list, and resource descriptions are fetched only after the
            // reader finishes, because DescrizioneRisorsaI40 runs its own query.
            bool res = Db.Execute(OltreConn, cmd, sbResMsg, r =>
            {
                Commessa cm = LeggiCommessa(r, CommessaTypes.InLav);
                if (bEsterna)
                {
                    // In Esterna mode the job data comes from the file record with the badge's
                    // year and number; a badge without such a record is skipped.
                    string[] f = FindCommessaEsterna(Db.I(r, "BadgeAnno"), Db.I(r, "BadgeNumero"));
                    if (f == null)
                    {
                        return;
                    }
                    cm = CommessaEsterna(f, CommessaTypes.InLav);
                }
                cm.OreBadgeId = Db.I(r, "OreBadgeId");
                cm.OreBadgeCausale = (CausaleTimbratura)Db.I(r, "Causale");
                cm.OreBadgeAttCod = Db.S(r, "AttCod");
                cm.OreBadgeAttBaseCod = Db.S(r, "AttBaseCod");
                cm.AttOpeDescr = Db.S(r, "AttDescrizione");
                if (bEsterna)
                {
                    // The external activity description comes from the file, falling back to the
                    // activity code.
                    string[] a = m_lstAttivitaEsterne.Find(x => x[1] == cm.OreBadgeAttCod);
                    cm.AttOpeDescr = a == null ? cm.OreBadgeAttCod : a[2];
                }
                cm.TimbraturaInizioLav = Db.D(r, "DataInizio") ?? DateTime.MinValue;
                // The as-casts give null for DBNull values.
                cm.Ris40Id = r["Ris40Id"] as string;
                cm.Log40Token = r["Log40Token"] as string;
                cm.IsVeicoloInLavorazione = true;
                lst.Add(cm);
            });
            foreach (Commessa cm in lst)
            {
                cm.Ris40Descr = DescrizioneRisorsaI40(cm.Ris40Id);
                lstCommesse.Add(cm);
            }
            return res;
        }

        /// <summary>Jobs with work in progress on the vehicle with that plate.</summary>
        public int GetConsuntiviInLavorazioneCount(string strTarga)
        {
            // Counts jobs in progress, not vehicles; query errors are discarded into a throwaway
            // StringBuilder.
            return Db.Count(OltreConn, Db.Cmd("SELECT COUNT(*) FROM Pratiche p JOIN Veicoli v ON v.VeiCod = p.VeiCod WHERE v.Targa = @Targa AND p.StatoPratica = @Stato",
                                              "@Targa", strTarga, "@Stato", (int)StatiPratica.LavorazioniInCorso), new StringBuilder());
        }

        /// <summary>The magnetic cubes not hanging on a job in progress.</summary>
        public bool LoadCubiMagnLiberi(ItemBaseList lstCubi, StringBuilder sbResMsg)
        {
            lstCubi.Clear();
            // The IS NOT NULL filter is needed because NOT IN against a subquery containing a NULL
            // matches no rows.
            return Db.Execute(OltreConn, Db.Cmd("SELECT Codice FROM CubiMagnetici WHERE Codice NOT IN (SELECT CuboMagnetico FROM Pratiche WHERE StatoPratica = @Stato AND CuboMagnetico IS NOT NULL) ORDER BY Codice",
                                                "@Stato", (int)StatiPratica.LavorazioniInCorso), sbResMsg, r => lstCubi.Add(new TouchItemBase { ItemDescr = Db.S(r, "Codice") }));
        }

        /// <summary>Vehicles whose plate starts with the text, each with its owner.</summary>
        public bool LoadVeicoli(string strTarga, ItemBaseList lstVeicoli, StringBuilder sbResMsg)
        {
            lstVeicoli.Clear();
            // Plate prefix search limited to 50 rows; wildcard characters in the text act as LIKE
            // patterns.
            return Db.Execute(OltreConn, Db.Cmd("SELECT TOP 50 v.VeiCod, v.Targa, v.Descrizione, v.Colore, v.TipoSmalto, c.CliCod, c.Cognome, c.Nome, c.Telefono, c.Cellulare, c.IvaCod " +
                                                "FROM Veicoli v LEFT JOIN Clienti c ON c.CliCod = v.CliCod WHERE v.Targa LIKE @Targa + '%' ORDER BY v.Targa", "@Targa", strTarga), sbResMsg, r =>
            {
                Cliente2 cli = LeggiCliente(r);
                Veicolo2 v = new Veicolo2 { VeiCod = Db.S(r, "VeiCod"), CliCod = cli.CliCod, Targa = Db.S(r, "Targa"), Descrizione = Db.S(r, "Descrizione"), Colore = Db.S(r, "Colore"),
                                            TipoSmalto = (SmaltoTypes)Db.I(r, "TipoSmalto"), Cliente = cli, IsNew = false };
                v.IsModified = false;
                lstVeicoli.Add(v);
            });
        }

        /// <summary>Customers whose surname starts with the text (is it, with bUguale).</summary>
        public bool LoadClienti(string strCognome, ItemBaseList lstClienti, StringBuilder sbResMsg, bool bUguale)
        {
            lstClienti.Clear();
            // bUguale switches only the fixed SQL fragment; the surname is always passed as a
            // parameter.
            return Db.Execute(OltreConn, Db.Cmd("SELECT TOP 50 CliCod, Cognome, Nome, Telefono, Cellulare, IvaCod FROM Clienti WHERE " + (bUguale ? "Cognome = @C" : "Cognome LIKE @C + '%'") +
                                                " ORDER BY Cognome, Nome", "@C", strCognome), sbResMsg, r => lstClienti.Add(LeggiCliente(r)));
        }

        private static Cliente2 LeggiCliente(SqlDataReader r)
        {
            Cliente2 c = new Cliente2 { CliCod = Db.S(r, "CliCod"), Cognome = Db.S(r, "Cognome"), Nome = Db.S(r, "Nome"), Telefono = Db.S(r, "Telefono"),
                                        Cellulare = Db.S(r, "Cellulare"), IvaCod = Db.S(r, "IvaCod") };
            // An empty code marks a new customer, as for a vehicle read through the LEFT JOIN with
            // no owner.
            c.IsNew = c.CliCod.Length == 0;
            c.IsModified = false;
            return c;
        }

        #endregion

        #region Work sheet rows

        /// <summary>The Cinquestelle rows flagged as predefined.</summary>
        public bool LoadVociCinquestelleSoloPredefinite(ref List<VocePredefinita> lstVoci, StringBuilder sbResMsg)
        {
            List<VocePredefinita> lst = new List<VocePredefinita>();
            // The caller's variable is replaced by the new list before the query runs.
            lstVoci = lst;
            return Db.Execute(OltreConn, Db.Cmd("SELECT VocCod, Descrizione, CatCod FROM VociCinquestelle WHERE Predefinita = 1 ORDER BY VocCod"), sbResMsg,
                              r => lst.Add(new VocePredefinita { VocCod = Db.I(r, "VocCod"), Descrizione = Db.S(r, "Descrizione"), CatCod = Db.I(r, "CatCod") }));
        }

        /// <summary>The work sheet's rows; bSoloOperaio keeps only those of the selected worker.</summary>
        public bool LoadVociSchedaLavori(Commessa commessa, bool bSoloOperaio, StringBuilder sbResMsg)
        {
            VociSchedaLavori voci = new VociSchedaLavori();
            // @Ope = 0 returns every row; with bSoloOperaio it takes the selected worker's key, so
            // SelectedData.Operaio must be set.
            bool res = Db.Execute(OltreConn, Db.Cmd("SELECT VocId, Descrizione, CatCod, Quantita, Prezzo, VocAliqIva, IvaCod, OpeKey FROM VociSchedaLavori WHERE PraCod = @Pra AND (@Ope = 0 OR OpeKey = @Ope) ORDER BY VocId",
                                                    "@Pra", commessa.PraCod, "@Ope", bSoloOperaio ? SelectedData.Operaio.OpeKey : 0), sbResMsg, r =>
            {
                VoceSchedaLavori v = new VoceSchedaLavori
                {
                    VocId = Db.I(r, "VocId"), DocCod = commessa.SchedaLavori.DocCod, Descrizione = Db.S(r, "Descrizione"), CatCod = Db.I(r, "CatCod"),
                    Quantita = Convert.ToDecimal(r["Quantita"]), Prezzo = Convert.ToDecimal(r["Prezzo"]), VocAliqIva = Convert.ToDecimal(r["VocAliqIva"]),
                    IvaCod = Db.S(r, "IvaCod"), OpeKey = Db.I(r, "OpeKey")
                };
                v.IsModified = false;
                voci.Add(v);
            });
            // The sheet receives this list whatever Execute returned, so after a failure it holds
            // the rows read so far.
            commessa.SchedaLavori.VociSchedaLavori = voci;
            commessa.SchedaLavori.IsModified = false;
            return res;
        }

        #endregion

        #region Photos and spare-parts order

        /// <summary>The job's photos (table Fotografie), each with its path in the job's photo folder; a job without pratica has none.</summary>
        public bool LoadFotografie(Commessa commessa, StringBuilder sbResMsg)
        {
            commessa.Fotografie.Clear();
            // Each job's photos lie in a subfolder named after its PraCod under the photo folder.
            string strCartella = Path.Combine(BLL.CartellaFoto(), commessa.PraCod);
            // A job with an empty PraCod returns true without querying, after its photo list has
            // been cleared.
            return commessa.PraCod.Length == 0 ||
                   Db.Execute(OltreConn, Db.Cmd("SELECT NomeFile FROM Fotografie WHERE PraCod = @Pra ORDER BY DataInserimento, Id", "@Pra", CodOrNull(commessa.PraCod)), sbResMsg,
                              r => commessa.Fotografie.Add(new Foto { PercorsoFile = Path.Combine(strCartella, Db.S(r, "NomeFile")) }));
        }

        /// <summary>The rows of the job's spare-parts order (table OrdiniRicambi).</summary>
        public bool LoadOrdineRicambi(Commessa commessa, OrdineRicambi ordine, StringBuilder sbResMsg)
        {
            // Cleared first, so the order holds only this job's rows.
            ordine.Clear();
            return Db.Execute(OltreConn, Db.Cmd("SELECT Id, Descrizione, Quantita, QuantitaRicevuta FROM OrdiniRicambi WHERE PraCod = @Pra ORDER BY Id", "@Pra", CodOrNull(commessa.PraCod)), sbResMsg, r =>
            {
                RicambioOrdinato ro = new RicambioOrdinato { Id = Db.I(r, "Id"), Descrizione = Db.S(r, "Descrizione"), Quantita = Convert.ToDecimal(r["Quantita"]), QuantitaRicevuta = Convert.ToDecimal(r["QuantitaRicevuta"]) };
                ro.IsModified = false;
                ordine.Add(ro);
            });
        }

        #endregion
    }
}
