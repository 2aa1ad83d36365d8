/*
 * Serializable exception for an unsupported platform, declared in Rawether.Exceptions so it is
 * distinct from System.PlatformNotSupportedException despite the shared simple name.
 */
using System;
using System.Runtime.Serialization;

namespace VellaTra.Rawether.Exceptions {
    [Serializable()]
    public class PlatformNotSupportedException:ApplicationException {
        #region Constructors
        public PlatformNotSupportedException() :
            base("Platform is not supported.") {
        }

        public PlatformNotSupportedException(string message) :
            base(message) {
        }

        public PlatformNotSupportedException(string message, Exception innerException) :
            base(message, innerException) {
        }

        /// <summary>
        /// Deserialization constructor; the base class restores message and inner exception.
        /// </summary>
        protected PlatformNotSupportedException(SerializationInfo info, StreamingContext context) :
            base(info, context) {
        }
        #endregion Constructors
    }
}
