using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using DRAROTEC.Common.Sys;

// In DRAROTEC.Touch so that the touch programs' files see it without a using.
namespace DRAROTEC.Touch
{
    /// <summary>
    /// Text log files beside the program: the exception log (appended to) and the SuperPro
    /// protection log (written anew each time).
    /// </summary>
    public static class ExceptionsLogManager
    {
        private const string EXCEPTIONS_LOG_FILENAME = "ExceptionsLog.txt";
        private const string SUPERPRO_LOG_FILENAME = "LogSuperPro.txt";

        /// <summary>
        /// Logs the exception and puts the message for the user into sbResMsg.
        /// </summary>
        public static void ManageUnhandledExceptionOutput(Exception ex, StringBuilder sbResMsg)
        {
            string strLog = GetLogPathFileName(EXCEPTIONS_LOG_FILENAME, null);
            sbResMsg.Append("Si è verificato un errore imprevisto:").AppendLine().Append(ex.Message).AppendLine();
            if (AppendToFile(strLog, ex.ToString(), sbResMsg))
            {
                sbResMsg.Append("I dettagli sono nel file ").Append(strLog).Append('.');
            }
        }

        /// <summary>
        /// Appends the exception (type, message, stack, inner exceptions) with date and time to
        /// the exception log. False when the log cannot be written.
        /// </summary>
        public static bool WriteLog(Exception ex)
        {
            return AppendToFile(GetLogPathFileName(EXCEPTIONS_LOG_FILENAME, null), ex.ToString(), new StringBuilder());
        }

        /// <summary>
        /// Opens the exception log in the system's viewer of text files.
        /// </summary>
        public static bool ViewExceptionLog(StringBuilder sbResMsg)
        {
            return ViewFile(GetLogPathFileName(EXCEPTIONS_LOG_FILENAME, null), sbResMsg);
        }

        /// <summary>
        /// Writes the SuperPro log, headed by where it was written from, replacing the last one.
        /// </summary>
        public static bool WriteLogSuperPro(string strLog, string strCallingAssembly, StringBuilder sbResMsg, string strSourceFile, string strMemberName, int iLineNumber)
        {
            StringBuilder text = new StringBuilder();
            text.AppendFormat("{0:yyyy-MM-dd HH:mm:ss} {1}", DateTime.Now, strCallingAssembly).AppendLine();
            text.AppendFormat("{0}, {1}, riga {2}", strSourceFile, strMemberName, iLineNumber).AppendLine();
            text.Append(strLog).AppendLine();
            try
            {
                File.WriteAllText(GetLogSuperProPathFileName(null), text.ToString());
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                sbResMsg.Append(ex.Message);
                return false;
            }
        }

        public static bool ViewLogSuperPro(StringBuilder sbResMsg)
        {
            return ViewFile(GetLogSuperProPathFileName(null), sbResMsg);
        }

        /// <summary>
        /// The SuperPro log's path in strFolder, or beside the program when strFolder is null.
        /// </summary>
        public static string GetLogSuperProPathFileName(string strFolder)
        {
            return GetLogPathFileName(SUPERPRO_LOG_FILENAME, strFolder);
        }

        private static string GetLogPathFileName(string strFileName, string strFolder)
        {
            return Path.Combine(strFolder ?? AppDomain.CurrentDomain.BaseDirectory, strFileName);
        }

        private static bool AppendToFile(string strPathFileName, string strText, StringBuilder sbResMsg)
        {
            try
            {
                File.AppendAllText(strPathFileName, string.Format("==== {0:yyyy-MM-dd HH:mm:ss} ====", DateTime.Now) + Environment.NewLine + strText + Environment.NewLine);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                sbResMsg.Append("Impossibile scrivere il log ").Append(strPathFileName).Append(": ").Append(ex.Message);
                return false;
            }
        }

        private static bool ViewFile(string strPathFileName, StringBuilder sbResMsg)
        {
            if (!File.Exists(strPathFileName))
            {
                sbResMsg.Append("Il file ").Append(strPathFileName).Append(" non esiste.");
                return false;
            }
            ProcessStartInfo psi = new ProcessStartInfo(strPathFileName);
            psi.UseShellExecute = true;
            return SystemProcessUtility.StartProcess(psi, false, SystemProcessUtility.MessageMode.Detailed, sbResMsg);
        }
    }
}
