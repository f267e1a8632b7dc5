/*
 * Raised when a license is not found. It stores its message twice, so What() and Message return
 * the same text.
 */
namespace UsProtection
{
    using System;

    public class ManSentinelLicenseNotFoundException : Exception
    {
        // Fields
        private string m_sWhat;

        // Methods
        public ManSentinelLicenseNotFoundException(string SMessage) : base(SMessage)
        {
            this.m_sWhat = SMessage;
        }

        public string What()
        {
            return this.m_sWhat;
        }
    }
}
