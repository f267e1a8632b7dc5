/*
 * Exercises the DRAROTEC.Touch.Data job model without a database. It covers the search filter, the
 * ordering of job lists, tracking of new, changed and removed work-sheet rows, and resetting a job
 * in progress back to to-do. It also covers the command that deletes terminal links, loading data
 * from an exported text file, and building connection strings from the ini values. Job builds a
 * to-do Commessa with a document number, plate, description and entry date, and several tests
 * share it. The last test creates a HandleData and then reads the static DbHandler.
 */
using System;
using System.Configuration;
using System.IO;
using System.Text;
using DRAROTEC.Touch.Data;
using DRAROTEC.Touch.Data.Utility;
using Xunit;

namespace DRAROTEC.Touch.Data.Tests
{
    public class DataTests
    {
        /// <summary>
        /// bOreAzienda marks a job that books company hours. The tests expect such a job to pass
        /// every filter and to sort first.
        /// </summary>
        private static Commessa Job(int iNumero, string strTarga, string strDescr, DateTime dtEntrata, bool bOreAzienda = false)
        {
            Commessa c = new Commessa(CommessaTypes.DaLav, bOreAzienda) { DataEntrata = dtEntrata };
            c.SchedaLavori.DocAnno = 2024;
            c.SchedaLavori.DocNumero = iNumero;
            c.Veicolo.Targa = strTarga;
            c.Veicolo.Descrizione = strDescr;
            return c;
        }

        [Fact]
        public void SearchFilter_MatchesPlateWithoutSpacesAndDescription_KeepsCompanyHours()
        {
            Commessa c = Job(1, "AB 123 CD", "Fiat Panda", DateTime.Today);
            // Spaces in the plate are ignored and case does not matter, so "b123c" matches "AB 123
            // CD".
            Assert.True(CommessaSearchFilter.Accetta(c, "b123c", ""));
            Assert.True(CommessaSearchFilter.Accetta(c, "", "panda"));
            Assert.True(CommessaSearchFilter.Accetta(c, "AB", "FIAT"));
            // Both filters must match: the plate matches, but the description does not.
            Assert.False(CommessaSearchFilter.Accetta(c, "AB", "Golf"));
            Assert.False(CommessaSearchFilter.Accetta(c, "ZZ", ""));
            // A company-hours job is accepted whatever the filters hold.
            Assert.True(CommessaSearchFilter.Accetta(Job(2, "", "", DateTime.Today, true), "ZZ", "Golf"));
            Assert.False(CommessaSearchFilter.Accetta(null, "", ""));
        }
    
        [Fact]
        public void Commesse_KeepCompanyHoursFirstThenEntryDate_AndDropJobsInProgress()
        {
            DateTime d = new DateTime(2024, 5, 10);
            Commessa vecchia = Job(1, "A", "", d.AddDays(-2)), nuova = Job(2, "B", "", d), ore = Job(3, "", "", d.AddDays(-9), true);
            // With true, newest entries come first, after the company-hours job. With false,
            // oldest entries come first, again after that job.
            Commesse recenti = new Commesse(true) { vecchia, nuova, ore };
            Assert.Equal(new[] { ore, nuova, vecchia }, recenti);
            Commesse vecchie = new Commesse(false) { nuova, ore, vecchia };
            Assert.Equal(new[] { ore, vecchia, nuova }, vecchie);

            // This job shares its number and plate with vecchia but not its entry date. vecchia is
            // still dropped, so the match does not look at the entry date.
            Commesse inLav = new Commesse(true) { Job(1, "A", "", d) };
            Assert.Equal(new[] { ore, nuova }, DataUtility.GetCommesseDaLavExceptEqualsInLav(recenti, inLav));
        }

