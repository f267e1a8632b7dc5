using System;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;

namespace ReportViewer
{
    /// <summary>
    /// Process exit codes reuse Win32 error numbers: 2 for a missing report file, 5 for a denied
    /// export write, 8 for out of memory, 31 for any other failure of a silent export.
    /// </summary>
    internal static class Win32ErrorsConst
    {
        public const int ERROR_FILE_NOT_FOUND = 2;
        public const int ERROR_ACCESS_DENIED = 5;
        public const int ERROR_NOT_ENOUGH_MEMORY = 8;
        public const int ERROR_GEN_FAILURE = 31;
    }

    static class Program
    {
        /// <summary>
        /// Arguments by position: .rpt path, server, database, user, password and tool panel view.
        /// Then, optionally: report parameters or a selection formula, button codes, and the PDF
        /// export path. Empty optional arguments count as absent. Any count outside 6 to 9 shows a
        /// message and exits with code 0.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // sono 6, 7, 8 o 9
            if (!(args.GetLength(0) == 6 ||
                args.GetLength(0) == 7 ||
                args.GetLength(0) == 8 ||
                args.GetLength(0) == 9))
            {
                MessageBox.Show("Attenzione! Numero errato di argomenti. Non e' possibile proseguire.", "Visualizzatore report",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // 1) nome del file .rpt da visualizzare
            Arguments.m_sReportFileName = args[0];
            // 2) nome del server SQL Server
            Arguments.m_sSqlServerName = args[1];
            // 3) nome del database del server SQL Server
            Arguments.m_sDatabaseName = args[2];
            // 4) user della connessione al server SQL Server
            Arguments.m_sUserId = args[3];
            // 5) password della connessione al server SQL Server
            Arguments.m_sPassword = args[4];
            // 6) toolbar del viewer
            Arguments.m_sToolPanelView = args[5];
            // 7) parametri di input del report
            if (args.GetLength(0) >= 7 && args[6].Length > 0)
            {
                // trova stringa di richiesta "hai richiesto solamente la selectionFormula"?
                if (FindSelectionFormula(args[6]))
                {
                    // ricava il SelectionFormula
                    SetSelectionFormula(ref Arguments.m_sSelectionFormula, args[6]);
                }
                else
                {
                    // campo Report Arguments della stringa passata all'eseguibile dagli argomenti
                    Arguments.m_sReportArgs = args[6];
                    // e i singoli parametri
                    Arguments.ReadReportArgs();
                }
            }
            // 8) pulsanti visibili del viewer
            if (args.GetLength(0) >= 8 && args[7].Length > 0)
            {
                // pulsanti visibili del viewer
                Arguments.m_sButtonShow = args[7];
            }

            // 9) esporta in pdf nel percorso sPathFileName
            if (args.GetLength(0) >= 9 && args[8].Length > 0)
            {
                // A non-empty path switches the form to silent export.
                Arguments.m_sExportPathFileName = args[8];
            }
            
            // se non viene trovato il file .rpt da visualizzare
            if (!File.Exists(Arguments.m_sReportFileName))
            {
                // Exit code ERROR_FILE_NOT_FOUND
                MessageBox.Show("Non è stato trovato il file del report\n" + Arguments.m_sReportFileName + "\n\nNon è possibile proseguire.", "Visualizzatore report",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Environment.Exit(Win32ErrorsConst.ERROR_FILE_NOT_FOUND);

                return;
            }
            
            Application.EnableVisualStyles();
            Application.Run(new ReportViewerForm());
        }

        private static bool FindSelectionFormula(string ReportArgs)
        {
            // Matched as exact text, spacing included; without the space after the first comma the
            // argument is parsed as report parameters instead.
            return ReportArgs.Contains("SelectionFormulaType, SelectionFormulaName,");
        }

        /// <summary>
        /// Keeps the text from the first '{' and drops its last two characters. An argument without
        /// '{' makes Substring throw.
        /// </summary>
        private static void SetSelectionFormula(ref string SelectionFormula, string Param)
        {
            //"(SelectionFormulaType, SelectionFormulaName,{cbt_data} = 2007-09-04 And {cbt_data} = 2007-09-04 And {cbt_cab_id} = 32)";
            string selectionFormula = Param.Substring(Param.IndexOf('{'), Param.Length - Param.IndexOf('{'));
            selectionFormula = selectionFormula.Substring(0, selectionFormula.Length - 2);
            SelectionFormula = selectionFormula;
        }
    }
}
