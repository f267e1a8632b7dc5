/*
 * Internal serializable exception for a native C++ module that fails to load. It offers the
 * standard message, inner-exception and serialization constructors. The Nested constant holds
 * message text for a second exception that follows the primary failure.
 */
namespace e
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class ModuleLoadException : System.Exception
    {
        // Fields
        public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

        // Methods
        public ModuleLoadException(string message) : base(message)
        {
        }

        public ModuleLoadException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
