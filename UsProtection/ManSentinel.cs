/*
 * Abstract base that satisfies IManSentinel by redeclaring every member as abstract. The SuperPro
 * and software readers derive from it, so each of them must supply every query, both read
 * overloads, and the subscribe and unsubscribe calls.
 */
namespace UsProtection
{
    using System;

    public abstract class ManSentinel : IManSentinel
    {
        // Methods
        public ManSentinel()
        {
        }

        public abstract int getId();
        public abstract ManProductLicense getLicense(int ProductId);
        public abstract DateTime getLastRun();
        public abstract uint getModules(int ProductId);
        public abstract bool licenseDisabled(int ProductId);
        public abstract bool licenseExists(int ProductId);
        public abstract bool licenseExpired(int ProductId);
        public abstract bool licenseReadOnly(int ProductId);
        public abstract bool moduleExists(int ProductId, int ModuleId);
        public abstract void read();
        public abstract void read(string sHostName);
        public abstract int SubscribeLicense(int productId, string fiscalId);
        public abstract int UnsubscribeLicense(int productId);
    }
}
