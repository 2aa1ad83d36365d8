using System;


namespace VellaTra.Internet
{
    /// <summary>
    /// An exception class indicating a violation in a protocol
    /// </summary>
    [Serializable]
    public class ProtocolException : ApplicationException
    {
        /// <summary>
        /// The protocol that was exceptional
        /// </summary>
        private IPPROTO affectedProtocol;

        #region Constructors

        /// <summary>
        /// Initializes a new ProtocolException to the specified protocol
        /// </summary>
        /// <param name="AffectedProtocol">The protocol</param>
        public ProtocolException(IPPROTO AffectedProtocol)
            : base("Protocol violation in " + AffectedProtocol)
        {
            // The message is built from the enum's ToString, so it shows the member name, or the
            // number if the value has no named member.
            this.affectedProtocol = AffectedProtocol;
        }

        /// <summary>
        /// Initializes a new ProtocolException to the specified protocol, with a
        /// custom message
        /// </summary>
        /// <param name="AffectedProtocol">The protocol</param>
        /// <param name="message">The custom message</param>
        public ProtocolException(IPPROTO AffectedProtocol, string message)
            : base(message)
        {
            this.affectedProtocol = AffectedProtocol;
        }

        /// <summary>
        /// Initializes a new ProtocolException to the specified protocol, with a
        /// custom message and inner exception
        /// </summary>
        /// <param name="AffectedProtocol">The protocol</param>
        /// <param name="message">The custom message</param>
        /// <param name="innerException">An inner exception</param>
        public ProtocolException(IPPROTO AffectedProtocol, string message,
            Exception innerException)
            : base(message, innerException)
        {
            this.affectedProtocol = AffectedProtocol;
        }

        /// <summary>
        /// Initializes from an already serialized stream
        /// </summary>
        /// <param name="info">The serialization info</param>
        /// <param name="context">The streaming context</param>
        protected ProtocolException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            // The key "AffectedProtocol" must match the one written in GetObjectData; renaming
            // either side makes deserialization throw.
            this.affectedProtocol = (IPPROTO)info.GetValue("AffectedProtocol", typeof(IPPROTO));
        }

        /// <summary>
        /// Serializes the exception with its protocol
        /// </summary>
        /// <param name="info">The serialization info</param>
        /// <param name="context">The streaming context</param>
        public override void GetObjectData(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // The base call must stay so the message and inner exception are serialized along with
            // the protocol.
            base.GetObjectData(info, context);
            info.AddValue("AffectedProtocol", this.affectedProtocol);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The protocol that triggered this exception
        /// </summary>
        public IPPROTO AffectedProtocol
        {
            get { return this.affectedProtocol; }
        }

        #endregion
    }
}
