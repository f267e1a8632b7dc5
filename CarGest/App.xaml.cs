/*
 * Starts the WPF application and holds shared state for its windows. At startup it runs a helper
 * executable to refresh the app's configuration, reads a flag that sets how much exception detail
 * to show, and checks the license, shutting down if the check fails or the program is not enabled.
 * It then shows a splash screen and prepares the database through InitData, which creates the
 * database only when it is missing, verifies it and builds the shared DataEntities context. A
 * single command-line argument, if present, is parsed into UpdateCommesse. The static strings hold
 * localized titles and messages, read once from resources and used by other windows through App.
 */
using System;
using System.IO;
using System.Text;
using System.Data.SqlClient;
using System.Reflection;
using System.Configuration;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using CarGest;
using CarGest.Model;
using CarGest.Classes;
using DRAROTEC.Common;
using DRAROTEC.Common.Sys;
using DRAROTEC.License;

namespace CarGest
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Dir is the working directory of the process when the type is initialized, which need not
        /// be the executable's folder. Static initializers run in textual order, so ReportDir and
        /// ExtReportDir are built from an already set Dir by plain concatenation: Dir "C:\Work"
        /// gives "C:\Work\Report_CG\Commesse".
        /// </summary>
        public static string Dir = Environment.CurrentDirectory;
        public static string ReportDir = Dir + @"\Report_CG";
        public static string ExtReportDir = ReportDir + @"\Commesse";

        public static string WndTitle = Properties.Resources.WndTitle;

        public static string AddettiWndTitle = Properties.Resources.AddettiWndTitle;

        public static string DatiMercatoWndTitle = Properties.Resources.DatiMercatoWndTitle;

        public static string LavoriWndTitle = Properties.Resources.LavoriWndTitle;

        public static string ParmWndTitle = Properties.Resources.ParmWndTitle;

        public static string PrNotaWndTitle = Properties.Resources.PrNotaWndTitle;

        #region String db checks

        public static string CheckTablesErr = Properties.Resources.CheckTablesErr;

        public static string CheckUserErr = Properties.Resources.CheckUserErr;

        public static string CheckDataReaderErr = Properties.Resources.CheckDataReaderErr;

        #endregion

        #region String db initialization

        public static string CreateDBErr = Properties.Resources.CreateDBErr;

        public static string CreateDBUserErr = Properties.Resources.CreateDBUserErr;

        public static string InitDBErr = Properties.Resources.InitDBErr;

        #endregion

        #region String miscellaneous errors

        public static string AskForInitDB = Properties.Resources.AskForInitDB;

        public static string FileNotExistsErr = Properties.Resources.FileNotExistsErr;

        public static string FileReadErr = Properties.Resources.FileReadErr;

        public static string ExitApp = Properties.Resources.ExitApp;

        public static string SaveChangesFaq = Properties.Resources.SaveChangesFaq;

        public static string InitRepErr = Properties.Resources.InitRepErr;

        public static string PrepareDBCarGestForImportErr = Properties.Resources.PrepareDBCarGestForImportErr;

        public static string ImportDataFromCommesseErr = Properties.Resources.ImportDataFromCommesseErr;

        public static string ExceptionErr = Properties.Resources.ExceptionErr;

        public static string RollbackErr = Properties.Resources.RollbackErr;

        #endregion

        #region String import/transfer operation

        public static string DescrImportCommesse = Properties.Resources.DescrImportCommesse;

        public static string ExportReportToPDFErr = Properties.Resources.ExportReportToPDFErr;

        #endregion

        public static string DBExistErr = Properties.Resources.DBExistErr;

        public static string FiltriWndTitle = Properties.Resources.FiltriWndTitle;

        public static string UnselectedItems = Properties.Resources.UnselectedItems;

        public static string AppParamError = Properties.Resources.AppParamError;

        public static string FiltroErr = Properties.Resources.FiltroErr;

        public static string TransferData = Properties.Resources.TransferData;

        /// <summary>
        /// Stays null unless exactly one startup argument parses as a boolean. A parse failure also
        /// resets it to null.
        /// </summary>
        public static Boolean? UpdateCommesse = null;

        #region String window init

        public static string InitAddettiWndErr = Properties.Resources.InitAddettiWndErr;

        public static string InitDatiMercatoWndErr = Properties.Resources.InitDatiMercatoWndErr;

        public static string InitFiltriWndErr = Properties.Resources.InitFiltriWndErr;

        public static string InitLavoriWndErr = Properties.Resources.InitLavoriWndErr;

        public static string InitParamWndErr = Properties.Resources.InitParamWndErr;

        public static string InitPrNotaWndErr = Properties.Resources.InitPrNotaWndErr;

        public static string InitUpdCommesseWndErr = Properties.Resources.InitUpdCommesseWndErr;

        #endregion

        #region String window save

        public static string SaveAddettiWndErr = Properties.Resources.SaveAddettiWndErr;

        public static string SaveDatiMercatoWndErr = Properties.Resources.SaveDatiMercatoWndErr;

        public static string SaveFiltriWndErr = Properties.Resources.SaveFiltriWndErr;

        public static string SaveLavoriWndErr = Properties.Resources.SaveLavoriWndErr;

        public static string SaveParamWndErr = Properties.Resources.SaveParamWndErr;

        public static string SavePrNotaWndErr = Properties.Resources.SavePrNotaWndErr;

        public static string SaveUpdCommesseWndErr = Properties.Resources.SaveUpdCommesseWndErr;

        #endregion

        public static string UpdData = Properties.Resources.UpdData;

        public static string UpdDataSuccessfully = Properties.Resources.UpdDataSuccessfully;

        public static string UpdDataUnsuccessfully = Properties.Resources.UpdDataUnsuccessfully;

        public static string ExtReportWndTitle = Properties.Resources.ExtReportWndTitle;

        public static string InitExtReportWndErr = Properties.Resources.InitExtReportWndErr;

        public static string UnselectedExtReport = Properties.Resources.UnselectedExtReport;

        public static int ReportToolPanel = 0;

        public static string ReportViewerErr = Properties.Resources.ReportViewerErr;

        public static string ParamAggWndTitle = Properties.Resources.ParamAggWndTitle;

        public static string InitParamAggWndErr = Properties.Resources.InitParamAggWndErr;

        public static string ReportFileNotFoundErr = Properties.Resources.ReportFileNotFoundErr;

        public static string FiltroAnniReport = "filtro_anni.rpt";

        public static string RepFileNotFoundErr = Properties.Resources.RepFileNotFoundErr;

        /// <summary>
        /// Copies the reference held by FiltroAnniReport at initialization, so a later reassignment
        /// of either field leaves the other unchanged.
        /// </summary>
        public static string SelectedReport = FiltroAnniReport;

        public static string DropAndCreateFnDataFineInizioPeriodo = Properties.Resources.DropAndCreateFnDataFineInizioPeriodo;

        /// <summary>
        /// Overwritten at startup from the config file. A missing key converts to false, and an
        /// unparsable value leaves this default in place.
        /// </summary>
        public static bool ShowCompleteErrorMsg = false;

        #region Data member

        /// <summary>
        /// Assigned only when InitData passes every check. In any other case it stays null,
        /// including when startup continues after a false result.
        /// </summary>
        public static CarGestEntities DataEntities;

        #endregion

        private SplashScreen splash;

        #region Function

        /// <summary>
        /// Returns a three-state result. True means the database is ready. False means existence
        /// checking, creation or an exception failed, and startup shows the messages but keeps
        /// running. Null means the user, table or reader check failed, and startup shuts the
        /// application down. Error receives detail from the CarGestEntities calls, and SErr
        /// receives the summary message shown first.
        /// </summary>
        private bool? InitData (ref string Error, ref string SErr)
        {
            try
            {

                bool? res = CarGestEntities.ExistDBCarGest(ref Error);
                // The existence check itself returns three states. False leads to creation, null
                // stops with DBExistErr, and true skips creation. Creation runs database, then
                // user, then initial data. The first failure returns with its own message, and the
                // later steps are not attempted.
                if (res == false)
                {
                    if (!CarGestEntities.CreateDBCarGest(ref Error))
                    {
                        SErr = CreateDBErr;
                        return false;
                    }
                    if (!CarGestEntities.CreateDBUser(ref Error))
                    {
                        SErr = CreateDBUserErr;
                        return false;
                    }
                    if (!CarGestEntities.InitDBCarGest(ref Error))
                    {
                        SErr = InitDBErr;
                        return false;
                    }
                }
                else if (res == null)
                {
                    SErr = DBExistErr;
                    return false;
                }

                // These checks also run on a freshly created database. They return null rather
                // than false so that Application_Startup ends the program instead of continuing.
                if (!CarGestEntities.CheckUser(ref Error))
                {
                    SErr = CheckUserErr;
                    return null;
                }

                if (!CarGestEntities.CheckTable(ref Error))
                {
                    SErr = CheckTablesErr;
                    return null;
                }

                if (!CarGestEntities.CheckDataReaderUser(ref Error))
                {
                    SErr = CheckDataReaderErr;
                    return null;
                }

                // Built only after all checks have passed, so other windows never get a context
                // for an unverified database from here.
                DataEntities = new CarGestEntities();
            }
            catch (SqlException sqle)
            {
                // Both handlers behave the same. The SqlException handler must stay above the
                // general one, because C# rejects a specific catch placed after a catch that
                // already covers it. Error keeps whatever the last call wrote to it.
                SErr = sqle.Message;
                return false;
            }
            catch (Exception ex)
            {
                SErr = ex.Message;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the helper's path in the folder of the executing assembly. It passes the current
        /// executable's full path as the only argument, wrapped in double quotes so that a path
        /// containing spaces stays a single argument.
        /// </summary>
        private void UpdateCarGestExeConfig()
        {
            // la stringa del percorso del processo esterno deve essere racchiusa
            // tra doppi apici, come se fosse una costante stringa
            StringBuilder newFileName = new StringBuilder(Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName);
            newFileName.Append(@"\").Append("CarGestExeConfigUpdate.exe");
            ProcessStartInfo updateProcess = new ProcessStartInfo((newFileName.ToString()));
            StringBuilder procArg = new StringBuilder();
            procArg.Append(" \"").Append(Process.GetCurrentProcess().MainModule.FileName).Append("\"");
            updateProcess.Arguments = procArg.ToString();
            updateProcess.RedirectStandardError = true;
            // RedirectStandardError only works when UseShellExecute is false. CreateNoWindow keeps
            // the helper from showing a console window.
            updateProcess.UseShellExecute = false;
            updateProcess.CreateNoWindow = true;
            SystemProcessUtility.StartProcess(updateProcess, true, SystemProcessUtility.MessageMode.ShowErrors, new StringBuilder());
        }

        #endregion

        /// <summary>
        /// The order of steps matters. The configuration is refreshed before the flag is read from
        /// it, and the license is checked before the splash screen and database work.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                // setto la licenza Xceed per il grid
                Xceed.Wpf.DataGrid.Licenser.LicenseKey = "XXXXX-XXXXX-XXXXX-XXXX";

                // aggiorno i campi di configurazione
                UpdateCarGestExeConfig();

                // setto se mostrare tutti i messaggi di eccezione oppure solo InnerException.Message
                try
                {
                    // Convert.ToBoolean accepts "true" or "false" in any letter case. A value such
                    // as "yes" throws, and the handler below only shows a hint while the default
                    // stays in effect.
                    string ShowMsg = ConfigurationManager.AppSettings["ShowCompleteErrorMsg"];
                    ShowCompleteErrorMsg = System.Convert.ToBoolean(ShowMsg);
                }
                catch (Exception)
                {
                    MessageBox.Show("Controllare i permessi di lettura e i valori impostati nel file .config dell'applicazione.", WndTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                }


                // check validità licenza
                try
                {
                    LicenseController.CheckStartUpLicenseExpired(5);

                    // Runs after the expiry check. A license exception thrown by either call goes
                    // to the first handler, and any other exception goes to the second handler,
                    // which reports the whole exception chain.
                    if (!LicenseController.CarGestEnabled())
                    {
                        MessageBox.Show("Il programma non risulta abilitato e pertanto verrà terminato.", WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        Shutdown();
                    }
                }
                catch (LicenseException le)
                {
                    MessageBox.Show(le.Message, WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    MessageBox.Show("Il programma verrà terminato.", WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    Shutdown();
                }
                catch (Exception ex)
                {
                    // The builder is created on the first pass, which always happens because ex is
                    // not null. Each inner exception adds a new line. For an outer message "A"
                    // with an inner message "B", the text is the header followed by "A\nB".
                    StringBuilder sb = null;
                    Exception excLicense = ex;
                    while (excLicense != null)
                    {
                        if (sb == null)
                        {
                            sb = new StringBuilder();
                            sb.Append("Riscontrati problemi nella lettura della licenza. Motivo:\n");
                        }
                        else
                            sb.Append("\n");
                        sb.Append(excLicense.Message);
                        excLicense = excLicense.InnerException;
                    }
                    MessageBox.Show(sb.ToString(), WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    MessageBox.Show("Il programma verrà terminato.", WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    Shutdown();
                }

                splash = new SplashScreen("Images/Splash_back.gif");
                // Passing true makes the splash screen close by itself once the application has
                // loaded.
                splash.Show(true);

                string Error = "";
                string SErr = "";
                bool? initResult = InitData(ref Error, ref SErr);
                // The summary and the detail are shown for both false and null. Only null ends the
                // program, and after false startup continues with DataEntities left null.
                if (initResult != true)
                {
                    MessageBox.Show(SErr, WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    MessageBox.Show(Error, WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    if (initResult == null)
                    {
                        MessageBox.Show(ExitApp, WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        Shutdown();
                    }
                }

                // se è stato passato un argomento da riga di cmd (durante l'avvio) lo verifico
                try
                {
                    // Any other number of arguments leaves UpdateCommesse null. Boolean.Parse
                    // ignores case, so "True" gives true, while "1" throws FormatException.
                    if (e.Args.Length == 1)
                        UpdateCommesse = Boolean.Parse(e.Args[0]);
                }
                catch (FormatException fe)
                {
                    MessageBox.Show(fe.Message, WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    MessageBox.Show(AppParamError, WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    UpdateCommesse = null;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                // This handler catches anything not handled above. Every such exception is shown,
                // but shutdown happens only when the exception's Source matches one specific
                // component name. In every other case startup carries on.
                if (ex.Source == "SuperProInterface")
                {
                    MessageBox.Show("Il programma verrà terminato.", WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    Shutdown();
                }
            }
        }

    }
}
