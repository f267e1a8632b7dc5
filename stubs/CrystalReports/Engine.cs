// Stand-in for CrystalDecisions.CrystalReports.Engine (Crystal Reports for .NET report engine).
// It reads no .rpt format and queries no database: Load needs the file to exist, and the report
// it "renders" is the text of what the program handed in (report file, logon server and
// database, selection formula, parameters and values).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : Component
    {
        string fileName = "";

        // The document's own filter, used by its exports; a viewer's SelectionFormula filters only
        // what that viewer shows.
        public string RecordSelectionFormula { get; set; } = "";

        public ReportDocument()
        {
            Database = new Database(this);
        }

        public bool IsLoaded { get; private set; }

        // The stand-in report has a single data source.
        public ConnectionInfo[] DataSourceConnections { get; } = { new ConnectionInfo() };

        public ParameterFields ParameterFields { get; } = new ParameterFields();

        public Database Database { get; }

        public ExportOptions ExportOptions { get; } = new ExportOptions();

        public void Load(string filename)
        {
            if (!File.Exists(filename))
                throw new FileNotFoundException("Impossibile caricare il report: file non trovato.", filename);
            fileName = Path.GetFullPath(filename);
            IsLoaded = true;
        }

        public void Close()
        {
            IsLoaded = false;
        }

        public void SetParameterValue(string name, object val)
        {
            ParameterFields[name].Value = val;
        }

        public void Export()
        {
            ExportToDisk(ExportOptions.ExportFormatType, ((DiskFileDestinationOptions)ExportOptions.DestinationOptions).DiskFileName);
        }

        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            if (!IsLoaded)
                throw new InvalidOperationException("Il report non è caricato.");
            File.WriteAllBytes(fileName, formatType == ExportFormatType.Excel ? ExportFiles.Xls(Lines()) : ExportFiles.Pdf(Lines()));
        }

        internal List<string> Lines(string viewerFormula = "")
        {
            string formula = string.IsNullOrEmpty(viewerFormula) ? RecordSelectionFormula : viewerFormula;
            ConnectionInfo logon = DataSourceConnections[0];
            List<string> lines = new List<string>
            {
                "Report: " + fileName,
                "Server: " + logon.ServerName + "  Database: " + logon.DatabaseName
            };
            if (!string.IsNullOrEmpty(formula))
                lines.Add("Formula di selezione: " + formula);
            foreach (ParameterField field in ParameterFields.Fields)
            {
                string value = field.Value is DateTime d ? d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    : field.Value == null ? "(nessun valore)" : Convert.ToString(field.Value, CultureInfo.InvariantCulture);
                lines.Add("Parametro " + field.Name + " = " + value);
            }
            return lines;
        }
    }

    public class Database
    {
        internal Database(ReportDocument report)
        {
            Tables = new List<Table> { new Table(report) };
        }

        public List<Table> Tables { get; }
    }

    /// <summary>
    /// The one table of the stand-in report; its logon is the report's data source connection.
    /// </summary>
    public class Table
    {
        readonly ReportDocument report;

        internal Table(ReportDocument report)
        {
            this.report = report;
        }

        public TableLogOnInfo LogOnInfo
        {
            get
            {
                ConnectionInfo c = report.DataSourceConnections[0];
                TableLogOnInfo info = new TableLogOnInfo();
                info.ConnectionInfo.SetConnection(c.ServerName, c.DatabaseName, c.UserID, c.Password);
                return info;
            }
        }

        public void ApplyLogOnInfo(TableLogOnInfo logOnInfo)
        {
            ConnectionInfo c = logOnInfo.ConnectionInfo;
            report.DataSourceConnections[0].SetConnection(c.ServerName, c.DatabaseName, c.UserID, c.Password);
        }
    }
}
