// Stands in, for the tests only, for the static fields of CarGest.App that the program's linked
// Model, Classes and ViewModel files read (the real App derives from the WPF Application, which
// does not load under Mono): the same resource strings, the folders under the test output.
using System.IO;
using CarGest.Model;

namespace CarGest
{
    public static class App
    {
        public static string Dir = Path.GetDirectoryName(typeof(App).Assembly.Location);
        public static string ExtReportDir = Dir + @"\Report_CG\Commesse";
        public static string WndTitle = Properties.Resources.WndTitle;
        public static string FileNotExistsErr = Properties.Resources.FileNotExistsErr;
        public static string FileReadErr = Properties.Resources.FileReadErr;
        public static string PrepareDBCarGestForImportErr = Properties.Resources.PrepareDBCarGestForImportErr;
        public static string ImportDataFromCommesseErr = Properties.Resources.ImportDataFromCommesseErr;
        public static string ExceptionErr = Properties.Resources.ExceptionErr;
        public static string RollbackErr = Properties.Resources.RollbackErr;
        public static bool ShowCompleteErrorMsg = false;
        public static CarGestEntities DataEntities;
    }
}
