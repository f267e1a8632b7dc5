// Stand-in for the native UsSoftwareSentinel (the software licence that the sentinel service
// grants to this machine): the service grants none here, so read() finds no licence.
using System;

public unsafe struct UsSoftwareSentinel
{
    /// <summary>
    /// Reads the licences granted to this machine: none was granted, nothing is read.
    /// </summary>
    public void read()
    {
    }

    /// <summary>
    /// Reads the licences kept on the server sHostName: none answers, nothing is read.
    /// </summary>
    public void read(string sHostName)
    {
    }

    // With no licence there is no sentinel id, no licence record and no run recorded.
    public int getId() { return 0; }
    public void* getLicense(int ProductId) { return null; }
    public DateTime getLastRun() { return DateTime.MinValue; }
    public uint getModules(int ProductId) { return 0; }
    public bool licenseExists(int ProductId) { return false; }
    // A licence not granted is not in force: expired and disabled.
    public bool licenseExpired(int ProductId) { return true; }
    public bool licenseDisabled(int ProductId) { return true; }
    public bool licenseReadOnly(int ProductId) { return false; }
    public bool moduleExists(int ProductId, int ModuleId) { return false; }
}
