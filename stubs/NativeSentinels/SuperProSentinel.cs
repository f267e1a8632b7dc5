// Stand-in for the native SuperProSentinel (the SafeNet SuperPro dongle read by UsProtection): no
// dongle is attached here, so read() finds no key and the sentinel holds no licence.
using System;

public unsafe struct SuperProSentinel
{
    /// <summary>
    /// Looks for the dongle on this machine: none is attached, nothing is read.
    /// </summary>
    public void read()
    {
    }

    /// <summary>
    /// Looks for the dongle on the key server sHostName: none answers, nothing is read.
    /// </summary>
    public void read(string sHostName)
    {
    }

    // With no key there is no serial number, no licence record and no run recorded.
    public int getId() { return 0; }
    public void* getLicense(int ProductId) { return null; }
    public DateTime getLastRun() { return DateTime.MinValue; }
    public uint getModules(int ProductId) { return 0; }
    public bool licenseExists(int ProductId) { return false; }
    // A licence the key does not hold is not in force: expired and disabled.
    public bool licenseExpired(int ProductId) { return true; }
    public bool licenseDisabled(int ProductId) { return true; }
    public bool licenseReadOnly(int ProductId) { return false; }
    public bool moduleExists(int ProductId, int ModuleId) { return false; }
}
