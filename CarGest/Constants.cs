namespace CarGest
{
    /// <summary>
    /// Costanti dell'applicazione
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Chiave Xor con cui sono codificate le password SQL nel file .config (Enc=1).
        /// </summary>
        public const string ChiaveCodificaPwSql = "CarGest";

        /// <summary>
        /// Restituisce una riga se il database CarGest esiste nel server.
        /// </summary>
        public const string ExistDBQuery = "SELECT name FROM sys.databases WHERE name = N'CarGest'";
    }
}
