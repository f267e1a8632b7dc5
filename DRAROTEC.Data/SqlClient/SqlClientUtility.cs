using System;
using System.Data.SqlClient;
using System.Text;

namespace DRAROTEC.Data.SqlClient
{
    /// <summary>
    /// Esecuzione di script SQL su SQL Server.
    /// </summary>
    public static class SqlClientUtility
    {
        /// <summary>
        /// Runs a whole script on the open connection, one batch at a time: a line holding only
        /// GO (any case, blanks around it) ends a batch, batches with no text are skipped. The
        /// first failing batch throws its SqlException and the rest do not run.
        /// </summary>
        /// <param name="cn">Connessione aperta</param>
        /// <param name="script">Testo dello script</param>
        public static void ExecuteSql(SqlConnection cn, string script)
        {
            StringBuilder batch = new StringBuilder();
            foreach (string line in script.Split('\n'))
            {
                if (line.Trim().Equals("GO", StringComparison.OrdinalIgnoreCase))
                {
                    ExecuteBatch(cn, batch.ToString());
                    batch.Clear();
                }
                else
                    batch.Append(line).Append('\n');
            }
            ExecuteBatch(cn, batch.ToString());
        }

        private static void ExecuteBatch(SqlConnection cn, string batch)
        {
            if (batch.Trim().Length == 0)
                return;
            using (SqlCommand cmd = new SqlCommand(batch, cn))
            {
                cmd.ExecuteNonQuery();
            }
        }
    }
}
