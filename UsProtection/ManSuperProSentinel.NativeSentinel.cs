namespace UsProtection
{
    using System;
    using System.Runtime.InteropServices;

    public partial class ManSuperProSentinel
    {
        // Methods
        /// <summary>
        /// Creates the native SuperProSentinel; nothing is known of the licences until read() is called.
        /// </summary>
        public unsafe ManSuperProSentinel()
        {
            this.sentinel = (SuperProSentinel*) Marshal.AllocHGlobal(sizeof(SuperProSentinel));
            *this.sentinel = new SuperProSentinel();
        }

        /// <summary>
        /// Frees the native SuperProSentinel once; every call after that has no sentinel to ask.
        /// </summary>
        public unsafe void ReleaseSentinel()
        {
            if (this.sentinel != null)
            {
                Marshal.FreeHGlobal((IntPtr) this.sentinel);
                this.sentinel = null;
            }
        }

        public override unsafe int getId()
        {
            return this.sentinel->getId();
        }

        /// <summary>
        /// Throws ManSentinelLicenseNotFoundException when the sentinel holds no licence for the
        /// product.
        /// </summary>
        public override unsafe ManProductLicense getLicense(int ProductId)
        {
            ProductLicense* license = (ProductLicense*) this.sentinel->getLicense(ProductId);
            if (license == null)
            {
                throw new ManSentinelLicenseNotFoundException("Licenza non trovata per il prodotto " + ProductId + ".");
            }
            return new ManProductLicense(license);
        }

        public override unsafe DateTime getLastRun()
        {
            return this.sentinel->getLastRun();
        }

        public override unsafe uint getModules(int ProductId)
        {
            return this.sentinel->getModules(ProductId);
        }

        public override unsafe bool licenseDisabled(int ProductId)
        {
            return this.sentinel->licenseDisabled(ProductId);
        }

        public override unsafe bool licenseExists(int ProductId)
        {
            return this.sentinel->licenseExists(ProductId);
        }

        public override unsafe bool licenseExpired(int ProductId)
        {
            return this.sentinel->licenseExpired(ProductId);
        }

        public override unsafe bool licenseReadOnly(int ProductId)
        {
            return this.sentinel->licenseReadOnly(ProductId);
        }

        public override unsafe bool moduleExists(int ProductId, int ModuleId)
        {
            return this.sentinel->moduleExists(ProductId, ModuleId);
        }

        public override unsafe void read()
        {
            this.sentinel->read();
        }

        public override unsafe void read(string sHostName)
        {
            this.sentinel->read(sHostName);
        }

        /// <summary>
        /// The dongle's licences are written on the key, not subscribed from the service: the
        /// answer is the one CheckLicenceDuration gives after a subscription, 0 only for a licence
        /// in force.
        /// </summary>
        public override int SubscribeLicense(int productId, string fiscalId)
        {
            if (!this.licenseExists(productId) || this.licenseExpired(productId))
            {
                return NativeModule.LICENCE_NOT_IN_FORCE;
            }
            return 0;
        }
    }
}
