/*
 * Internal exception with the three usual System.Exception constructors. These include the
 * protected serialization constructor, which lets a [Serializable] instance be rebuilt from
 * SerializationInfo.
 */
namespace e
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class Exception : System.Exception
    {
        // Methods
        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        protected Exception(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
