/*
 * Serializable exception for a failed adapter close; the parameterless constructor supplies a
 * default message and the others pass their arguments straight to ApplicationException.
 */
using System;
using System.Runtime.Serialization;

namespace VellaTra.Rawether.Exceptions {
    [Serializable()]
    public class CloseAdapterFailedException:ApplicationException {
        #region Constructors
        public CloseAdapterFailedException() :
            base("Adapter close failed.") {
        }

        public CloseAdapterFailedException(string message) :
            base(message) {
        }

        public CloseAdapterFailedException(string message, Exception innerException) :
            base(message, innerException) {
        }

        /// <summary>
        /// Required by the serialization pattern; the base class restores message and inner
        /// exception.
        /// </summary>
        protected CloseAdapterFailedException(SerializationInfo info, StreamingContext context) :
            base(info, context) {
        }
        #endregion Constructors
    }
}
