/*
 * Software reader that holds a native sentinel pointer and sends subscribe and unsubscribe calls
 * to the default sentinel service client. A subscribe that succeeds goes on to a license-duration
 * check, and only listed error codes from the service reach the caller.
 */
namespace UsProtection
{
    using System;

    public partial class UsManSoftwareSentinel : ManSentinel, IDisposable
    {
        // Fields
        private unsafe UsSoftwareSentinel* sentinel;

        // Methods
        public override int SubscribeLicense(int productId, string fiscalId)
        {
            // The service reports success as 0.
            int result = UsSSClientLibrary.UsSentinelServiceClientProxy.getDefaultSentinelService().Subscribe(productId, fiscalId);
            if (result == 0)
            {
                // On success, the caller receives the result of the native duration check instead
                // of the service's 0.
                return NativeModule.CheckLicenceDuration(productId);
            }
            // Error codes in this list pass through unchanged, and any other code becomes 0. For
            // example, 104 is returned as 104, while 101 or 106 is returned as 0.
            switch (result)
            {
                case 102:
                case 103:
                case 104:
                case 105:
                case 109:
                case 110:
                case 111:
                case 112:
                case 113:
                {
                    return result;
                }
            }
            return 0;
        }

        public override int UnsubscribeLicense(int productId)
        {
            // Unlike Subscribe, this passes the service's result through unfiltered.
            return UsSSClientLibrary.UsSentinelServiceClientProxy.getDefaultSentinelService().Unsubscribe(productId);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Frees the native sentinel behind the pointer field.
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
