/*
 * Carries an adapter I/O failure together with the AdapterObject involved and, when built from
 * one, the ErrorCode that caused it.
 */
using System;
using System.Runtime.Serialization;

namespace VellaTra.Rawether.Exceptions {
    using static IO.Win32Api;
    using Adapters;

    [Serializable()]
    public class AdapterIOException:ApplicationException {
        /// <summary>
        /// Set only by the (adapter, lastError) constructor; the other constructors leave it at its
        /// type's default value.
        /// </summary>
        private ErrorCode lastError;

        #region Constructors
        private AdapterObject adapter = null;

        /// <summary>
        /// The exception message is the text of lastError, so the error code reaches logs without
        /// reading LastError.
        /// </summary>
        public AdapterIOException(AdapterObject adapter, ErrorCode lastError) :
            base(lastError.ToString()) {
            this.adapter = adapter;
            this.lastError = lastError;
        }

        public AdapterIOException(AdapterObject adapter) :
            base("Adapter I/O error.") {
            this.adapter = adapter;
        }

        public AdapterIOException(AdapterObject adapter, string message) :
            base(message) {
            this.adapter = adapter;
        }

        public AdapterIOException(AdapterObject adapter, string message, Exception innerException) :
            base(message, innerException) {
            this.adapter = adapter;
        }

        protected AdapterIOException(SerializationInfo info, StreamingContext context) :
            base(info, context) {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// May be null, since the field starts null and any constructor accepts a null adapter.
        /// </summary>
        public AdapterObject Adapter {
            get {
                return this.adapter;
            }
        }

        public ErrorCode LastError {
            get {
                return this.lastError;
            }
        }
        #endregion Properties
    }
}
