/*
 * Carries two failures from module loading: the primary one in InnerException and a later one in
 * NestedException. Serialization round-trips the nested exception under the key "NestedException",
 * which GetObjectData writes and the serialization constructor reads back. ToString lays out both
 * exceptions between start and end markers.
 */
namespace e
{
    using System;
    using System.Runtime.Serialization;
    using System.Security;

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        // Fields
        private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";
        private System.Exception nestedException;

        // Methods
        public ModuleLoadExceptionHandlerException(string message, System.Exception innerException, System.Exception nestedException) : base(message, innerException)
        {
            this.NestedException = nestedException;
        }

        protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // The key must match the one written in GetObjectData, or deserialization fails to
            // find the nested exception.
            this.NestedException = (System.Exception) info.GetValue("NestedException", typeof(System.Exception));
        }

        [SecurityCritical]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Written after the base data, so a deserialized copy keeps both the inner and the
            // nested exception.
            info.AddValue("NestedException", this.NestedException, typeof(System.Exception));
        }

        public override string ToString()
        {
            string innerText;
            // A missing inner or nested exception prints as an empty section, and its start and
            // end markers still appear.
            if (base.InnerException != null)
            {
                innerText = base.InnerException.ToString();
            }
            else
            {
                innerText = string.Empty;
            }
            string nestedText;
            if (this.NestedException != null)
            {
                nestedText = this.NestedException.ToString();
            }
            else
            {
                nestedText = string.Empty;
            }
            // {0} receives the runtime type, {1} the message, {2} the primary exception's text and
            // {3} the nested exception's text.
            return string.Format(formatString, base.GetType(), base.Message, innerText, nestedText);
        }

        // Properties
        public System.Exception NestedException
        {
            get
            {
                return this.nestedException;
            }
            set
            {
                this.nestedException = value;
            }
        }
    }
}
