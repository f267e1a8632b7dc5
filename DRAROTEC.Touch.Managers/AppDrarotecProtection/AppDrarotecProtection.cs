using System.Text;
using DRAROTEC.License;
using DRAROTEC.Touch.SafeNetSuperPro;

namespace DRAROTEC.Touch.Managers.AppDrarotecProtection
{
    /// <summary>
    /// The licence check of TouchFlow: the SuperPro key, the software key granted by the licence
    /// service, or the key first and the service when no suitable key is found (mixed). After
    /// DoProtV2 the program may run only when FoundKeyIdonea is set; otherwise ErrorMessage says
    /// why.
    /// </summary>
    public class AppDrarotecProtection
    {
        /// <summary>
        /// The kinds of protection (the terminal's ProtectionType).
        /// </summary>
        public const int PROTECTION_SUPERPRO = 0;
        public const int PROTECTION_SOFTWARE = 1;
        public const int PROTECTION_MIXED = 2;

        private static readonly AppDrarotecProtection m_Instance = new AppDrarotecProtection();

        private int m_iProtectionType;
        private string m_strProduct;
        private string m_strSentinelHostName;
        private uint m_iNumTouchConnected;

        private AppDrarotecProtection()
        {
        }

        public static AppDrarotecProtection Instance => m_Instance;

        public bool IsSuperProProtection => m_iProtectionType == PROTECTION_SUPERPRO;

        public bool IsMixedProtection => m_iProtectionType == PROTECTION_MIXED;

        /// <summary>
        /// A key (SuperPro or software) with a licence in force was found.
        /// </summary>
        public bool FoundKeyIdonea { get; private set; }

        /// <summary>
        /// The licence service granted the licence: it must be given back at exit.
        /// </summary>
        public bool SoftKeyIdonea { get; private set; }

        /// <summary>
        /// The key found, or the service, has no licence of the product in force.
        /// </summary>
        public bool LicenzaNonDisponibile { get; private set; }

        /// <summary>
        /// More touch terminals are connected than the key allows.
        /// </summary>
        public bool LicenzeConsumate { get; private set; }

        public bool IsModuloCinqueStelleAttivo { get; private set; }

        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>
        /// The host whose SuperPro key answered in the last check, null when none did.
        /// </summary>
        public string FoundSentinelHostName { get; private set; }

        public string LogSuperPro => HandleSuperpro.Instance.Log;

        /// <summary>
        /// Sets what the next DoProtV2 checks: iProtectionType is one of the PROTECTION_* values;
        /// iNumTouchConnected, when not 0, is checked against the key's number of terminals.
        /// </summary>
        public void Setup(int iProtectionType, HandleSuperpro.SuperProProtectionStrategies strategy, string strProduct, bool bLogSuperPro, string strSentinelHostName, uint iNumTouchConnected)
        {
            m_iProtectionType = iProtectionType;
            m_strProduct = strProduct;
            m_strSentinelHostName = strSentinelHostName;
            m_iNumTouchConnected = iNumTouchConnected;
            HandleSuperpro.Instance.Setup(strategy, bLogSuperPro);
        }

        /// <summary>
        /// Checks the licence; strPartitaIva identifies the licence holder to the service.
        /// </summary>
        public void DoProtV2(string strPartitaIva)
        {
            FoundKeyIdonea = SoftKeyIdonea = LicenzaNonDisponibile = LicenzeConsumate = false;
            FoundSentinelHostName = null;
            StringBuilder sbErr = new StringBuilder();
            if (IsSuperProProtection || IsMixedProtection)
            {
                FoundKeyIdonea = CheckSuperPro(sbErr);
            }
            if (!FoundKeyIdonea && !IsSuperProProtection)
            {
                SoftKeyIdonea = FoundKeyIdonea = SoftwareProtection.Instance.Subscribe(ProductsIds.TOUCHFLOW_PRODUCT_ID, strPartitaIva);
                if (!SoftKeyIdonea)
                {
                    LicenzaNonDisponibile = true;
                    sbErr.AppendFormat("Il servizio licenze non ha concesso la licenza di {0} (codice {1}).", m_strProduct, SoftwareProtection.Instance.LastResult).AppendLine();
                }
            }
            IsModuloCinqueStelleAttivo = FoundKeyIdonea && LicenseController.CinquestelleEnabled();
            ErrorMessage = FoundKeyIdonea ? string.Empty : sbErr.ToString().Trim();
        }

        /// <summary>
        /// Gives the software licence back to the service; ErrorMessage tells a refusal.
        /// </summary>
        public void UnsubscribeSoftKeyProtection()
        {
            ErrorMessage = string.Empty;
            if (!SoftwareProtection.Instance.Unsubscribe(ProductsIds.TOUCHFLOW_PRODUCT_ID))
            {
                ErrorMessage = string.Format("Il servizio licenze non ha ripreso la licenza di {0} (codice {1}).", m_strProduct, SoftwareProtection.Instance.LastResult);
            }
            SoftKeyIdonea = false;
        }

        /// <summary>
        /// The id of the licence in use: the software sentinel's or the SuperPro key's; 0 for none.
        /// </summary>
        public int GetLicenseId()
        {
            return SoftKeyIdonea ? SoftwareProtection.Instance.SentinelId : HandleSuperpro.Instance.KeyId;
        }

        private bool CheckSuperPro(StringBuilder sbErr)
        {
            HandleSuperpro superpro = HandleSuperpro.Instance;
            if (!superpro.FindKey(m_strSentinelHostName))
            {
                sbErr.Append("Chiave di protezione SuperPro non trovata su questo computer");
                if (!m_strSentinelHostName.IsEmpty())
                {
                    sbErr.Append(" né sul server ").Append(m_strSentinelHostName);
                }
                sbErr.Append('.').AppendLine();
                return false;
            }
            FoundSentinelHostName = superpro.FoundHostName;
            if (!superpro.IsLicenseInForce(ProductsIds.TOUCHFLOW_PRODUCT_ID))
            {
                LicenzaNonDisponibile = true;
                sbErr.AppendFormat("La chiave di protezione n. {0} non ha una licenza valida di {1}.", superpro.KeyId, m_strProduct).AppendLine();
                return false;
            }
            ushort wTouchNumber = 0;
            if (m_iNumTouchConnected > 0 && (!superpro.ReadTouchNumber(ref wTouchNumber) || m_iNumTouchConnected > wTouchNumber))
            {
                LicenzeConsumate = true;
                sbErr.AppendFormat("Tutte le licenze di {0} sono in uso: {1} terminali collegati, {2} licenze sulla chiave.", m_strProduct, m_iNumTouchConnected, wTouchNumber).AppendLine();
                return false;
            }
            return true;
        }
    }
}
