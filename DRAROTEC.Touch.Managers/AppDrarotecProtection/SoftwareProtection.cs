using UsProtection;

namespace DRAROTEC.Touch.Managers.AppDrarotecProtection
{
    /// <summary>
    /// The software key: the licence that the sentinel licence service grants to this machine,
    /// subscribed at start and given back at exit (UsProtection's software sentinel).
    /// </summary>
    public class SoftwareProtection
    {
        private static readonly SoftwareProtection m_Instance = new SoftwareProtection();

        private readonly UsManSoftwareSentinel m_Sentinel = new UsManSoftwareSentinel();

        private SoftwareProtection()
        {
        }

        public static SoftwareProtection Instance => m_Instance;

        /// <summary>
        /// The answer of the last request to the service: 0 granted, otherwise its refusal code.
        /// </summary>
        public int LastResult { get; private set; }

        /// <summary>
        /// The last request was refused: the program must not run on this licence.
        /// </summary>
        public bool IsErroreBloccante => LastResult != 0;

        public int SentinelId => m_Sentinel.getId();

        /// <summary>
        /// Asks the service for the product's licence for the holder of the VAT/fiscal number.
        /// </summary>
        public bool Subscribe(int iProductId, string strFiscalId)
        {
            LastResult = m_Sentinel.SubscribeLicense(iProductId, strFiscalId);
            return LastResult == 0;
        }

        public bool Unsubscribe(int iProductId)
        {
            LastResult = m_Sentinel.UnsubscribeLicense(iProductId);
            return LastResult == 0;
        }
    }
}
