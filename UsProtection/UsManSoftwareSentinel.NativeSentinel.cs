/*
 * Wraps a native UsSoftwareSentinel kept in unmanaged memory: the constructor allocates it, every
 * query forwards to it, and ReleaseSentinel frees it. The licence queries mean something only
 * after read() has filled the native sentinel; Boostrap constructs this class and calls read()
 * right away. getLicense hands back a ManProductLicense, which copies the native record into its
 * own allocation and frees it on Dispose.
 */
namespace UsProtection
{
    using System;
    using System.Runtime.InteropServices;

    public partial class UsManSoftwareSentinel
    {
        // Methods
        /// <summary>
        /// Creates the native UsSoftwareSentinel; nothing is known of the licences until read() is called.
        /// </summary>
        public unsafe UsManSoftwareSentinel()
        {
            // AllocHGlobal does not zero the block, so the next line writes a default struct into
            // it before any method runs on it.
            this.sentinel = (UsSoftwareSentinel*) Marshal.AllocHGlobal(sizeof(UsSoftwareSentinel));
            *this.sentinel = new UsSoftwareSentinel();
        }

        /// <summary>
        /// Frees the native UsSoftwareSentinel once; every call after that has no sentinel to ask.
        /// </summary>
        public unsafe void ReleaseSentinel()
        {
            // The null check turns a second ReleaseSentinel into a no-op instead of a second
            // FreeHGlobal on the same block.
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
            // The native call returns a null pointer when it holds no licence record for
            // ProductId.
            ProductLicense* license = (ProductLicense*) this.sentinel->getLicense(ProductId);
            if (license == null)
            {
                throw new ManSentinelLicenseNotFoundException("Licenza non trovata per il prodotto " + ProductId + ".");
            }
            // The copy made here is independent of the native record; the caller owns it and
            // should Dispose it.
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

        /// <summary>
        /// This must run before the licenseExists, licenseExpired and getLicense queries, which
        /// otherwise see no licences.
        /// </summary>
        public override unsafe void read()
        {
            this.sentinel->read();
        }

        public override unsafe void read(string sHostName)
        {
            this.sentinel->read(sHostName);
        }
    }
}
