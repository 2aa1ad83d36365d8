using System;

namespace VellaTra.Ndis {
    /// <summary>
    /// Infrastructure mode database
    /// </summary>
    public enum NDIS_802_11_NETWORK_INFRASTRUCTURE : uint {
        ///<summary>
        /// Ndis802_11IBSS
        ///</summary>
        IBSS = 0,
        /// <summary>
        /// AdHoc
        /// </summary>
        AdHoc = 0,
        /// <summary>
        /// Infrastructure 
        /// </summary>
        Infrastructure = 1,
        /// <summary>
        /// Automatic
        /// </summary>
        AutoUnknown = 2,
        /// <summary>
        /// max of Infrastructure modes supported
        /// </summary>
        Max = 3,
        /// <summary>
        /// Sometimes weird numbers are reported
        /// </summary>
        Unknown = UInt32.MaxValue
    }
}
