/*
 * Static helpers on the entity context that create, check and refresh SQL Server databases by
 * running T-SQL script files. The four connection strings are read from the configuration file
 * once, when the type is first used. Every string goes through DecodeConnStr before use, which
 * strips a trailing flag field and, when that flag is "1", XOR-decodes the password. Each database
 * method opens its own SqlConnection, loads a script with ReadFromSQLFile and runs it, reporting
 * failure as false (or null) with the message in the ref Error argument. UpdateCommesse and
 * ApplyFilter both run the preparation script first, then the import or filter script on the
 * Commesse connection.
 */
using DRAROTEC.Data.SqlClient;

namespace CarGest.Model
{
    using System;
    using System.Data.Objects;
    using System.Data.EntityClient;
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Collections.Generic;
    using System.Windows;
    
    public partial class CarGestEntities : ObjectContext
    {
        #region Constants
        /// <summary>
        /// ConfigurationManager.ConnectionStrings returns null for a missing entry, so a missing
        /// name throws when these static fields are initialized, and that surfaces as a
        /// TypeInitializationException on first use of the class.
        /// </summary>
        private static string CarGestConnString = ConfigurationManager.ConnectionStrings["CarGestConnString"].ConnectionString;
        private static string CommesseConnString = ConfigurationManager.ConnectionStrings["CommesseConnString"].ConnectionString;
        private static string CommesseUserConnString = ConfigurationManager.ConnectionStrings["CommesseUserConnString"].ConnectionString;
        /// <summary>
        /// Server-level connection, used for the existence check, database creation, user creation
        /// and the data-reader user script.
        /// </summary>
        private static string MasterAdminConnString = ConfigurationManager.ConnectionStrings["MasterConnString"].ConnectionString;
        #endregion

        #region Connection functions
        /// <summary>
        /// Estrae server, database, user e password dalla stringa di connessione decodificata
        /// </summary>
        /// <param name="Cn">Stringa di connessione</param>
        /// <param name="Srv">Server SQL</param>
        /// <param name="Db">Database</param>
        /// <param name="Usr">User SQL</param>
        /// <param name="Pw">Password SQL</param>
        public static void GetConnStringInformation(string Cn, ref string Srv, ref string Db, ref string Usr, ref string Pw)
        {
            // Expects the decoded string to hold server, database, user and password in that
            // order, as key=value fields separated by ';'; e.g. "Data Source=S;Initial
            // Catalog=D;User ID=U;Password=X" gives Srv "S", Db "D", Usr "U", Pw "X".
            Cn = DecodeConnStr(Cn);
            string P;
            // Needs at least three ';' after decoding, otherwise IndexOf returns -1 and Substring
            // throws ArgumentOutOfRangeException.
            P = Cn.Substring(0, Cn.IndexOf(';'));
            Srv = P.Substring(P.IndexOf('=') + 1);
            // P was cut before the first ';', so ';' is not in the trim set and trimming always
            // stops at the separator; the next TrimStart then drops it.
            Cn = Cn.TrimStart(P.ToCharArray());
            Cn = Cn.TrimStart(';');
            P = Cn.Substring(0, Cn.IndexOf(';'));
            // Cn still begins with P here, so the first '=' in Cn is the one inside P.
            Db = P.Substring(Cn.IndexOf('=') + 1);
            Cn = Cn.TrimStart(P.ToCharArray());
            Cn = Cn.TrimStart(';');

            P = Cn.Substring(0, Cn.IndexOf(';'));
            Usr = P.Substring(P.IndexOf('=') + 1);
            Cn = Cn.TrimStart(P.ToCharArray());
            Cn = Cn.TrimStart(';');
            // The password is everything after the first remaining '=', so a password containing
            // '=' is kept whole.
            Pw = Cn.Substring(Cn.IndexOf('=') + 1);
        }
        /// <summary>
        /// Ritorna la stringa di connessione decodificata
        /// </summary>
        /// <param name="ConnString">Stringa di connessione</param>
        public static string DecodeConnStr(string ConnString)
        {
            string pwPart = "";
            string encodedPw = "";
            string decodedPw = "";
            // Reads the single character after the last '=', i.e. the value of the trailing flag
            // field; with "...;Password=ENC;Flag=1" this is "1".
            string isEncodePW = ConnString.Substring(ConnString.LastIndexOf('=') + 1, 1);

            // Drops the trailing flag field from the last ';' onward; a string with no ';' makes
            // LastIndexOf return -1 and Remove throw.
            ConnString = ConnString.Remove(ConnString.LastIndexOf(';'));
            // Any flag value other than "1" leaves the password as written and only the flag field
            // is removed.
            if (isEncodePW == "1")
            {
                // After the flag is removed the password field is the last one, so the text after
                // the new last ';' is e.g. "Password=ENC".
                pwPart = ConnString.Substring(ConnString.LastIndexOf(';') + 1, ConnString.Length - (ConnString.LastIndexOf(';') + 1));
                encodedPw = pwPart.Substring(pwPart.IndexOf('=') + 1, pwPart.Length - (pwPart.IndexOf('=') + 1));
                // Cuts exactly the encoded value off the end, leaving "...;Password=" so the
                // decoded value can be appended in its place; the encoded value must not contain
                // ';'.
                ConnString = ConnString.Remove(ConnString.Length - encodedPw.Length);
                // Decodes with the key held in Constants; the result is appended as plain text.
                decodedPw = DRAROTEC.Cryptography.Xor.XorDecode(encodedPw, Constants.ChiaveCodificaPwSql);
                ConnString += decodedPw;
            }
            return ConnString;
        }
        #endregion

