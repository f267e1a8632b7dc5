using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using DRAROTEC.Touch.Data.BackupErrori;
using DRAROTEC.Touch.Data.DAL.Database;
using DRAROTEC.Touch.Data.DAL.Scadenze;
using DRAROTEC.Touch.Data.DAL.Timbrature;

namespace DRAROTEC.Touch.Data
{
    /// <summary>
    /// Punches, table OreBadge of the management database. A clock-in (ENTRATA) or a work start
    /// (INIZIO_LAVORAZIONE) opens a row; the clock-out closes the open clock-in, the end of work
    /// closes the open start with cause FINE_LAVORAZIONE, a pause closes it with cause
    /// PAUSA_LAVORO and the pause stays pending until its cause is reset to INIZIO_LAVORAZIONE.
    /// Esterna mode also appends each punch to the export file.
    /// </summary>
    public partial class HandleData
    {
        private const string APERTE = "(b.DataFine IS NULL OR b.Causale = @Pausa)";

        /// <summary>Day of the last reset of the pauses left open on an earlier day.</summary>
        public DateTime m_dLastResetTimeTimbratureDimenticateInPausaLavoro;

        private static bool Esporta(bool bEsterna, string strExportFile, byte idTerminale, int iOpeCod, Commessa cm, string strAttCod, CausaleTimbratura causale, DateTime dt, StringBuilder sbResMsg)
        {
            if (!bEsterna || string.IsNullOrEmpty(strExportFile))
            {
                return true;
            }
            try
            {
                File.AppendAllText(strExportFile, string.Join(";", idTerminale, iOpeCod, cm?.SchedaLavori.DocAnno ?? 0, cm?.SchedaLavori.DocNumero ?? 0, strAttCod ?? string.Empty,
                                                              (int)causale, dt.ToString("yyyy-MM-dd HH:mm:ss")) + Environment.NewLine, Encoding.UTF8);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                ErroriDb.Append(sbResMsg, ex);
                return false;
            }
        }

        /// <summary>
        /// Records a clock-in, a clock-out, a work start on commessaDaLav (with its machine: a
        /// machine without a token gets a new registration) or the block marker of Esterna mode.
        /// bGetNewIdentity makes commessaDaLav refer to the new row. The causes that close work go
        /// through RegistraFineLavoro.
        /// </summary>
        public bool RegistraTimbratura(bool bIsModalitaOperativaTF5Stelle, bool bIsModalitaOperativaEsterna, string strExportFile, byte idTerminale, int iOpeCod, string strBadgeAttCod,
                                       string strIdentificativoRisorsaI40, string strTokenRisorsaI40, Commessa commessaDaLav, Commessa commessaInLav, CausaleTimbratura causale,
                                       DateTime dtTimbratura, bool bGetNewIdentity, StringBuilder sbResMsg)
        {
            if (causale == CausaleTimbratura.CAUSALE_FINE_LAVORAZIONE || causale == CausaleTimbratura.CAUSALE_PAUSA_LAVORO)
            {
                return RegistraFineLavoro(dtTimbratura, bIsModalitaOperativaEsterna, strExportFile, idTerminale, iOpeCod, commessaInLav, sbResMsg, causale);
            }
            SqlCommand cmd;
            switch (causale)
            {
                case CausaleTimbratura.CAUSALE_USCITA:
                    cmd = Db.Cmd("UPDATE OreBadge SET DataFine = @Dt WHERE OpeCod = @Ope AND Causale = @Entrata AND DataFine IS NULL; " +
                                 "IF @@ROWCOUNT = 0 INSERT INTO OreBadge (OpeCod, Causale, DataInizio, DataFine, IdTerminale) VALUES (@Ope, @Causale, @Dt, @Dt, @Term); SELECT 0");
                    break;
                case CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE:
                    if (!string.IsNullOrEmpty(strIdentificativoRisorsaI40) && string.IsNullOrEmpty(strTokenRisorsaI40))
                    {
                        strTokenRisorsaI40 = NuovaRegistrazioneI40(strIdentificativoRisorsaI40, dtTimbratura, sbResMsg);
                        if (strTokenRisorsaI40 == null)
                        {
                            return false;
                        }
                    }
                    cmd = Db.Cmd("INSERT INTO OreBadge (OpeCod, DocAnno, DocNumero, AttCod, Causale, DataInizio, IdTerminale, Ris40Id, Log40Token) " +
                                 "VALUES (@Ope, @Anno, @Num, @Att, @Causale, @Dt, @Term, @Ris, @Token); SELECT CAST(SCOPE_IDENTITY() AS int)");
                    break;
                default:
                    cmd = Db.Cmd("INSERT INTO OreBadge (OpeCod, DocAnno, DocNumero, AttCod, Causale, DataInizio, DataFine, IdTerminale) " +
                                 "VALUES (@Ope, @Anno, @Num, @Att, @Causale, @Dt, " + (causale == CausaleTimbratura.CAUSALE_ENTRATA ? "NULL" : "@Dt") + ", @Term); SELECT CAST(SCOPE_IDENTITY() AS int)");
                    break;
            }
            foreach (KeyValuePair<string, object> p in new Dictionary<string, object>
            {
                ["@Ope"] = iOpeCod, ["@Anno"] = commessaDaLav.SchedaLavori.DocAnno, ["@Num"] = commessaDaLav.SchedaLavori.DocNumero, ["@Att"] = strBadgeAttCod ?? string.Empty,
                ["@Causale"] = (int)causale, ["@Entrata"] = (int)CausaleTimbratura.CAUSALE_ENTRATA, ["@Dt"] = dtTimbratura, ["@Term"] = (int)idTerminale,
                ["@Ris"] = (object)strIdentificativoRisorsaI40 ?? DBNull.Value, ["@Token"] = (object)strTokenRisorsaI40 ?? DBNull.Value
            })
            {
                cmd.Parameters.AddWithValue(p.Key, p.Value);
            }
            object o = Db.Scalar(OltreConn, cmd, sbResMsg);
            if (o == null)
            {
                return false;
            }
            if (causale == CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE)
            {
                commessaDaLav.Ris40Id = strIdentificativoRisorsaI40;
                commessaDaLav.Log40Token = strTokenRisorsaI40;
                if (bGetNewIdentity)
                {
                    commessaDaLav.OreBadgeId = Convert.ToInt32(o);
                }
            }
            return Esporta(bIsModalitaOperativaEsterna, strExportFile, idTerminale, iOpeCod, commessaDaLav, strBadgeAttCod, causale, dtTimbratura, sbResMsg);
        }

