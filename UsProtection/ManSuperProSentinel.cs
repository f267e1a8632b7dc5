/*
 * Reader backed by a native SuperPro object that is held through an unmanaged pointer. getInstance
 * builds a new reader on each call rather than sharing one, and Dispose frees the native object
 * through ReleaseSentinel.
 */
namespace UsProtection
{
    using System;

    public partial class ManSuperProSentinel : ManSentinel, IDisposable
    {
        // Fields
        private unsafe SuperProSentinel* sentinel;

        // Methods
        public static ManSuperProSentinel getInstance()
        {
            return new ManSuperProSentinel();
        }

        public override int UnsubscribeLicense(int productId)
        {
            // Unsubscribing has no effect for this reader and always reports 0.
            return 0;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseSentinel();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
