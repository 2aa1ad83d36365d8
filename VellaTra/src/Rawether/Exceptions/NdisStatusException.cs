using System;
using System.Runtime.Serialization;

namespace VellaTra.Rawether.Exceptions {
    using VellaTra.Ndis;

    /// <summary>
    /// Exception thrown by code that channel NDIS status codes.
    /// </summary>
    [Serializable()]
    public class NdisStatusException:ApplicationException {
        #region Constructors
        /// <summary>
        /// Only the Status constructor sets this. The other constructors leave default(Status).
        /// </summary>
        private Status statusValue;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="statusValue">NDIS Status value which caused the exception.</param>
        public NdisStatusException(Status statusValue) : base(statusValue.ToString()) {
            this.statusValue = statusValue;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public NdisStatusException() :
            base("NdisStatus exception.") {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Exception message</param>
        public NdisStatusException(string message) :
            base(message) {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">Exception message</param>
        /// <param name="innerException">Inner exception</param>
        public NdisStatusException(string message, Exception innerException) :
            base(message, innerException) {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected NdisStatusException(SerializationInfo info, StreamingContext context) :
            base(info, context) {
            // The key must match the one written in GetObjectData. GetValue throws
            // SerializationException when the data lacks it.
            this.statusValue = (Status)info.GetValue("Status", typeof(Status));
        }

        /// <summary>
        /// Serializes the exception with its NDIS status
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            // The base call saves the message, inner exception and other standard fields. Without
            // it the deserializing constructor's base call would find none of them.
            base.GetObjectData(info, context);
            info.AddValue("Status", this.statusValue);
        }
        #endregion Constructors

        #region Properties
        public Status Status {
            get {
                return this.statusValue;
            }
        }
        #endregion Properties
    }
}
