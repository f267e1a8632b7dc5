namespace UsProtection
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The managed holder of a native ProductLicense (36 bytes) as a sentinel returns it. It keeps
    /// its own copy and releases it only on an explicit Dispose.
    /// </summary>
    public class ManProductLicense : IDisposable
    {
        // Fields
        private unsafe ProductLicense* license;

        // Methods
        internal unsafe ManProductLicense(ProductLicense* source)
        {
            this.license = (ProductLicense*) Marshal.AllocHGlobal(sizeof(ProductLicense));
            *this.license = *source;
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (disposing && (this.license != null))
            {
                ProductLicense.Destroy(this.license);
                Marshal.FreeHGlobal((IntPtr) this.license);
                this.license = null;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
