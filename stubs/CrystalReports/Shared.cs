// Stand-in for CrystalDecisions.Shared (Crystal Reports for .NET): logon, parameter and export
// option types, with only the members that 003 ReportViewer and 001 CarGest use.
using System.Collections.Generic;

namespace CrystalDecisions.Shared
{
    public class ConnectionInfo
    {
        public string ServerName { get; set; } = "";
        public string DatabaseName { get; set; } = "";
        public string UserID { get; set; } = "";
        public string Password { get; set; } = "";

        public void SetConnection(string server, string database, string user, string password)
        {
            ServerName = server;
            DatabaseName = database;
            UserID = user;
            Password = password;
        }
    }

    public class TableLogOnInfo
    {
        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();
    }

    /// <summary>
    /// The stand-in reads no .rpt file, so it cannot know the parameters a report declares: every
    /// name asked for counts as declared, in the order first asked.
    /// </summary>
    public class ParameterFields
    {
        internal readonly List<ParameterField> Fields = new List<ParameterField>();

        public ParameterField this[string name]
        {
            get
            {
                ParameterField field = Fields.Find(f => f.Name == name);
                if (field == null)
                {
                    field = new ParameterField { Name = name };
                    Fields.Add(field);
                }
                return field;
            }
        }
    }

    public class ParameterField
    {
        internal string Name;
        internal object Value;
    }

    public enum ExportFormatType
    {
        Excel = 4,
        PortableDocFormat = 5
    }

    public enum ExportDestinationType
    {
        DiskFile = 1
    }

    public class ExportOptions
    {
        public ExportFormatType ExportFormatType { get; set; } = ExportFormatType.PortableDocFormat;
        public object FormatOptions { get; set; }
        public ExportDestinationType ExportDestinationType { get; set; } = ExportDestinationType.DiskFile;
        public object DestinationOptions { get; set; }
    }

    public class PdfFormatOptions
    {
    }

    public class ExcelFormatOptions
    {
    }

    public class DiskFileDestinationOptions
    {
        public string DiskFileName { get; set; }
    }
}