        #region Database existence function
        /// <summary>
        /// Ritorna true se il database CarGest è già presente nel server
        /// </summary>
        /// <param name="Error">Messaggio di errore</param>
        /// <returns></returns>
        public static bool? ExistDBCarGest(ref string Error)
        {
            // Returns a three-state result: true when the query returns any row, false when it
            // returns none, and null on any exception, with the message in Error.
            try
            {
                using SqlConnection cn = new SqlConnection(DecodeConnStr(CarGestEntities.MasterAdminConnString));
                SqlCommand cmd = new SqlCommand();
                cn.Open();
                cmd.Connection = cn;
                cmd.CommandText = Constants.ExistDBQuery;
                using SqlDataReader rd = cmd.ExecuteReader();
                // Only the presence of rows is tested; their content is never read.
                if (!rd.HasRows)
                {
                    rd.Close();
                    cn.Close();
                    return false;
                }

                rd.Close();
                cn.Close();
                return true;
            }
            catch (SqlException e)
            {
                Error = e.Message;
                return null;
            }
            catch (Exception e)
            {
                Error = e.Message;
                return null;
            }
        }
        /// <summary>
        /// Esegue un check delle eventuali tabelle mancanti
        /// </summary>
        /// <param name="Error">Messaggio di errore</param>
        /// <returns></returns>
        public static bool CheckTable(ref string Error)
        {
            try
            {
                using SqlConnection cn = new SqlConnection(DecodeConnStr(CarGestEntities.CarGestConnString));
                string query;
                cn.Open();
                // The connection is opened before the script is read, so an unreachable server is
                // reported even when the script is missing.
                query = CarGestEntities.ReadFromSQLFile("check_tables.sql", ref Error);
                // An empty result means the script could not be loaded; for a missing or
                // unreadable file Error was already set, but an existing empty file returns ""
                // with Error left unchanged.
                if (query == "") return false;
                SqlClientUtility.ExecuteSql(cn, query);
                cn.Close();
                return true;
            }
            catch (SqlException SqlEx)
            {
                Error = SqlEx.Message;
                return false;
            }
            catch (Exception Ex)
            {
                Error = Ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Esegue la creazione del user "Admin" se manca.
        /// </summary>
        /// <param name="Error">Messaggio di errore</param>
        /// <returns></returns>
        public static bool CheckUser(ref string Error)
        {
            try
            {
                using SqlConnection cn = new SqlConnection(DecodeConnStr(CarGestEntities.MasterAdminConnString));
                string query;
                cn.Open();
                // Runs on the server-level connection, because logins are created outside the
                // application database.
                query = CarGestEntities.ReadFromSQLFile("create_user.sql", ref Error);
                if (query == "") return false;
                SqlClientUtility.ExecuteSql(cn, query);
                cn.Close();
                return true;
            }
            catch (SqlException SqlEx)
            {
                Error = SqlEx.Message;
                return false;
            }
            catch (Exception Ex)
            {
                Error = Ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Esegue la verifica della presenza delle associazioni tra CarGest_User e CommesseUser
        /// </summary>
        /// <param name="Error">Messaggio di errore</param>
        /// <returns></returns>
        public static bool CheckDataReaderUser(ref string Error)
        {
            try
            {
                string strSrv = "", strDB = "", strUID = "", strPWD = "";
                string query;
                // Decodes the Commesse user connection string and extracts its user and password,
                // which become the credentials written into the script.
                CarGestEntities.GetConnStringInformation(CarGestEntities.CommesseUserConnString, ref strSrv, ref strDB, ref strUID, ref strPWD);
                using SqlConnection cn = new SqlConnection(DecodeConnStr(CarGestEntities.MasterAdminConnString));
                cn.Open();
                query = CarGestEntities.ReadFromSQLFile("check_datareader_user.sql", ref Error);
                if (query == "") return false;
                // Plain text replacement: every occurrence of each placeholder token is replaced
                // verbatim by the extracted value.
                query = query.Replace("USERNAMEOLTRE3D", strUID);
                query = query.Replace("PASSWORDOLTRE3D", strPWD);
                SqlClientUtility.ExecuteSql(cn, query);
                cn.Close();
                return true;
            }
            catch (SqlException SqlEx)
            {
                Error = SqlEx.Message;
                return false;
            }
            catch (Exception Ex)
            {
                Error = Ex.Message;
                return false;
            }
        }
        #endregion

        #region Import and initialize
        /// <summary>
        /// Creazione del database
        /// </summary>
        /// <param name="Error">Eventuale stringa di errore</param>
        /// <returns></returns>
        public static bool CreateDBCarGest(ref string Error)
        {
            try
            {
                using SqlConnection cn = new SqlConnection(DecodeConnStr(CarGestEntities.MasterAdminConnString));
                cn.Open();
                // Runs on the server-level connection because the application database does not
                // exist yet.
                string query = CarGestEntities.ReadFromSQLFile("create_db.sql", ref Error);
                if (query == "") return false;
                SqlClientUtility.ExecuteSql(cn, query);
                cn.Close();
                return true;
            }
            catch (SqlException SqlEx)
            {
                Error = SqlEx.Message;
                return false;
            }
            catch (Exception Ex)
            {
                Error = Ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Creazione del user
        /// </summary>
        /// <param name="Error">Eventuale stringa di errore</param>
        /// <returns></returns>
        public static bool CreateDBUser(ref string Error)
        {
            try
            {
                using SqlConnection cn = new SqlConnection(DecodeConnStr(CarGestEntities.MasterAdminConnString));
                cn.Open();
                // Runs the same create_user.sql script as CheckUser, on the same connection.
                string query = CarGestEntities.ReadFromSQLFile("create_user.sql", ref Error);
                if (query == "") return false;
                SqlClientUtility.ExecuteSql(cn, query);
                cn.Close();
                return true;
            }
            catch (SqlException SqlEx)
            {
                Error = SqlEx.Message;
                return false;
            }
            catch (Exception Ex)
            {
                Error = Ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Esegue l'importazione IN BLOCCO delle tabelle necessarie all'applicazione
        /// </summary>
        /// <param name="Error">Eventuale stringa di errore</param>
        /// <returns></returns>
        public static bool InitDBCarGest(ref string Error)
        {
            try
            {
                using SqlConnection cn = new SqlConnection(DecodeConnStr(CarGestEntities.CarGestConnString));

                cn.Open();
                // Both scripts run on one connection without a transaction, in order; if the
                // second cannot be loaded or fails, the effects of the first remain.
                string query = CarGestEntities.ReadFromSQLFile("Init_DB_COMPLETO.sql", ref Error);
                if (query == "") return false;
                SqlClientUtility.ExecuteSql(cn, query);
                // Runs only if Init_DB_COMPLETO.sql loaded and executed without throwing.
                query = CarGestEntities.ReadFromSQLFile("Init_Calendario.sql", ref Error);
                if (query == "") return false;
                SqlClientUtility.ExecuteSql(cn, query);
                cn.Close();
                return true;
            }
            catch (SqlException SqlEx)
            {
                Error = SqlEx.Message;
                return false;
            }
            catch (Exception Ex)
            {
                Error = Ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Legge il contenuto del file specificato e lo restituisce
        /// </summary>
        /// <param name="SqlFileName">Nome del file SQL</param>
        /// <param name="Error">Eventuale stringa di errore</param>
        /// <returns></returns>
        public static string ReadFromSQLFile(string SqlFileName, ref string Error)
        {
            // Both guards return "" without touching Error, so callers see false with Error
            // unchanged.
            if (SqlFileName == "") return "";
            // Case-sensitive check: "x.SQL" is rejected, while any name containing ".sql" anywhere
            // passes.
            if (!SqlFileName.Contains(".sql")) return "";
            StringBuilder FilePath = new StringBuilder();

            try
            {
                // Scripts are looked up under a Batch_SQL folder of the application directory,
                // e.g. App.Dir "C:\App" and "create_db.sql" give "C:\App\Batch_SQL\create_db.sql".
                FilePath.Append(App.Dir);
                FilePath.Append(@"\Batch_SQL\");
                FilePath.Append(SqlFileName);
                // A missing file sets Error to the file-not-found text followed by the full path
                // in double quotes.
                if (!File.Exists(FilePath.ToString()))
                {
                    StringBuilder str = new StringBuilder();
                    str.Append(App.FileNotExistsErr);
                    str.Append("\"");
                    str.Append(FilePath.ToString());
                    str.Append("\"");
                    Error = str.ToString();
                    return "";
                }
                else return File.ReadAllText(FilePath.ToString());
            }
            catch (SqlException)
            {
                StringBuilder str = new StringBuilder();
                str.Append(App.FileReadErr);
                str.Append("\"");
                str.Append(FilePath.ToString());
                str.Append("\"");
                Error = str.ToString();
                return "";
            }
            catch (Exception)
            {
                // Read failures such as access denied land here and set Error to the read-error
                // text followed by the quoted path.
                StringBuilder str = new StringBuilder();
                str.Append(App.FileReadErr);
                str.Append("\"");
                str.Append(FilePath.ToString());
                str.Append("\"");
                Error = str.ToString();
                return "";
            }
        }
        #endregion

        #region Update Commesse e applicazione filtri
        /// <summary>
        /// Aggiorna le tabelle di CarGest con i dati contenuti in Commesse
        /// </summary>
        /// <returns></returns>
        public static bool UpdateCommesse()
        {
            // Unlike the other helpers, failures here are shown to the user in message boxes
            // instead of being returned through a ref argument.
            try
            {
                string Error = "";

                // Preparation must succeed before the import is attempted.
                if (!CarGestEntities.PrepareCarGestForImport(ref Error))
                {
                    // Shows the specific error first, then a general message naming the failed
                    // step.
                    MessageBox.Show(Error, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    MessageBox.Show(App.PrepareDBCarGestForImportErr, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
                else
                {
                    // ImportCommesse does not catch its own connection or script-loading
                    // exceptions; they reach the catch blocks below.
                    if (!CarGestEntities.ImportCommesse(ref Error))
                    {
                        MessageBox.Show(Error, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                        MessageBox.Show(App.ImportDataFromCommesseErr, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning); 
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (SqlException SqlEx)
            {
                MessageBox.Show(SqlEx.Message, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
            catch (Exception Ex)
            {
                MessageBox.Show(Ex.Message, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return false;
            }
        }
        /// <summary>
        /// Prepara CarGest per l'import
        /// </summary>
        /// <param name="Error">Eventuale stringa di errore</param>
        /// <returns></returns>
        private static bool PrepareCarGestForImport(ref string Error)
        {
            try
            {
                using SqlConnection cn = new SqlConnection(DecodeConnStr(CarGestEntities.CommesseConnString));
                cn.Open();
                // Run against the Commesse connection; ApplyFilter runs the same preparation
                // before each filter.
                string query = CarGestEntities.ReadFromSQLFile("TabelleImportazione.sql", ref Error);
                if (query == "") return false;
                SqlClientUtility.ExecuteSql(cn, query);
                cn.Close();
                return true;
            }
            catch (SqlException SqlEx)
            {
                Error = SqlEx.Message;
                return false;
            }
            catch (Exception Ex)
            {
                Error = Ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Importa IN BLOCCO i dati da Commesse
        /// </summary>
        /// <param name="Error">Stringa di Error</param>
        /// <returns></returns>
        private static bool ImportCommesse(ref string Error)
        {
            using SqlConnection cn = new SqlConnection(DecodeConnStr(CarGestEntities.CommesseConnString));
            // Opening the connection and reading the script happen outside the try, so their
            // exceptions propagate to the caller.
            cn.Open();
            SqlCommand command = new SqlCommand();
            using SqlTransaction sqlTransaction = cn.BeginTransaction(IsolationLevel.ReadCommitted);

            command.Connection = cn;
            command.Transaction = sqlTransaction;
            // comando che scarica i dati da commesse
            string q = CarGestEntities.ReadFromSQLFile(@"filtro_anni.sql", ref Error);
            // Returning here disposes the still uncommitted transaction, which rolls it back;
            // nothing has been executed yet.
            if (q == "") return false;
            command.CommandText = q;
            // The script may run long, so the timeout is raised to 600 seconds (10 minutes).
            command.CommandTimeout = 600;
            try
            {
                // The whole script runs inside one ReadCommitted transaction, so its changes
                // become visible only after Commit.
                command.ExecuteNonQuery();
                // applica le modifiche ai database
                sqlTransaction.Commit();
                // Restores the default command timeout after the commit.
                command.ResetCommandTimeout();
                cn.Close();
                return true;
            }
            catch (Exception excep)
            {
                // A rollback failure is caught here so that the original exception is still
                // reported.
                try
                {
                    sqlTransaction.Rollback();
                }
                catch (SqlException sqlEx)
                {
                    // Transaction.Connection is null once the transaction is no longer usable, so
                    // this message is built only while the connection is still attached.
                    if (sqlTransaction.Connection != null)
                    {
                        StringBuilder strB = new StringBuilder();
                        strB.Append(App.ExceptionErr);
                        strB.Append(sqlEx.GetType());
                        strB.Append(App.RollbackErr);
                        Error = strB.ToString();
                    }
                }
                // Error ends holding the message of the exception that stopped execution.
                Error = excep.Message;
                return false;
            }
        }
        /// <summary>
        /// Applica il filtro all'importazione
        /// </summary>
        /// <param name="FileName">Nome del file contenente la funzione di filtro</param>
        /// <param name="Error">Eventuale stringa di errore</param>
        /// <returns></returns>
        public static bool ApplyFilter(string FileName, ref string Error)
        {
            try
            {
                // The query variable first serves as the error buffer for the preparation step;
                // its message goes to message boxes, not to Error.
                string query = "";

                // Every filter application reruns the preparation script before the filter script.
                if (!CarGestEntities.PrepareCarGestForImport(ref query))
                {
                    MessageBox.Show(query, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    MessageBox.Show(App.PrepareDBCarGestForImportErr, App.WndTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }

                // The file name is given without an extension, e.g. "filtro_anni" becomes
                // "filtro_anni.sql"; a name already ending in ".sql" becomes "x.sql.sql".
                StringBuilder strB = new StringBuilder();
                strB.Append(FileName);
                strB.Append(".sql");
                using SqlConnection cn = new SqlConnection(DecodeConnStr(CarGestEntities.CommesseConnString));
                cn.Open();
                query = CarGestEntities.ReadFromSQLFile(strB.ToString(), ref Error);
                // Errors from the filter step are returned through Error, not shown, unlike the
                // preparation errors above.
                if (query == "") return false;
                SqlClientUtility.ExecuteSql(cn, query);
                cn.Close();
                return true;
            }
            catch (SqlException SqlEx)
            {
                Error = SqlEx.Message;
                return false;
            }
            catch (Exception Ex)
            {
                Error = Ex.Message;
                return false;
            }
        }
        #endregion

        #region Drop Function
        /// <summary>
        /// Elimina una funzione dal database
        /// </summary>
        /// <param name="FuncName">Nome della funzione</param>
        /// <param name="Error">Eventuale stringa di errore</param>
        /// <returns></returns>
        public static bool DropFunction(string FuncName, ref string Error)
        {
            try
            {
                using SqlConnection cn = new SqlConnection(DecodeConnStr(CarGestEntities.CarGestConnString));
                SqlCommand cmd = new SqlCommand();
                cn.Open();
                cmd.Connection = cn;
                // Verifica se esiste la funzione da cancellare
                StringBuilder strQuery = new StringBuilder();
                // Type 'FN' matches only scalar functions; when no such object exists nothing is
                // dropped and the method still returns true.
                strQuery.Append("IF EXISTS (SELECT name FROM sysobjects WHERE name = @FuncName AND type = 'FN')");
                // The name reaches the DROP only through QUOTENAME, which wraps it in brackets,
                // e.g. "fn_x" becomes "[fn_x]", and no schema is given.
                strQuery.Append("BEGIN DECLARE @DropSql nvarchar(max) = N'DROP FUNCTION ' + QUOTENAME(@FuncName); EXEC (@DropSql) END");
                cmd.CommandText = strQuery.ToString();
                // A null name is sent as DBNull, which matches no row, so the call succeeds
                // without dropping anything.
                cmd.Parameters.AddWithValue("@FuncName", (object)FuncName ?? DBNull.Value);
                cmd.ExecuteNonQuery();
                cn.Close();
                // true means the statement ran, not that a function was found and dropped.
                return true;
            }
            catch (SqlException SqlEx)
            {
                Error = SqlEx.Message;
                return false;
            }
            catch (Exception Ex)
            {
                Error = Ex.Message;
                return false;
            }
        }
        #endregion
    }
}
