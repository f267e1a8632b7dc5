/*
 * Holds a struct of two static strings and AutoHandle, a disposable wrapper that owns one
 * ManProtectionBoostrap reference. Disposing the wrapper disposes the wrapped object, which in
 * turn releases its sentinel. op_MemberSelection returns that same reference without giving up
 * ownership.
 */
namespace msclr
{
    using System;
    using System.Runtime.CompilerServices;
    using UsProtection;

    internal struct _detail_class
    {
        // Fields
        public static string _safe_false = null;
        public static string _safe_true = dummy_struct.dummy_string;

        // Nested Types
        public struct dummy_struct
        {
            // Fields
            public static readonly string dummy_string = "";
        }
    }

    internal class AutoHandle : IDisposable
    {
        // Fields
        private ManProtectionBoostrap m_handle;

        // Methods
        public AutoHandle(ManProtectionBoostrap _ptr)
        {
            // The reference is stored as given. A null reference is allowed and makes disposal a
            // no-op.
            this.m_handle = _ptr;
        }

        private void DisposeHandle()
        {
            // A local copy is taken so that the null test and the Dispose call act on the same
            // reference.
            ManProtectionBoostrap handle = this.m_handle;
            if (handle != null)
            {
                handle.Dispose();
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.DisposeHandle();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        [SpecialName]
        public ManProtectionBoostrap op_MemberSelection()
        {
            return this.m_handle;
        }

        private bool valid()
        {
            // True only while a reference is held. The field is never cleared here, so this stays
            // true after disposal.
            return (this.m_handle != null);
        }
    }
}
