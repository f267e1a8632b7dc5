using UsSSClientLibrary;

namespace DRAROTEC.Touch.Managers.AppDrarotecProtection
{
    /// <summary>
    /// Requests to the sentinel licence service through its client (UsSSClientLibrary). Each
    /// returns whether the service accepted it.
    /// </summary>
    public static class UsSSLicenseServiceClientUtility
    {
        public static bool SendClientInformations(int iClientType, long iSoftwareVersion, int iLicenseId, string strCompanyName, string strVatNumber, string strFiscalCode, string strMachineName, long iSqlEditionId, long iSqlEngineEdition, string strSqlMajorVersion, string strSqlMinorVersion, string strSqlVersion)
        {
            return UsSentinelServiceClientProxy.getDefaultSentinelService().SendClientInformations(iClientType, iSoftwareVersion, iLicenseId, strCompanyName, strVatNumber, strFiscalCode, strMachineName, iSqlEditionId, iSqlEngineEdition, strSqlMajorVersion, strSqlMinorVersion, strSqlVersion) == 0;
        }

        /// <summary>
        /// Brings the product's licence kept on this machine up to date from the service.
        /// </summary>
        public static bool doUpdateLicense(int iProductId)
        {
            return UsSentinelServiceClientProxy.getDefaultSentinelService().UpdateLicense(iProductId) == 0;
        }
    }
}
