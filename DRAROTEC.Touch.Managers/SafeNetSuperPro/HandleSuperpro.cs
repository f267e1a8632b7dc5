using System;
using System.Text;
using DRAROTEC.License;
using UsProtection;

namespace DRAROTEC.Touch.SafeNetSuperPro
{
    /// <summary>
    /// The SafeNet SuperPro key of the touch programs, read through UsProtection's SuperPro
    /// sentinel: on this machine or on the key server (Sentinel protection server) named.
    /// </summary>
    public class HandleSuperpro
    {
        /// <summary>
        /// Where the key's licences are taken from.
        /// </summary>
        public enum SuperProProtectionStrategies
        {
            IHaveLicenseFileLocally
        }

        private static readonly HandleSuperpro m_Instance = new HandleSuperpro();

        private readonly ManSuperProSentinel m_Sentinel = ManSuperProSentinel.getInstance();

        private SuperProProtectionStrategies m_Strategy;

        private StringBuilder m_sbLog;

        private HandleSuperpro()
        {
        }

        public static HandleSuperpro Instance => m_Instance;

        public bool UseSuperProLocalLocation => m_Strategy == SuperProProtectionStrategies.IHaveLicenseFileLocally;

        /// <summary>
        /// Id (serial number) of the key last found; 0 when none was found.
        /// </summary>
        public int KeyId { get; private set; }

        /// <summary>
        /// The host whose key answered, null when none did.
        /// </summary>
        public string FoundHostName { get; private set; }

        /// <summary>
        /// The steps of the last search, when Setup asked for a log; otherwise "".
        /// </summary>
        public string Log => m_sbLog == null ? string.Empty : m_sbLog.ToString();

        public void Setup(SuperProProtectionStrategies strategy, bool bLog)
        {
            m_Strategy = strategy;
            m_sbLog = bLog ? new StringBuilder() : null;
        }

        /// <summary>
        /// Looks for the key on this machine, then on strHostName when one is given. Returns
        /// whether a key answered.
        /// </summary>
        public bool FindKey(string strHostName)
        {
            KeyId = 0;
            FoundHostName = null;
            m_Sentinel.read();
            KeyId = m_Sentinel.getId();
            WriteLog("Chiave SuperPro su questo computer: " + (KeyId != 0 ? "trovata, n. " + KeyId : "non trovata"));
            if (KeyId != 0)
            {
                FoundHostName = Environment.MachineName;
                return true;
            }
            if (!strHostName.IsEmpty())
            {
                m_Sentinel.read(strHostName);
                KeyId = m_Sentinel.getId();
                WriteLog("Chiave SuperPro sul server " + strHostName + ": " + (KeyId != 0 ? "trovata, n. " + KeyId : "non trovata"));
                if (KeyId != 0)
                {
                    FoundHostName = strHostName;
                }
            }
            return KeyId != 0;
        }

        /// <summary>
        /// Whether the key found holds a licence in force of the product.
        /// </summary>
        public bool IsLicenseInForce(int iProductId)
        {
            bool bInForce = m_Sentinel.licenseExists(iProductId) && !m_Sentinel.licenseExpired(iProductId) && !m_Sentinel.licenseDisabled(iProductId);
            WriteLog("Licenza del prodotto " + iProductId + ": " + (bInForce ? "valida" : "assente, scaduta o disattivata"));
            return bInForce;
        }

        /// <summary>
        /// Number of touch terminals the key allows, read from its cell; false when unreadable.
        /// </summary>
        public bool ReadTouchNumber(ref ushort wTouchNumber)
        {
            bool bOK = LicenseController.ReadTouchNumber(ref wTouchNumber);
            WriteLog("Numero di terminali touch sulla chiave: " + (bOK ? wTouchNumber.ToString() : "non leggibile"));
            return bOK;
        }

        private void WriteLog(string strLine)
        {
            if (m_sbLog != null)
            {
                m_sbLog.AppendFormat("{0:HH:mm:ss} {1}", DateTime.Now, strLine).AppendLine();
            }
        }
    }
}
