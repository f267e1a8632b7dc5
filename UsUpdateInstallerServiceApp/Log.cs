/*
 * Appends timestamped lines to a log file in the executable's folder. The lock keeps concurrent
 * writers within this process from interleaving their appends.
 */
using System;
using System.IO;

namespace UsUpdateInstallerServiceApp
{
	/// <summary>
	/// Registro del servizio: ogni riga va in UsUpdateInstallerServiceApp.log accanto all'eseguibile.
	/// </summary>
	public static class Log
	{
		private static readonly object sync = new object();

		private static string LogFilename()
		{
			return Path.Combine(Path.GetDirectoryName(typeof(Log).Assembly.Location), "UsUpdateInstallerServiceApp.log");
		}

		public static void ReportMessageWithTimestamp(string message)
		{
			lock (sync)
			{
				// AppendAllText creates the file on the first call.
				File.AppendAllText(LogFilename(), $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}{Environment.NewLine}");
			}
		}

		public static void ReportException(Exception ex, string source)
		{
			ReportMessageWithTimestamp($"{source}: errore {ex}");
		}
	}
}
