/*
 * A WinForms user control that shows a Crystal Reports file against a SQL Server database, with
 * most of the viewer's own toolbar and chrome hidden. The constructor only stores the connection
 * data and report path. RefreshData runs ConfigureCrystalReportViewer, which replaces any earlier
 * ReportDocument, loads the file, points its connection at the server, fills the "anno" parameter
 * through SetParameter, binds the document to the viewer and applies logon info to each table. The
 * page navigation and export methods act on that loaded state, so they depend on a prior
 * RefreshData, and Dispose closes the document together with the designer components.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DRAROTEC.License;
using CrystalDecisions.Shared;

namespace CarGest.WinForms
{
    public class ReportViewerUserControl : UserControl
    {
        #region properties

        public string SqlServerName { get; set; }
        public string DatabaseName { get; set; }
        public string UserId { get; set; }
        public string Password { get; set; }
        public string ReportName { get; set; }

        public bool ShowParameterToolPanel { get; set; }
        public bool ShowGroupTreePanel { get; set; }

        #endregion

        #region ctor

        /// <summary>
        /// No database work happens here; the report is loaded only when RefreshData is called, so
        /// the stored credentials can be changed through the properties before that.
        /// </summary>
        public ReportViewerUserControl(string SqlServerName, string DatabaseName, string UserId, string Password, string ReportName)
        {
            InitializeComponent();
            this.SqlServerName = SqlServerName;
            this.DatabaseName = DatabaseName;
            this.UserId = UserId;
            this.Password = Password;
            this.ReportName = ReportName;
            
            ShowParameterToolPanel = false;
            ShowGroupTreePanel = false;

            crystalReportViewer.Zoom(1);
            crystalReportViewer.ShowLogo = false;
            crystalReportViewer.DisplayStatusBar = false;
            crystalReportViewer.DisplayToolbar = false;
            crystalReportViewer.EnableDrillDown = false;
        }

        #endregion

        #region methods

        /// <summary>
        /// Holds the document currently bound to the viewer; it is null until the first RefreshData
        /// and is replaced on every later one.
        /// </summary>
        CrystalDecisions.CrystalReports.Engine.ReportDocument Report;

        /// <summary>
        /// Any exception from loading, connecting or binding is shown in a message box and turned
        /// into a false return, which RefreshData answers with a second, generic message.
        /// </summary>
        bool ConfigureCrystalReportViewer()
        {
            try
            {
                ConnectionInfo ConnectInfo = new ConnectionInfo();

                ConnectInfo.ServerName = SqlServerName;
                ConnectInfo.DatabaseName = DatabaseName;
                ConnectInfo.UserID = UserId;
                ConnectInfo.Password = Password;

                // App.ReportToolPanel picks the side panel: 1 shows the group tree, 2 the
                // parameter panel, and any other value hides it.
                if (App.ReportToolPanel == 1)
                    crystalReportViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.GroupTree;
                else if (App.ReportToolPanel == 2)
                    crystalReportViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.ParameterPanel;
                else
                    crystalReportViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.None;

                crystalReportViewer.ShowGroupTreeButton = false;
                crystalReportViewer.ShowParameterPanelButton = true;
               crystalReportViewer.ShowExportButton = false;

                if (Report != null && Report.IsLoaded)
                {
                    // this is important to close existing connections to database
                    Report.Close();
                    // The IsLoaded check means a document that was never loaded is neither closed
                    // nor disposed here.
                    Report.Dispose();
                }

                // Create new report
                Report = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                Report.Load(this.ReportName);
                // Only the first data source connection is set directly; the per-table logon is
                // applied afterwards by SetDBLogonForReport.
                Report.DataSourceConnections[0].SetConnection(SqlServerName, DatabaseName, UserId, Password);
                // Must run after Load because it writes into Report; it shows its own errors
                // instead of throwing, so configuration continues even when the parameter could
                // not be set.
                SetParameter();

                // Assign all properties for report object and its subobjects
                crystalReportViewer.ReportSource = Report;

                // Setup linkage to SQL Server database for report object and its subreports to find tables
                SetDBLogonForReport(ConnectInfo, Report);

                crystalReportViewer.Zoom(1);

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, App.WndTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
        }

        /// <summary>
        /// Sets the report's "anno" parameter from the parametri row with param_cod 3. Exactly one
        /// such row is required, otherwise the year falls back to 2010. The text "GetDate()" means
        /// the current year. Any other value gets '/' inserted at positions 5 and 8 and its quotes
        /// stripped before conversion, e.g. "'20240315'" becomes "'2024/0315'", then
        /// "'2024/03/15'", then "2024/03/15", giving year 2024.
        /// </summary>
        void SetParameter()
        {
            // This check sits outside the try block, so it returns before any parameter is set.
            if (App.DataEntities == null)
            {
                MessageBox.Show("Ci sono problemi di connessione ai dati, non si può procedere con la funzionalità richiesta.",
                    App.WndTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            DateTime? TodayDate = null;
            try
            {
                var param_today = (from d in App.DataEntities.parametri where d.param_cod == 3 select d).ToList();

                if ((param_today == null) || (param_today.Count != 1))
                {
                    MessageBox.Show("Errore nei parametri del programma.", App.WndTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    Report.SetParameterValue("anno", 2010);
                    return;
                }

                if (param_today[0].param_valore_string == "GetDate()")
                {
                    TodayDate = DateTime.Now;
                }
                else
                {
                    string value = param_today[0].param_valore_string;
                    value = value.Insert(5, "/");
                    value = value.Insert(8, "/");

                    TodayDate = Convert.ToDateTime(value.Replace("'", ""));
                }

                if (TodayDate.HasValue)
                {
                    Report.SetParameterValue("anno", TodayDate.Value.Year);
                }
                else
                {
                    Report.SetParameterValue("anno", 2010);
                }

            }
            catch (Exception ex)
            {
                // A value too short for the inserts or not parseable as a date lands here, and
                // "anno" is left unset.
                MessageBox.Show(ex.Message, App.WndTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Each table's LogOnInfo is read, given the shared ConnectionInfo and applied back, so
        /// every table in the passed document's Database.Tables uses the same server, database and
        /// credentials.
        /// </summary>
        void SetDBLogonForReport(ConnectionInfo connectionInfo, CrystalDecisions.CrystalReports.Engine.ReportDocument reportDocument)
        {
            foreach (CrystalDecisions.CrystalReports.Engine.Table table in reportDocument.Database.Tables)
            {
                CrystalDecisions.Shared.TableLogOnInfo tableLogonInfo = table.LogOnInfo;
                tableLogonInfo.ConnectionInfo = connectionInfo;
                table.ApplyLogOnInfo(tableLogonInfo);
            }
        }

        /// <summary>
        /// Reloads the whole report on each call, so it also reconnects and re-reads the year
        /// parameter from the data context.
        /// </summary>
        public void RefreshData()
        {
            if (!ConfigureCrystalReportViewer())
            {
                MessageBox.Show(App.InitRepErr,
                    App.WndTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        #region funzioni per il controllo
        /// <summary>
        /// The viewer's own navigation buttons are hidden by the designer code, so the host drives
        /// paging through these four methods.
        /// </summary>
        public void GoToFirstPage()
        {
            crystalReportViewer.ShowFirstPage();
        }
        public void GoToLastPage()
        {
            crystalReportViewer.ShowLastPage();
        }
        public void GoToNextPage()
        {
            crystalReportViewer.ShowNextPage();
        }
        public void GoToPreviousPage()
        {
            crystalReportViewer.ShowPreviousPage();
        }
        #endregion

        #region Export
        /// <summary>
        /// Exports to a fixed relative file name, which resolves against the process's current
        /// directory, then opens it with Process.Start through the shell's file association. Both
        /// the library's exception text and the application's export error are shown on failure.
        /// </summary>
        public void ExportToPDF()
        {
            try
            {
                PdfFormatOptions pdfOpts = new PdfFormatOptions();
                DiskFileDestinationOptions diskOpts = new DiskFileDestinationOptions();

                ExportOptions CrExportOptions = Report.ExportOptions;
                CrExportOptions.ExportFormatType = ExportFormatType.PortableDocFormat;
                CrExportOptions.FormatOptions = pdfOpts;
                CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                diskOpts.DiskFileName = "CarGest_report.pdf";
                CrExportOptions.DestinationOptions = diskOpts;
                Report.Export();

                System.Diagnostics.Process.Start("CarGest_report.pdf");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, App.WndTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                MessageBox.Show(App.ExportReportToPDFErr,
                    App.WndTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        /// <summary>
        /// Follows the same steps as ExportToPDF, with Excel format options and an .xls file name.
        /// </summary>
        public void ExportToExcel()
        {
            try
            {
                ExcelFormatOptions xlsFormatOptions = new ExcelFormatOptions();
                DiskFileDestinationOptions diskOptions = new DiskFileDestinationOptions();

                ExportOptions CrExportOptions = Report.ExportOptions;
                CrExportOptions.ExportFormatType = ExportFormatType.Excel;
                CrExportOptions.FormatOptions = xlsFormatOptions;
                CrExportOptions.ExportDestinationType = ExportDestinationType.DiskFile;
                diskOptions.DiskFileName = "CarGest_report.xls";
                CrExportOptions.DestinationOptions = diskOptions;
                Report.Export();

                System.Diagnostics.Process.Start("CarGest_report.xls");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, App.WndTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                MessageBox.Show(App.ExportReportToPDFErr,
                    App.WndTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
        #endregion

        #endregion

        #region windows code

        /// <summary>
        /// The report document is closed and disposed only when disposing is true and it is loaded,
        /// matching the check used before a reload.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && Report != null && Report.IsLoaded)
            {
                // the loaded document holds connections to database
                Report.Close();
                Report.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docks the viewer to fill the control and hides every toolbar button;
        /// ConfigureCrystalReportViewer later re-enables only the parameter panel button.
        /// </summary>
        private void InitializeComponent()
        {
            this.crystalReportViewer = new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            this.SuspendLayout();
            // 
            // crystalReportViewer
            // 
            this.crystalReportViewer.ActiveViewIndex = -1;
            this.crystalReportViewer.AutoScroll = true;
            this.crystalReportViewer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.crystalReportViewer.Cursor = System.Windows.Forms.Cursors.Default;
            this.crystalReportViewer.DisplayStatusBar = false;
            this.crystalReportViewer.DisplayToolbar = false;
            this.crystalReportViewer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.crystalReportViewer.EnableDrillDown = false;
            this.crystalReportViewer.EnableToolTips = false;
            this.crystalReportViewer.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.crystalReportViewer.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.crystalReportViewer.Location = new System.Drawing.Point(0, 0);
            this.crystalReportViewer.Margin = new System.Windows.Forms.Padding(0);
            this.crystalReportViewer.Name = "crystalReportViewer";
            this.crystalReportViewer.ReuseParameterValuesOnRefresh = true;
            this.crystalReportViewer.ShowCloseButton = false;
            this.crystalReportViewer.ShowExportButton = false;
            this.crystalReportViewer.ShowGotoPageButton = false;
            this.crystalReportViewer.ShowGroupTreeButton = false;
            this.crystalReportViewer.ShowPageNavigateButtons = false;
            this.crystalReportViewer.ShowParameterPanelButton = false;
            this.crystalReportViewer.ShowPrintButton = false;
            this.crystalReportViewer.ShowRefreshButton = false;
            this.crystalReportViewer.ShowTextSearchButton = false;
            this.crystalReportViewer.ShowZoomButton = false;
            this.crystalReportViewer.Size = new System.Drawing.Size(516, 405);
            this.crystalReportViewer.TabIndex = 0;
            this.crystalReportViewer.ToolPanelView = CrystalDecisions.Windows.Forms.ToolPanelViewType.None;
            // 
            // ReportViewerUserControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.Controls.Add(this.crystalReportViewer);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ReportViewerUserControl";
            this.Size = new System.Drawing.Size(516, 405);
            this.ResumeLayout(false);
        }

        #endregion

        #region private members

        private IContainer components;
        private CrystalDecisions.Windows.Forms.CrystalReportViewer crystalReportViewer;

        #endregion
    }

}