        [Fact]
        public void VociSchedaLavori_KeepRemovedSavedRowsForDeletion()
        {
            VociSchedaLavori voci = new VociSchedaLavori(new System.Collections.Generic.List<VocePredefinita> { new VocePredefinita { Descrizione = "Lucidatura" } });
            // A row built from a preset item counts as new.
            Assert.True(voci.HasVociNewOrModified());
            voci.RemoveAt(0);
            // Removing a row that was never saved leaves nothing to delete.
            Assert.False(voci.HasVociDeleted());

            VoceSchedaLavori salvata = new VoceSchedaLavori { VocId = 7, Descrizione = "Stucco" };
            // The row is marked as saved after its fields are set, so that adding it counts as no
            // change.
            salvata.IsModified = false;
            voci.Add(salvata);
            Assert.False(voci.HasVociNewOrModified());
            // Changing a field of a saved row marks it as modified again.
            salvata.Prezzo = 12.5m;
            Assert.True(voci.HasVociNewOrModified());
            voci.Remove(salvata);
            // A removed saved row is kept so that it can be deleted later.
            Assert.True(voci.HasVociDeleted());
        }

        [Fact]
        public void Commessa_BackToDoDropsWorkInProgressAndReadsDepartmentsOfItsType()
        {
            TipologiaLav tl = new TipologiaLav { TipoLavCod = 4 };
            tl.RepartiPerTipologiaLav.Add(new Reparto { RepCod = 10, Descrizione = "Lattoneria", RepOrderNumber4GivenTipologiaLav = 1 });
            tl.RepartiPerTipologiaLav.Add(new Reparto { RepCod = 20, Descrizione = "Verniciatura", RepOrderNumber4GivenTipologiaLav = 2 });
            // A job in progress with a badge, a token, a work type and a next department; the
            // break reason below marks it as paused.
            Commessa c = new Commessa(CommessaTypes.InLav, false) { TipoLavCod = 4, RepCodNext = 20, OreBadgeId = 5, Log40Token = "t", IsVeicoloInLavorazione = true };
            c.OreBadgeCausale = DAL.Timbrature.CausaleTimbratura.CAUSALE_PAUSA_LAVORO;
            Assert.True(c.IsInPausaLavoro);

            // Resetting the job to to-do clears the pause, the in-progress flag, the badge id and
            // the token. The description of department 20 is then read from the departments of
            // work type 4.
            c.SetDefaultPropertyValuesDaLav(new TipologieLav { tl });
            Assert.False(c.IsInPausaLavoro || c.IsVeicoloInLavorazione);
            Assert.Equal(0, c.OreBadgeId);
            Assert.Null(c.Log40Token);
            Assert.Equal("Verniciatura", c.DescrizioneNextReparto);
            System.Collections.Generic.List<string> cambiate = new System.Collections.Generic.List<string>();
            c.PropertyChanged += (s, e) => cambiate.Add(e.PropertyName);
            // Changing RepCodNext must also raise PropertyChanged for DescrizioneNextReparto.
            c.RepCodNext = 10;
            Assert.Contains(nameof(Commessa.DescrizioneNextReparto), cambiate);

            Reparti reparti = new Reparti { tl.RepartiPerTipologiaLav[0], tl.RepartiPerTipologiaLav[1] };
            // With no department selected, the department handled by TouchFlow has RepCod 0.
            Assert.Equal(0, reparti.RepartoGestitoDalTouchFlow.RepCod);
            reparti.ResetSelected(20);
            // ResetSelected(20) selects department 20 and clears the selection on the others.
            Assert.Equal(20, reparti.RepartoGestitoDalTouchFlow.RepCod);
            Assert.False(reparti[0].IsItemSelezionato);
        }

        [Fact]
        public void GetCorrIdSqlCmd_DeletesTerminalLinksToJob_WorkerOnlyWhenGiven()
        {
            // An empty worker code makes "@C1 = ''" true, so the links of every worker to job 125
            // are deleted.
            using (System.Data.SqlClient.SqlCommand cmd = DataUtility.GetCorrIdSqlCmd(CorrIdSqlCmdTypes.TER_DOC, CorrAssociazioneTypes.TER_DOC, "3", "", "125"))
            {
                Assert.Equal("DELETE FROM CorrispondenzeId WHERE Tipo = @Tipo AND IdKey = @K AND (@C1 = '' OR CorrId1 = @C1) AND CorrId2 = @C2", cmd.CommandText);
                Assert.Equal((int)CorrAssociazioneTypes.TER_DOC, cmd.Parameters["@Tipo"].Value);
                Assert.Equal("3", cmd.Parameters["@K"].Value);
                Assert.Equal("", cmd.Parameters["@C1"].Value);
                Assert.Equal("125", cmd.Parameters["@C2"].Value);
            }
        }

