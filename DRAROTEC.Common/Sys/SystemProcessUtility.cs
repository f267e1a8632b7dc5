using System;
using System.Diagnostics;
using System.IO;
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

        /// <summary>
        /// True on Windows 8 (NT 6.2) or later; false on any other system.
        /// </summary>
        public static bool IsRunningOnWindows8OrGreater()
        {
            OperatingSystem os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version >= new Version(6, 2);
        }

        /// <summary>
        /// Starts the running program again with administrator rights ("runas"), with its
        /// arguments plus strAvoidLoopArg, so the new copy knows it must not relaunch itself.
        /// Does not wait. A refusal (e.g. the user declines elevation) goes into sbResMsg.
        /// </summary>
        public static bool RunAsAdmin(string[] args, string strAvoidLoopArg, StringBuilder sbResMsg)
        {
            StringBuilder arguments = new StringBuilder();
            foreach (string arg in args)
                arguments.Append('"').Append(arg).Append("\" ");
            arguments.Append(strAvoidLoopArg);
            ProcessStartInfo psi = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, arguments.ToString());
            psi.UseShellExecute = true;
            psi.Verb = "runas";
            return StartProcess(psi, false, MessageMode.Detailed, sbResMsg);
        }

        /// <summary>
        /// Opens the Windows touch keyboard (TabTip.exe in the 64-bit common files when there
        /// are any). Returns false, silently, when it cannot be started.
        /// </summary>
        public static bool PopUpVirtualKeyboard()
        {
            string commonFiles = Environment.GetEnvironmentVariable("CommonProgramW6432") ?? Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(commonFiles, "microsoft shared", "ink", "TabTip.exe"));
            psi.UseShellExecute = true;
            return StartProcess(psi, false, MessageMode.Detailed, new StringBuilder());
        }
    }
}
