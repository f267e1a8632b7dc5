/*
 * Internal serializable exception with only a parameterless constructor and a serialization
 * constructor, so it carries no custom message.
 */
namespace e
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    {
        // Methods
        public OpenMPWithMultipleAppdomainsException()
        {
        }

        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
