namespace UsProtection
{
    using System;

    public partial class ManProtectionBoostrap
    {
        // Methods
        /// <summary>
        /// Creates and reads the sentinel that ForceProtectionType names: 1 the SuperPro dongle,
        /// 2 the software sentinel, 0 the dongle when one answers with its id and otherwise the
        /// software sentinel. The software sentinel's licences come from the sentinel service, so
        /// only with it sentinelServerCheck is 1.
        /// </summary>
        private void Boostrap()
        {
            int forceProtectionType = this.ReadForceProtectionType();
            if (forceProtectionType != 2)
            {
                ManSuperProSentinel hardware = ManSuperProSentinel.getInstance();
                hardware.read();
                if ((forceProtectionType == 1) || (hardware.getId() != 0))
                {
                    this.protectionType = 1;
                    this.Sentinel = hardware;
                    this.sentinelServerCheck = 0;
                    return;
                }
                hardware.Dispose();
            }
            UsManSoftwareSentinel software = new UsManSoftwareSentinel();
            software.read();
            this.protectionType = 2;
            this.Sentinel = software;
            this.sentinelServerCheck = 1;
        }
    }
}
