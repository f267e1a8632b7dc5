/*
 * Declares the contract that every license reader implements. It has per-product queries keyed by
 * an integer product id, two read overloads (one of them takes a host name), and subscribe and
 * unsubscribe calls that return integer codes.
 */
namespace UsProtection
{
    using System;

    public interface IManSentinel
    {
        // Methods
        int getId();
        ManProductLicense getLicense(int ProductId);
        DateTime getLastRun();
        uint getModules(int ProductId);
        bool licenseDisabled(int ProductId);
        bool licenseExists(int ProductId);
        bool licenseExpired(int ProductId);
        bool licenseReadOnly(int ProductId);
        bool moduleExists(int ProductId, int ModuleId);
        void read();
        void read(string sHostName);
        int SubscribeLicense(int productId, string fiscalId);
        int UnsubscribeLicense(int productId);
    }
}