        /// <summary>Closes the job's running work (its own row when known) with the end or pause cause.</summary>
        public bool RegistraFineLavoro(DateTime dtTimbratura, bool bIsModalitaOperativaEsterna, string strExportFile, byte idTerminale, int iOpeCod, Commessa commessa,
                                       StringBuilder sbResMsg, CausaleTimbratura causale)
        {
            int iRighe = 0;
            bool res = Db.Execute(OltreConn, Db.Cmd("UPDATE OreBadge SET DataFine = @Dt, Causale = @Causale WHERE Causale = @Inizio AND DataFine IS NULL AND " +
                                                    "((@Id > 0 AND OreBadgeId = @Id) OR (@Id = 0 AND OpeCod = @Ope AND DocAnno = @Anno AND DocNumero = @Num)); SELECT @@ROWCOUNT",
                                                    "@Dt", dtTimbratura, "@Causale", (int)causale, "@Inizio", (int)CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE, "@Id", commessa.OreBadgeId,
                                                    "@Ope", iOpeCod, "@Anno", commessa.SchedaLavori.DocAnno, "@Num", commessa.SchedaLavori.DocNumero), sbResMsg,
                                  r => iRighe = r.GetInt32(0));
            if (res && iRighe == 0)
            {
                ErroriDb.Append(sbResMsg, "Nessuna lavorazione in corso da chiudere per " + commessa.Descrizione + ".");
                return false;
            }
            return res && Esporta(bIsModalitaOperativaEsterna, strExportFile, idTerminale, iOpeCod, commessa, commessa.OreBadgeAttCod, causale, dtTimbratura, sbResMsg);
        }

        /// <summary>
        /// Company hours typed as a duration are written as one closed row ending now. For other
        /// jobs it returns false, and the caller writes the start and end pair.
        /// </summary>
        public bool RegistraDurataLavoro(StringBuilder sbResMsg)
        {
            Commessa cm = SelectedData.CommessaDaLav;
            if (!cm.IsOreAzienda)
            {
                return false;
            }
            DateTime dtFine = DateTime.Now;
            DateTime dtInizio = dtFine - new TimeSpan(cm.OreDurataLavoro, cm.MinDurataLavoro, 0);
            return Db.Execute(OltreConn, Db.Cmd("INSERT INTO OreBadge (OpeCod, DocAnno, DocNumero, AttCod, Causale, DataInizio, DataFine) VALUES (@Ope, @Anno, @Num, @Att, @Causale, @Inizio, @Fine)",
                                                "@Ope", SelectedData.Operaio.OpeCod, "@Anno", cm.SchedaLavori.DocAnno, "@Num", cm.SchedaLavori.DocNumero, "@Att", SelectedData.AttOpe.BadgeAttCod,
                                                "@Causale", (int)CausaleTimbratura.CAUSALE_FINE_LAVORAZIONE, "@Inizio", dtInizio, "@Fine", dtFine), sbResMsg);
        }

