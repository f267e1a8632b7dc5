// Stand-in for SuperProInterface.SuperproUtil, the SafeNet SuperPro dongle API: no SuperPro key is
// attached to this machine, so every cell read or write fails as with the key absent.
namespace SuperProInterface
{
    public static class SuperproUtil
    {
        /// <summary>
        /// Reads the cell at address of the key with developer id devId. No key is present:
        /// returns false and leaves value as it was.
        /// </summary>
        public static bool ReadCell(ushort devId, ushort address, ref ushort value)
        {
            return false;
        }

        /// <summary>
        /// Writes value in the cell at address with the write password. No key is present:
        /// nothing is written and false is returned.
        /// </summary>
        public static bool WriteCell(ushort devId, ushort writePassword, ushort address, ushort value)
        {
            return false;
        }
    }
}
