using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text;
using DRAROTEC.Touch.Data.BackupErrori;

namespace DRAROTEC.Touch.Data.DAL.Database
{
    /// <summary>Runs parameterised commands on the long-lived connections, opening them when closed.</summary>
    internal static class Db
    {
        /// <summary>A command with its parameters given as name, value pairs; null becomes DBNull.</summary>
        internal static SqlCommand Cmd(string strSql, params object[] nameValues)
        {
            SqlCommand cmd = new SqlCommand(strSql);
            for (int i = 0; i + 1 < nameValues.Length; i += 2)
            {
                cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
            }
            return cmd;
        }

        /// <summary>Adds one parameter per value and returns their list for an IN (...); NULL when empty.</summary>
        internal static string InList(SqlCommand cmd, string strPrefix, IEnumerable<string> values)
        {
            List<string> names = new List<string>();
            foreach (string v in values)
            {
                string n = strPrefix + names.Count;
                cmd.Parameters.AddWithValue(n, v);
                names.Add(n);
            }
            return names.Count == 0 ? "NULL" : string.Join(",", names);
        }

        private static bool Open(SqlConnection conn, StringBuilder sbResMsg)
        {
            if (conn == null)
            {
                ErroriDb.Append(sbResMsg, "Connessione al database non impostata: controllare la stringa di connessione nel file INI.");
                return false;
            }
            if (conn.State != ConnectionState.Open)
            {
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
                conn.Open();
            }
            return true;
        }

        /// <summary>Runs the command; with onRow it reads every row. False, with the reason, on a database error.</summary>
        internal static bool Execute(SqlConnection conn, SqlCommand cmd, StringBuilder sbResMsg, Action<SqlDataReader> onRow = null)
        {
            try
            {
                if (!Open(conn, sbResMsg))
                {
                    return false;
                }
                cmd.Connection = conn;
                if (onRow == null)
                {
                    cmd.ExecuteNonQuery();
                }
                else
                {
                    using (SqlDataReader r = cmd.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            onRow(r);
                        }
                    }
                }
                return true;
            }
            catch (Exception ex) when (ex is SqlException || ex is InvalidOperationException || ex is IOException)
            {
                ErroriDb.Append(sbResMsg, ex);
                return false;
            }
            finally
            {
                cmd.Dispose();
            }
        }

        /// <summary>The first column of the first row, or null (no row, NULL value or error).</summary>
        internal static object Scalar(SqlConnection conn, SqlCommand cmd, StringBuilder sbResMsg)
        {
            object res = null;
            Execute(conn, cmd, sbResMsg, r => { if (res == null && !r.IsDBNull(0)) { res = r.GetValue(0); } });
            return res;
        }

        internal static int Count(SqlConnection conn, SqlCommand cmd, StringBuilder sbResMsg)
        {
            object o = Scalar(conn, cmd, sbResMsg);
            return o == null ? 0 : Convert.ToInt32(o);
        }

        internal static string S(SqlDataReader r, string strCol)
        {
            object o = r[strCol];
            return o is DBNull ? string.Empty : Convert.ToString(o);
        }

        internal static int I(SqlDataReader r, string strCol)
        {
            object o = r[strCol];
            return o is DBNull ? 0 : Convert.ToInt32(o);
        }

        internal static int? NI(SqlDataReader r, string strCol)
        {
            object o = r[strCol];
            return o is DBNull ? (int?)null : Convert.ToInt32(o);
        }

        internal static bool B(SqlDataReader r, string strCol)
        {
            object o = r[strCol];
            return !(o is DBNull) && Convert.ToBoolean(o);
        }

        internal static DateTime? D(SqlDataReader r, string strCol)
        {
            object o = r[strCol];
            return o is DBNull ? (DateTime?)null : Convert.ToDateTime(o);
        }