        private bool ResettaPause(string strWhere, StringBuilder sbResMsg, params object[] nameValues)
        {
            SqlCommand cmd = Db.Cmd("UPDATE OreBadge SET Causale = @Inizio WHERE Causale = @Pausa AND " + strWhere, nameValues);
            cmd.Parameters.AddWithValue("@Inizio", (int)CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE);
            cmd.Parameters.AddWithValue("@Pausa", (int)CausaleTimbratura.CAUSALE_PAUSA_LAVORO);
            return Db.Execute(OltreConn, cmd, sbResMsg);
        }

        /// <summary>The job's pause (the selected worker's) becomes ended work; the job no longer refers to that row.</summary>
        public bool ResettaCausalePausaLavoroToInizioLavoro(bool bIsModalitaOperativaEsterna, Commessa commessa, StringBuilder sbResMsg)
        {
            bool res = ResettaPause("((@Id > 0 AND OreBadgeId = @Id) OR (@Id = 0 AND OpeCod = @Ope AND DocAnno = @Anno AND DocNumero = @Num))", sbResMsg,
                                    "@Id", commessa.OreBadgeId, "@Ope", SelectedData.Operaio.OpeCod, "@Anno", commessa.SchedaLavori.DocAnno, "@Num", commessa.SchedaLavori.DocNumero);
            if (res)
            {
                commessa.OreBadgeId = 0;
            }
            return res;
        }

        /// <summary>Every worker's pauses on the job become ended work.</summary>
        public bool ResettaCausaliPausaLavoroInInizioLavoro(bool bIsModalitaOperativaEsterna, int iDocAnno, int iDocNumero, StringBuilder sbResMsg)
        {
            return ResettaPause("DocAnno = @Anno AND DocNumero = @Num", sbResMsg, "@Anno", iDocAnno, "@Num", iDocNumero);
        }

        /// <summary>Pauses begun on an earlier day become ended work.</summary>
        public bool ResettaTimbratureDimenticateInPausaLavoro(bool bIsModalitaOperativaEsterna, StringBuilder sbResMsg)
        {
            bool res = ResettaPause("DataFine < @Oggi", sbResMsg, "@Oggi", DateTime.Today);
            if (res)
            {
                m_dLastResetTimeTimbratureDimenticateInPausaLavoro = DateTime.Now;
            }
            return res;
        }

        /// <summary>
        /// Whether punches with the cause exist: of the worker (bPerOperaio), of the job
        /// (bPerDocumento), only open ones (bSoloAperte: running, or pending for a pause). With
        /// bScriviNomi the names of their workers are written into sbResMsg.
        /// </summary>
        public bool ExistsTimbratura(CausaleTimbratura causale, bool bPerOperaio, bool bPerDocumento, bool bSoloAperte, bool bScriviNomi, bool bIsModalitaOperativaEsterna,
                                     int iOpeCod, int iDocAnno, int iDocNumero, StringBuilder sbResMsg)
        {
            List<string> nomi = new List<string>();
            bool res = Db.Execute(OltreConn, Db.Cmd("SELECT DISTINCT b.OpeCod, o.OpeNome FROM OreBadge b LEFT JOIN Operai o ON o.OpeCod = b.OpeCod WHERE b.Causale = @Causale " +
                                                    "AND (@PerOpe = 0 OR b.OpeCod = @Ope) AND (@PerDoc = 0 OR (b.DocAnno = @Anno AND b.DocNumero = @Num)) AND (@Aperte = 0 OR " + APERTE + ")",
                                                    "@Causale", (int)causale, "@PerOpe", bPerOperaio, "@Ope", iOpeCod, "@PerDoc", bPerDocumento, "@Anno", iDocAnno, "@Num", iDocNumero,
                                                    "@Aperte", bSoloAperte, "@Pausa", (int)CausaleTimbratura.CAUSALE_PAUSA_LAVORO), sbResMsg,
                                  r => nomi.Add(bIsModalitaOperativaEsterna || Db.S(r, "OpeNome").Length == 0 ? NomeOperaioEsterno(Db.I(r, "OpeCod")) : Db.S(r, "OpeNome")));
            if (res && bScriviNomi && nomi.Count > 0)
            {
                sbResMsg.Append(string.Join(", ", nomi));
            }
            return res && nomi.Count > 0;
        }

