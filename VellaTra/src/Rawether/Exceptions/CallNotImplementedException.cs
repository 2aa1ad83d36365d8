/*
 * Serializable exception signalling a call to an unimplemented Rawether function; its constructors
 * only forward message and inner exception to ApplicationException.
 */
using System;
using System.Runtime.Serialization;

namespace VellaTra.Rawether.Exceptions {
    [Serializable()]
    public class CallNotImplementedException:ApplicationException {
        #region Constructors
        public CallNotImplementedException() :
            base("Call made to unimplemented Rawether function.") {
        }

        public CallNotImplementedException(string message) :
            base(message) {
        }

        public CallNotImplementedException(string message, Exception innerException) :
            base(message, innerException) {
        }

        /// <summary>
        /// Deserialization constructor; with no extra fields, the base class restores all state.
        /// </summary>
        protected CallNotImplementedException(SerializationInfo info, StreamingContext context) :
            base(info, context) {
        }
        #endregion Constructors
    }
}
