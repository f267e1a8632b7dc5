using System.Diagnostics;
using System.Text;

namespace DRAROTEC.Common.Sys
{
    /// <summary>
    /// Starting of external processes.
    /// </summary>
    public static class SystemProcessUtility
    {
        /// <summary>
        /// How StartProcess reports a failure: ShowErrors shows it to the user in a message box,
        /// Detailed writes it, with the command line, into the caller's StringBuilder only.
        /// </summary>
        public enum MessageMode
        {
            ShowErrors,
            Detailed
        }

        /// <summary>
        /// Starts the process; when bWaitForExit is set, waits for it and takes a non-zero exit
        /// code as a failure, with the redirected standard error as its reason. Returns true on
        /// success. sbResMsg receives the failure's message.
        /// </summary>
        public static bool StartProcess(ProcessStartInfo psi, bool bWaitForExit, MessageMode mode, StringBuilder sbResMsg)
        {
            StringBuilder error = new StringBuilder();
            try
            {
                using (Process process = Process.Start(psi))
                {
                    if (bWaitForExit)
                    {
                        string stdErr = psi.RedirectStandardError ? process.StandardError.ReadToEnd() : "";
                        process.WaitForExit();
                        if (process.ExitCode != 0)
                            error.AppendFormat("Il processo è terminato con codice {0}.", process.ExitCode).AppendLine().Append(stdErr.Trim());
                    }
                }
            }
            catch (System.Exception ex)
            {
                error.Append(ex.Message);
            }
            if (error.Length == 0)
                return true;

            if (mode == MessageMode.Detailed)
                sbResMsg.AppendFormat("Errore eseguendo \"{0}\" {1}:", psi.FileName, psi.Arguments).AppendLine();
            sbResMsg.Append(error);
            if (mode == MessageMode.ShowErrors)
                System.Windows.Forms.MessageBox.Show(sbResMsg.ToString(), psi.FileName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            return false;
        }
    }
}
