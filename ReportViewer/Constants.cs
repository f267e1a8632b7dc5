/*
 * Default exported PDF name, fallback sender and recipient addresses for the report email.
 */
namespace ReportViewer
{
    public static class Constants
    {
        public static string PDFFileExportName = "ReportViewerExported.pdf";
        public static string exampleEmailAddressFrom = "mittente@esempio.it";
        public static string exampleEmailAddressTo = "destinatario@esempio.it";
    }
}
