/*
 * Serializable exception for an adapter whose internal handle is invalid; apart from the default
 * message it only forwards its arguments to ApplicationException.
 */
using System;
using System.Runtime.Serialization;

namespace VellaTra.Rawether.Exceptions {
    [Serializable()]
    public class AdapterHandleInvalidException:ApplicationException {
        #region Constructors
        public AdapterHandleInvalidException() :
            base("AdapterObject internal handle is invalid.") {
        }

        public AdapterHandleInvalidException(string message) :
            base(message) {
        }

        public AdapterHandleInvalidException(string message, Exception innerException) :
            base(message, innerException) {
        }

        /// <summary>
        /// Needed for deserialization; the base class restores message and inner exception, as this
        /// type adds no fields.
        /// </summary>
        protected AdapterHandleInvalidException(SerializationInfo info, StreamingContext context) :
            base(info, context) {
        }
        #endregion Constructors
    }
}
