// Stand-in for UsSSClientLibrary.UsSentinelServiceClientProxy, the client of the sentinel licence
// service (IUsSentinelService): no service is reachable here, so every request is refused.
namespace UsSSClientLibrary
{
    public class UsSentinelServiceClientProxy
    {
        /// <summary>
        /// The answer of a refused request: 102, one of the service codes that
        /// UsManSoftwareSentinel.SubscribeLicense hands on to its caller.
        /// </summary>
        public const int REFUSED = 102;

        private static readonly UsSentinelServiceClientProxy defaultService = new UsSentinelServiceClientProxy();

        private UsSentinelServiceClientProxy()
        {
        }

        public static UsSentinelServiceClientProxy getDefaultSentinelService()
        {
            return defaultService;
        }

        /// <summary>
        /// Asks the service for the licence of productId for the holder of fiscalId: refused.
        /// </summary>
        public int Subscribe(int productId, string fiscalId)
        {
            return REFUSED;
        }

        /// <summary>
        /// Gives the licence of productId back to the service: refused, none is held.
        /// </summary>
        public int Unsubscribe(int productId)
        {
            return REFUSED;
        }

        /// <summary>
        /// Sends the client's data (software version, licence, company, machine, SQL Server) to
        /// the service: refused.
        /// </summary>
        public int SendClientInformations(int clientType, long softwareVersion, int licenseId, string companyName, string vatNumber, string fiscalCode, string machineName, long sqlEditionId, long sqlEngineEdition, string sqlMajorVersion, string sqlMinorVersion, string sqlVersion)
        {
            return REFUSED;
        }

        /// <summary>
        /// Asks the service for the licence of productId as it stands there now: refused.
        /// </summary>
        public int UpdateLicense(int productId)
        {
            return REFUSED;
        }
    }
}