        /// <summary>Text of a script shipped as an embedded resource (Sql/*.sql).</summary>
        internal static string Script(string strNome)
        {
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("DRAROTEC.Touch.Data.Sql." + strNome))
            using (StreamReader sr = new StreamReader(s))
            {
                return sr.ReadToEnd();
            }
        }
    }

    /// <summary>Item counts on the UsSystem database (machine resources and their registrations).</summary>
    public static class UsSys
    {
        public static int GetItemCount(SqlCommand cmdQuery, StringBuilder sbResMsg)
        {
            return Db.Count(HandleData.DbHandler.UsSystemDbConn, cmdQuery, sbResMsg);
        }
    }

    /// <summary>Item counts on the management database.</summary>
    public static class Oltre
    {
        public static int GetItemCount(SqlCommand cmdQuery, StringBuilder sbResMsg)
        {
            return Db.Count(HandleData.DbHandler.GetOltreDbConn(), cmdQuery, sbResMsg);
        }
    }
}

namespace DRAROTEC.Touch.Data.DAL.Database.Setup
{
    /// <summary>Runs a schema script batch by batch; a line holding only GO ends a batch.</summary>
    internal static class ScriptDb
    {
        internal static bool Esegui(SqlConnection conn, string strNomeScript, StringBuilder sbResMsg)
        {
            StringBuilder sbBatch = new StringBuilder();
            foreach (string strLine in (Db.Script(strNomeScript) + "\nGO").Split('\n'))
            {
                if (!strLine.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
                {
                    sbBatch.Append(strLine).Append('\n');
                    continue;
                }
                if (sbBatch.ToString().Trim().Length > 0 && !Db.Execute(conn, Db.Cmd(sbBatch.ToString()), sbResMsg))
                {
                    return false;
                }
                sbBatch.Clear();
            }
            return true;
        }
    }
}

namespace DRAROTEC.Touch.Data.DataUpdate
{
    using DRAROTEC.Touch.Data.DAL.Database;
    using DRAROTEC.Touch.Data.DAL.Database.Setup;

    /// <summary>
    /// Schema version of a database (table VersioneDb). The scripts only add what is missing, so
    /// bringing a database up to date means running its script again and writing the new version.
    /// </summary>
    internal static class AggiornamentoDb
    {
        internal static int LeggiVersione(SqlConnection conn, StringBuilder sbResMsg)
        {
            object o = Db.Scalar(conn, Db.Cmd("IF OBJECT_ID(N'dbo.VersioneDb') IS NULL SELECT 0 ELSE SELECT ISNULL(MAX(Versione), 0) FROM dbo.VersioneDb"), sbResMsg);
            return o == null ? -1 : Convert.ToInt32(o);
        }

        internal static bool Aggiorna(SqlConnection conn, string strNomeScript, int iVersione, StringBuilder sbResMsg)
        {
            return ScriptDb.Esegui(conn, strNomeScript, sbResMsg) &&
                   Db.Execute(conn, Db.Cmd("DELETE FROM dbo.VersioneDb; INSERT INTO dbo.VersioneDb (Versione) VALUES (@V)", "@V", iVersione), sbResMsg);
        }
    }
}

namespace DRAROTEC.Touch.Data.BackupErrori
{
    /// <summary>Turns data errors into the messages the windows show, one per line.</summary>
    internal static class ErroriDb
    {
        internal static void Append(StringBuilder sbResMsg, string strMsg)
        {
            if (sbResMsg == null)
            {
                return;
            }
            if (sbResMsg.Length > 0)
            {
                sbResMsg.AppendLine();
            }
            sbResMsg.Append(strMsg);
        }

        internal static void Append(StringBuilder sbResMsg, Exception ex)
        {
            SqlException sqlEx = ex as SqlException;
            Append(sbResMsg, sqlEx != null ? "Errore del database (" + sqlEx.Number + "): " + sqlEx.Message : ex.Message);
        }
    }
}

namespace DRAROTEC.Touch.Data.DAL.Scadenze
{
    /// <summary>When a machine registration (Industria 4.0) lapses: at the end of the day it began.</summary>
    internal static class ScadenzeI40
    {
        internal static bool IsScaduta(DateTime dtInizio, DateTime dtAdesso)
        {
            return dtInizio.Date < dtAdesso.Date;
        }
    }
}
