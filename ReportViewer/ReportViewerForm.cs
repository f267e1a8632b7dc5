using System;
using System.Windows.Forms;
using System.Reflection;
using System.Data.SqlClient;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Net.Mail;
using DRAROTEC.MailUtilities;
using CrystalDecisions.Shared;

namespace ReportViewer
{
    public partial class ReportViewerForm : Form
    {
        /// <summary>
        /// Created and loaded by ConfigureCrystalReportViewer during Load; the silent export, the
        /// viewer and the attach button all work on this one instance.
        /// </summary>
        CrystalDecisions.CrystalReports.Engine.ReportDocument Report;

        /// <summary>
        /// Empty when the assembly has no title attribute; used as the caption of the export error
        /// boxes.
        /// </summary>
        public string AssemblyTitle
        {   // Controlla se c? un Titolo definito nelle opzioni del Progetto 
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length == 0)
                    return "";
                return ((AssemblyTitleAttribute)attributes[0]).Title;
            }
        }

        public ReportViewerForm()
        {
            InitializeComponent();
        }

        // setta le cose all' avvio
        private void OnLoad(object sender, EventArgs e)
        {
            // Out-of-memory ends the process with exit code 8; any other exception ends a silent
            // export with exit code 31 after showing it, and otherwise lets the form carry on loading.
            try
            {
                int iErr = 0; // nessun errore
                // No export path means interactive mode with the viewer shown; any path means
                // silent export with the viewer hidden.
                // configura il CrystalReportViewer in base ai parametri passati
                ConfigureCrystalReportViewer(Arguments.m_sExportPathFileName.Length == 0);

                // Silent export ends the process here: exit code 0 after writing the PDF, 5 when
                // the write is denied.
                if (Arguments.m_sExportPathFileName.Length > 0)
                {
                    StringBuilder sMsg = new StringBuilder();
                    try
                    {
                        // Export the Crystal Report to a .pdf file
                        Report.ExportToDisk(ExportFormatType.PortableDocFormat, Arguments.m_sExportPathFileName);
                        Report.Close();
                    }
                    catch (System.Security.SecurityException)
                    {
                        // The two placeholder tokens are replaced by the target directory and the
                        // full file path.
                        sMsg.Append(Properties.Resources.USRMSGTXT_WRT_FILE_FAILED)
                            .Replace(Properties.Resources.APPSTR_PLACEHOLDER1, Path.GetDirectoryName(Arguments.m_sExportPathFileName))
                            .Replace(Properties.Resources.APPSTR_PLACEHOLDER2, Arguments.m_sExportPathFileName);
                        System.Windows.Forms.MessageBox.Show(sMsg.ToString(), AssemblyTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        iErr = Win32ErrorsConst.ERROR_ACCESS_DENIED; // mette l' exit code 5 = ERROR_ACCESS_DENIED
                    }
                    catch (UnauthorizedAccessException)
                    {
                        sMsg.Append(Properties.Resources.USRMSGTXT_WRT_FILE_FAILED)
                            .Replace(Properties.Resources.APPSTR_PLACEHOLDER1, Path.GetDirectoryName(Arguments.m_sExportPathFileName))
                            .Replace(Properties.Resources.APPSTR_PLACEHOLDER2, Arguments.m_sExportPathFileName);
                        System.Windows.Forms.MessageBox.Show(null, sMsg.ToString(), AssemblyTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        iErr = Win32ErrorsConst.ERROR_ACCESS_DENIED; // mette l' exit code 5 = ERROR_ACCESS_DENIED
                    }

                    Environment.Exit(iErr);
                }

            }
            catch (StackOverflowException ex)
            {
                // Exit code StackOverflowException
                Environment.Exit(Win32ErrorsConst.ERROR_NOT_ENOUGH_MEMORY);
            }
            catch (OutOfMemoryException ex)
            {
                // Exit code OutOfMemoryException
                Environment.Exit(Win32ErrorsConst.ERROR_NOT_ENOUGH_MEMORY);
            }
            catch (Exception ex)
            {
                // altre eccezioni: nell' esportazione silenziosa mostra l' errore ed esce
                if (Arguments.m_sExportPathFileName.Length > 0)
                {
                    Errors.Show("Si sono verificati uno o più errori durante l' esportazione del report in formato PDF: ", ex);
                    Environment.Exit(Win32ErrorsConst.ERROR_GEN_FAILURE);
                }
            }
        }

        /// <summary>
        /// Applies the command-line options to the viewer and loads the .rpt file. It then sets the
        /// connection, the filter or parameters, and the table logons, all of which read from the
        /// loaded document. Tool panel view "1" is group tree and "2" is parameter panel; any other
        /// value shows none.
        /// </summary>
        void ConfigureCrystalReportViewer(bool bVisible)
        {
            // if visible
            crystalReportViewer.Visible = bVisible;

            // compose SQL SERVER connection info
            CrystalDecisions.Shared.ConnectionInfo connectionInfo = new CrystalDecisions.Shared.ConnectionInfo();
            connectionInfo.ServerName = Arguments.m_sSqlServerName;
            connectionInfo.DatabaseName = Arguments.m_sDatabaseName;
            connectionInfo.UserID = Arguments.m_sUserId;
            connectionInfo.Password = Arguments.m_sPassword;

            // Setta la vista.
            if (Arguments.m_sToolPanelView == "0")
                crystalReportViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.None;
            else if (Arguments.m_sToolPanelView == "1")
                crystalReportViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.GroupTree;
            else if (Arguments.m_sToolPanelView == "2")
                crystalReportViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.ParameterPanel;
            else
                crystalReportViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.None;

            // setta il parametro che nasconde i pulsanti
            if (Arguments.m_sButtonShow == "0")
            {
                // Button codes: 1 keeps Export, 2 keeps Group Tree, 4 keeps Parameter Panel, "a+b"
                // in either order keeps both, "0" keeps none. Any other value, including the empty
                // default, leaves the viewer's own button settings.
                crystalReportViewer.ShowExportButton = false;
                crystalReportViewer.ShowGroupTreeButton = false;
                crystalReportViewer.ShowParameterPanelButton = false;
            }
            else if (Arguments.m_sButtonShow == "1")
            {
                crystalReportViewer.ShowGroupTreeButton = false;
                crystalReportViewer.ShowParameterPanelButton = false;
            }
            else if (Arguments.m_sButtonShow == "2")
            {
                crystalReportViewer.ShowParameterPanelButton = false;
                crystalReportViewer.ShowExportButton = false;
            }
            else if (Arguments.m_sButtonShow == "4")
            {
                crystalReportViewer.ShowExportButton = false;
                crystalReportViewer.ShowGroupTreeButton = false;
            }
            else if (Arguments.m_sButtonShow == "1+2" ||
                Arguments.m_sButtonShow == "2+1")
            {
                crystalReportViewer.ShowParameterPanelButton = false;
            }
            else if (Arguments.m_sButtonShow == "1+4" ||
                Arguments.m_sButtonShow == "4+1")
            {
                crystalReportViewer.ShowGroupTreeButton = false;
            }
            else if (Arguments.m_sButtonShow == "2+4" ||
                Arguments.m_sButtonShow == "4+2")
            {
                crystalReportViewer.ShowExportButton = false;
            }

            // carica il report
            Report = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
            // Only the first data-source connection is set directly below; every table's logon is
            // applied again at the end by SetDBLogonForReport.
            Report.Load(Arguments.m_sReportFileName);

            // set report connection info
            Report.DataSourceConnections[0].SetConnection(
                Arguments.m_sSqlServerName,
                Arguments.m_sDatabaseName,
                Arguments.m_sUserId,
                Arguments.m_sPassword);

            // imposta la SelectionFormula se non è vuota
            if (Arguments.m_sSelectionFormula != "")
            {
                // Program fills either the formula or the parameter list, never both, so
                // parameters are applied only when no formula was given.
                Report.RecordSelectionFormula = Arguments.m_sSelectionFormula;
            }
            // imposta il valore dei LimitedPrompt come parametri
            else
            {
                // Names not defined in the report are skipped. Type matching ignores case, so the
                // parser's "DateTime" matches "datetime". A datetime, int or decimal value that
                // does not parse is skipped, leaving that parameter unset; other types pass the
                // raw string.
                foreach (ReportArg reportArg in Arguments.reportArgs)
                {
                    if (Report.ParameterFields[reportArg.m_sName] != null)
                    {
                        if (reportArg.m_sType.ToLower() == "datetime")
                        {
                            // Parsed with the current culture, so a value like 04/09/2007 can read
                            // day-first or month-first depending on the machine.
                            if (DateTime.TryParse(reportArg.m_sValue, out DateTime d))
                            {
                                this.Report.SetParameterValue(reportArg.m_sName, d);
                            }
                        }
                        else if (reportArg.m_sType.ToLower() == "int")
                        {
                            if (int.TryParse(reportArg.m_sValue, out int i))
                            {
                                this.Report.SetParameterValue(reportArg.m_sName, i);
                            }
                        }
                        else if (reportArg.m_sType.ToLower() == "decimal")
                        {
                            // Unquoted decimals from the parser always use '.' as the decimal mark,
                            // so the value is read with the invariant culture.
                            if (decimal.TryParse(reportArg.m_sValue, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal dc))
                            {
                                this.Report.SetParameterValue(reportArg.m_sName, dc);
                            }
                        }
                        else
                            this.Report.SetParameterValue(reportArg.m_sName, reportArg.m_sValue);
                    }
                }
            }

            // set documento per il crystalReportViewer
            crystalReportViewer.ReportSource = Report;

            // set connection info to report object
            SetDBLogonForReport(connectionInfo, Report);

        }

        /// <summary>
        /// Points every table of the report at the command-line server, database and credentials,
        /// replacing the logon stored with each table.
        /// </summary>
        void SetDBLogonForReport(CrystalDecisions.Shared.ConnectionInfo connectionInfo, CrystalDecisions.CrystalReports.Engine.ReportDocument reportDocument)
        {
            foreach (CrystalDecisions.CrystalReports.Engine.Table table in reportDocument.Database.Tables)
            {
                // Set my ConnectionInfo Info to ConnectionInfo.
                CrystalDecisions.Shared.TableLogOnInfo logOnInfo = table.LogOnInfo;
                logOnInfo.ConnectionInfo = connectionInfo;
                table.ApplyLogOnInfo(logOnInfo);
            }
        }

        /// <summary>
        /// Same four command-line values as the report connection, so the mail lookup queries the
        /// same database.
        /// </summary>
        private string ComposeSqlConnStr()
        {
            return new SqlConnectionStringBuilder()
            {
                // Set the properties for the data source.
                DataSource = Arguments.m_sSqlServerName,
                InitialCatalog = Arguments.m_sDatabaseName,
                UserID = Arguments.m_sUserId,
                Password = Arguments.m_sPassword
            }.ConnectionString;
        }

        // Prova ad ottenere l' email dell' azienda corrente.
        private string ReadUserEmail()
        {
            // Returns car_email of the first row with car_azienda = 1, or car_email_pec when
            // car_email is empty. Returns an empty string when no row matches or the query fails;
            // a failure is also shown to the user.
            string res = "";
            SqlConnection conn = null;
            SqlDataReader rdr = null;
            try
            {
                conn = new SqlConnection(ComposeSqlConnStr());
                conn.Open();
                SqlCommand cmd = new SqlCommand("SELECT *FROM carrozzerie WHERE car_azienda = 1", conn);
                rdr = cmd.ExecuteReader();
                while (rdr != null && rdr.Read())
                {
                    // se l' email dell' azienda è vuota prende la PEC dell' azienda
                    res = string.IsNullOrEmpty(rdr["car_email"].ToString()) ? rdr["car_email_pec"].ToString() : rdr["car_email"].ToString();
                    break;
                }
            }
            catch (Exception ex)
            {
                Errors.Show("Non è stato possibile recuperare l' email dell' azienda corrente.", ex);
            }
            // The catch above never rethrows, so reader and connection are closed on both paths.
            if (rdr != null)
            {
                rdr.Close();
            }
            if (conn != null && conn.State != System.Data.ConnectionState.Closed)
            {
                conn.Close();
            }

            return res;
        }

        // Crea un messaggio email.
        private MailMessage CreateMsg(string from, string to, string subject = "", string body = "", List<string> attachmentsPaths = null)
        {
            // An empty sender or recipient yields a blank MailMessage with no attachments. A
            // malformed address makes the constructor throw: the error is shown and null is
            // returned.
            MailMessage msg = null;
            try
            {
                if (string.IsNullOrEmpty(from) || string.IsNullOrEmpty(to))
                    return new MailMessage();

                msg = new MailMessage(from, to, subject, body);
                foreach (string attachmentPath in attachmentsPaths)
                {
                    // The attached file has to exist already, which is why attachAsPdfButton_Click exports
                    // the PDF before building the message.
                    Attachment attachment = new Attachment(attachmentPath);
                    msg.Attachments.Add(attachment);
                }
            }
            catch (Exception ex)
            {
                Errors.Show("Si sono verificati uno o più errori nella procedura di creazione del nuovo messaggio di posta: ", ex);
            }

            return msg;
        }

        // Exports the loaded report to PDF.
        private bool ExportToPDF(string path)
        {
            // Exports the loaded report as PDF to path. Returns false for an empty path, or when
            // the export throws, after showing the error.
            try
            {
                if (string.IsNullOrEmpty(path))
                    return false;

                CrystalDecisions.Shared.ExportOptions CrExportOptions = new CrystalDecisions.Shared.ExportOptions();
                CrystalDecisions.Shared.PdfFormatOptions CrFormatTypeOptions = new CrystalDecisions.Shared.PdfFormatOptions();
                CrystalDecisions.Shared.DiskFileDestinationOptions CrDiskFileDestinationOptions = new CrystalDecisions.Shared.DiskFileDestinationOptions();

                // From here on the report's own ExportOptions are changed, so Export() below uses
                // these settings.
                CrExportOptions = this.Report.ExportOptions;
                CrExportOptions.ExportFormatType = CrystalDecisions.Shared.ExportFormatType.PortableDocFormat;
                CrExportOptions.FormatOptions = CrFormatTypeOptions;
                CrExportOptions.ExportDestinationType = CrystalDecisions.Shared.ExportDestinationType.DiskFile;
                CrDiskFileDestinationOptions.DiskFileName = path;
                CrExportOptions.DestinationOptions = CrDiskFileDestinationOptions;
                this.Report.Export();
            }
            catch (Exception ex)
            {
                Errors.Show("Si sono verificati uno o più errori durante l' esportazione del report in formato PDF: ", ex);
                return false;
            }

            return true;
        }

        // Clears a directory from old files.
        private void ClearFolder(string path)
        {
            // Deletes every file and subfolder inside path but keeps path itself. The first
            // failure stops the sweep and is shown to the user.
            if (string.IsNullOrEmpty(path))
                return;

            try
            {
                System.IO.DirectoryInfo di = new DirectoryInfo(path);

                foreach (FileInfo file in di.GetFiles())
                {
                    file.Delete();
                }
                foreach (DirectoryInfo dir in di.GetDirectories())
                {
                    dir.Delete(true);
                }

            }
            catch (Exception ex)
            {
                Errors.Show("Si sono verificati uno o più errori durante la cancellazione dei vecchi file temporanei: ", ex);
            }
        }


        // Attach as PDF button handler.
        private void attachAsPdfButton_Click(object sender, EventArgs e)
        {
            // Exports the report to a per-application temp folder, wraps the PDF in a draft .eml
            // and opens it with the default mail program. The folder is emptied first so that the
            // .eml found afterwards is the one just written.
            try
            {
                // make a folder in the temp dir
                string tempFolderExportPath = Path.Combine(Path.GetTempPath(), Assembly.GetExecutingAssembly().GetName().Name);

                if (!Directory.Exists(tempFolderExportPath))
                {
                    Directory.CreateDirectory(tempFolderExportPath);
                }

                // clear folder content from old files
                ClearFolder(tempFolderExportPath);

                // sets the exports path
                string exportFilePath;
                // The PDF file name also becomes the attachment name seen by the recipient. After
                // a selection formula reportArgs is empty, so the default name is used.
                if (Arguments.reportArgs.Find(x => x.m_sName.Contains("ord_cod")) != null)
                {
                    exportFilePath = Path.Combine(tempFolderExportPath, "Ordine ricambi.pdf");
                }
                else
                {       
                    exportFilePath = Path.Combine(tempFolderExportPath, Constants.PDFFileExportName);
                }

                // export the report to pdf
                if (!ExportToPDF(exportFilePath))
                    return;

                // read the current user email
                string emailFrom = ReadUserEmail();

                // if no email is associated with the current user then take the company email as default.
                if (string.IsNullOrEmpty(emailFrom))
                    emailFrom = Constants.exampleEmailAddressFrom;

                // No .eml file name is passed, so OpenFile looks it up by pattern in the same
                // folder. The message is disposed so that its attachment releases the PDF.
                using (MailMessage msg = CreateMsg(
                        emailFrom,
                        Constants.exampleEmailAddressTo,
                        "",
                        "",
                        new List<string>() { exportFilePath }))
                using (msg?.Attachments) // Mono's MailMessage.Dispose leaves the attachments open
                    SmtpUtilities.CreateEmlFileFromMessage(
                        msg,
                        tempFolderExportPath,
                        true); // overwrite esisting eml file

                OpenFile(tempFolderExportPath, "*.eml");
            }
            catch(Exception ex)
            {
                Errors.Show("Si sono verificati uno o più errori durante la procedura: ", ex);
            }
        }

        /// <summary>
        /// Opens the first file in path matching searchFilter with its associated program, or shows
        /// a message when none matches. Directory.GetFiles guarantees no order, so this relies on
        /// there being a single match.
        /// </summary>
        private void OpenFile(string path, string searchFilter)
        {
            // recover folder eml files list
            try
            {
                string[] files = Directory.GetFiles(path, searchFilter);
                if(files.Length == 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("Impossibile recuperare il file .eml creato nella directory: ");
                    sb.Append(path);
                    Errors.Show(sb.ToString(), null);
                    return;
                }
                // view the file with the default system application
                Process.Start(files[0]);
            }
            catch(Exception ex)
            {
                // The exception is not passed on, so only this fixed text is shown.
                Errors.Show("Si sono verificati uno o più errori nel tentativo di apertura del file .eml per l' invio dell' email.", null);
            }
        }

    }
}