        /// <summary>Reads whether the worker has clocked in without clocking out, and when.</summary>
        public bool GetDataEntrataSenzaUscita(Operaio2 operaio, bool bIsModalitaOperativaEsterna, StringBuilder sbResMsg)
        {
            DateTime? dt = null;
            bool res = Db.Execute(OltreConn, Db.Cmd("SELECT TOP 1 DataInizio FROM OreBadge WHERE OpeCod = @Ope AND Causale = @Entrata AND DataFine IS NULL ORDER BY DataInizio DESC",
                                                    "@Ope", operaio.OpeCod, "@Entrata", (int)CausaleTimbratura.CAUSALE_ENTRATA), sbResMsg, r => dt = Db.D(r, "DataInizio"));
            if (res)
            {
                operaio.ExistsEntrataSenzaUscita = dt.HasValue;
                operaio.TimbraturaEntrata = dt ?? DateTime.MinValue;
            }
            return res;
        }

        /// <summary>Whether the worker has company hours running; Esterna mode has none.</summary>
        public bool ExistsOreAziendaInLav(int iOpeCod, bool bIsModalitaOperativaEsterna, StringBuilder sbResMsg)
        {
            return !bIsModalitaOperativaEsterna &&
                   Db.Count(OltreConn, Db.Cmd("SELECT COUNT(*) FROM OreBadge b JOIN Pratiche p ON p.DocAnno = b.DocAnno AND p.DocNumero = b.DocNumero " +
                                              "WHERE b.OpeCod = @Ope AND p.OreAzienda = 1 AND b.Causale = @Inizio AND b.DataFine IS NULL",
                                              "@Ope", iOpeCod, "@Inizio", (int)CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE), sbResMsg) > 0;
        }

        /// <summary>Only TF5Stelle jobs have a state: true when the job still has work in progress.</summary>
        public bool IsStatoPraticaLavorazioniInCorso(bool bIsModalitaOperativaTF5Stelle, bool bIsModalitaOperativaEsterna, int iDocAnno, int iDocNumero, StringBuilder sbResMsg)
        {
            if (!bIsModalitaOperativaTF5Stelle || bIsModalitaOperativaEsterna)
            {
                return true;
            }
            object o = Db.Scalar(OltreConn, Db.Cmd("SELECT StatoPratica FROM Pratiche WHERE DocAnno = @Anno AND DocNumero = @Num", "@Anno", iDocAnno, "@Num", iDocNumero), sbResMsg);
            return o != null && Convert.ToInt32(o) == (int)StatiPratica.LavorazioniInCorso;
        }

        #region Machine registrations (Industria 4.0)

        /// <summary>Counts the running work carrying the token (management database).</summary>
        public static SqlCommand GetCountTimbratureInCorsoPerRegistrazione40Query(string strToken)
        {
            return Db.Cmd("SELECT COUNT(*) FROM OreBadge WHERE Log40Token = @Token AND Causale = @Inizio AND DataFine IS NULL",
                          "@Token", strToken, "@Inizio", (int)CausaleTimbratura.CAUSALE_INIZIO_LAVORAZIONE);
        }

        /// <summary>Opens a registration on the machine and gives the machine its token; null on failure.</summary>
        private static string NuovaRegistrazioneI40(string strIdentificativo, DateTime dtInizio, StringBuilder sbResMsg)
        {
            string strToken = Guid.NewGuid().ToString("N");
            return Db.Execute(UsSysConn, Db.Cmd("INSERT INTO Registrazioni40 (Identificativo, Token, Inizio) VALUES (@Id, @Token, @Inizio); " +
                                                "UPDATE RisorseI40 SET TokenCorrente = @Token WHERE Identificativo = @Id", "@Id", strIdentificativo, "@Token", strToken, "@Inizio", dtInizio), sbResMsg)
                ? strToken : null;
        }

        /// <summary>A token lapses with its registration's day, or when no open registration carries it.</summary>
        public bool TimeoutTokenI40(string strToken)
        {
            object o = Db.Scalar(UsSysConn, Db.Cmd("SELECT MIN(Inizio) FROM Registrazioni40 WHERE Token = @Token AND Fine IS NULL", "@Token", strToken), new StringBuilder());
            return o == null || ScadenzeI40.IsScaduta(Convert.ToDateTime(o), DateTime.Now);
        }

        /// <summary>Ends the token's registration, frees its machine and drops it from the jobs in progress.</summary>
        public void InvalidaTokenI40(ref string strToken, Commesse commesseInLav)
        {
            if (!Db.Execute(UsSysConn, Db.Cmd("UPDATE Registrazioni40 SET Fine = GETDATE() WHERE Token = @Token AND Fine IS NULL; " +
                                              "UPDATE RisorseI40 SET TokenCorrente = NULL WHERE TokenCorrente = @Token", "@Token", strToken), new StringBuilder()))
            {
                return;
            }
            foreach (Commessa cm in commesseInLav)
            {
                if (cm.Log40Token == strToken)
                {
                    cm.Log40Token = null;
                }
            }
            strToken = null;
        }

        #endregion
    }
}