        [Fact]
        public void EsternaMode_ImportFileGivesWorkersJobsAndActivities_AndRejectsBadRecords()
        {
            string file = Path.GetTempFileName();
            try
            {
                // The export has a comment line, one worker, two jobs and one activity, one record
                // per line with ';' between fields.
                File.WriteAllLines(file, new[] { "# export", "OPE;12;Rossi Mario;1234", "LAV;2024;7;AB123CD;Fiat Panda;C5;Carrozzeria", "LAV;2024;8;XY999ZZ;Golf;C6;Tagliando", "ATT;VER;Verniciatura" });
                HandleData hd = new HandleData("TouchFlow", "1.0");
                StringBuilder sb = new StringBuilder();
                Assert.True(hd.LoadExternData(file, sb));
                Assert.True(hd.LoadOperai(LoadTypes.BY_DATA_EXPORT, "", true, sb));
                Assert.Equal("Rossi Mario", hd.OperaiList[0].OpeNome);
                Assert.Equal(12, hd.OperaiList[0].OpeCod);
                CAttivitaOperaiList att = new CAttivitaOperaiList();
                // An empty StringBuilder shows that none of the loads above reported a problem.
                Assert.True(hd.Load(LoadTypes.BY_DATA_EXPORT, 0, 0, att, sb));
                Assert.Equal("VER", att[0].BadgeAttCod);
                Assert.Equal(0, sb.Length);

                Commesse lav = new Commesse(true);
                // Both jobs in the file are found but only one is loaded, and the message reports
                // the two counts.
                Assert.True(hd.Load(LoadTypes.Musa, 1, 12, lav, false, false, 1, out int found, out int loaded, sb, true));
                Assert.Equal(2, found);
                Assert.Equal(1, loaded);
                Assert.Equal("AB123CD", lav[0].Veicolo.Targa);
                Assert.Contains("Caricate 1 lavorazioni su 2", sb.ToString());

                // A job number that is not numeric rejects the file, and the message names the bad
                // line.
                File.WriteAllLines(file, new[] { "LAV;2024;x;AB123CD" });
                sb.Clear();
                Assert.False(hd.LoadExternData(file, sb));
                Assert.Contains("riga 1", sb.ToString());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void HandleDB_BuildsConnectionsFromTheIni_FileDatabaseForEsterna()
        {
            new HandleData("TouchFlow", "1.0");
            HandleDB db = HandleData.DbHandler;
            StringBuilder sb = new StringBuilder();
            // An empty ini string is refused, and the message mentions the missing Data Source.
            db.SqlConnectionStringFromIni.ConnectionString = "";
            Assert.False(db.SetTouchDbConnString(false, sb));
            Assert.Contains("Data Source", sb.ToString());

            db.SqlConnectionStringFromIni.ConnectionString = "Data Source=SRV\\SQL;Initial Catalog=Oltre";
            // With server and catalog given, the connection uses integrated security and takes the
            // application name passed to HandleData.
            Assert.True(db.SetTouchDbConnString(false, sb) && db.CreateAdoNetObjects(false, sb));
            var csb = new System.Data.SqlClient.SqlConnectionStringBuilder(db.GetOltreDbConn().ConnectionString);
            Assert.True(csb.IntegratedSecurity);
            Assert.Equal("TouchFlow", csb.ApplicationName);
            Assert.Equal("Oltre", csb.InitialCatalog);

            // A file database turns the entity connection string into one whose provider string
            // attaches the .mdf to LocalDB through System.Data.SqlClient.
            db.SetOltreDbConnString("C:\\Dati\\Esterna.mdf", DbLogIn.GoblinMemsql);
            ConnectionStringSettings css = new ConnectionStringSettings("WandEfEntities", "");
            db.SetExeConfigurationEntityConnectionString(css);
            var ef = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = css.ConnectionString };
            var provider = new System.Data.SqlClient.SqlConnectionStringBuilder((string)ef["provider connection string"]);
            Assert.Equal("(LocalDB)\\MSSQLLocalDB", provider.DataSource);
            Assert.Equal("C:\\Dati\\Esterna.mdf", provider.AttachDBFilename);
            Assert.Equal("System.Data.SqlClient", ef["provider"]);
        }
    }
}
