using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("Visualizzatore report")]
[assembly: AssemblyDescription("Visualizza o esporta in PDF un report Crystal Reports")]
[assembly: AssemblyCompany("DRAROTEC")]
[assembly: AssemblyProduct("ReportViewer")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("ReportViewer.Tests")]
