/*
 * Keeps one process-wide object that records a protection type byte, the sentinel and a
 * server-check count. getInstance creates the object lazily. The static helpers
 * HardwareProtection, SoftwareProtection and getInstanceSentinel each call getInstance(true), so
 * whichever of them runs first creates the object and calls Boostrap on it. Dispose releases the
 * sentinel only when the sentinel's concrete type implements IDisposable.
 */
namespace UsProtection
{
    using System;
    using System.Configuration;

    public partial class ManProtectionBoostrap : IDisposable
    {
        // Fields
        private byte protectionType;
        /// <summary>
        /// Typed as IManSentinel, so callers reach the concrete reader only through that contract.
        /// It stays null until something assigns it.
        /// </summary>
        private IManSentinel Sentinel;
        private static ManProtectionBoostrap instance;
        /// <summary>
        /// Starts at 0 and is only read here, through getSentinelServerCheck.
        /// </summary>
        private int sentinelServerCheck;

        // Methods
        static ManProtectionBoostrap()
        {
        }

        private ManProtectionBoostrap()
        {
            // A type of 0 makes both Hardware() and Software() return false until the type is
            // changed.
            this.protectionType = 0;
            this.Sentinel = null;
            this.sentinelServerCheck = 0;
        }

        private void DisposeSentinel()
        {
            // IManSentinel does not extend IDisposable, so the cast checks whether this particular
            // reader needs releasing. A null Sentinel also fails the check, which makes disposal a
            // no-op.
            if (this.Sentinel as IDisposable != null)
            {
                IDisposable disposable = this.Sentinel as IDisposable;
                disposable.Dispose();
            }
        }

        private int ReadForceProtectionType()
        {
            int key;
            // Returns the ForceProtectionType setting only when it parses as 0, 1 or 2. For
            // example, "2" gives 2, while "7", "abc" or a missing key each give 0.
            KeyValueConfigurationCollection settings = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings;
            if (settings["ForceProtectionType"] == null)
            {
                return 0;
            }
            else if (!int.TryParse(settings["ForceProtectionType"].Value, out key))
            {
                return 0;
            }
            else
            {
                switch (key)
                {
                    case 0:
                    case 1:
                    case 2:
                    {
                        return key;
                    }
                }
                return 0;
            }
        }

        public static ManProtectionBoostrap getInstance(bool bDoBoostrap)
        {
            // The object is created once only. A first call with false leaves an object that later
            // getInstance(true) calls return without ever running Boostrap.
            if (ManProtectionBoostrap.instance == null)
            {
                ManProtectionBoostrap.instance = new ManProtectionBoostrap();
                if (bDoBoostrap)
                {
                    ManProtectionBoostrap.instance.Boostrap();
                }
            }
            return ManProtectionBoostrap.instance;
        }

        /// <summary>
        /// Does nothing, so the object and its sentinel stay alive. Dispose is the only shown path
        /// that releases the sentinel.
        /// </summary>
        public static void freeInstance()
        {
        }

        public static bool HardwareProtection()
        {
            // Calling this may create and bootstrap the object as a side effect. Type 1 is the
            // value that Hardware() also reports as hardware.
            return (ManProtectionBoostrap.getInstance(true).protectionType == 1);
        }

        public bool Hardware()
        {
            return (this.protectionType == 1);
        }

        public IManSentinel getSentinel()
        {
            return this.Sentinel;
        }

        public static ManProtectionBoostrap getInstance()
        {
            return ManProtectionBoostrap.getInstance(true);
        }

        public int getSentinelServerCheck()
        {
            return this.sentinelServerCheck;
        }

        public static IManSentinel getInstanceSentinel()
        {
            return ManProtectionBoostrap.getInstance(true).Sentinel;
        }

        /// <summary>
        /// Only the disposing path releases the sentinel. A call with false changes nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DisposeSentinel();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public static bool SoftwareProtection()
        {
            return (ManProtectionBoostrap.getInstance(true).protectionType == 2);
        }

        public bool Software()
        {
            return (this.protectionType == 2);
        }
    }
}
