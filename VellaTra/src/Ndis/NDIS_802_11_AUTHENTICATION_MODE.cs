namespace VellaTra.Ndis {
    /// <summary>
    /// Authentication Databse
    /// </summary>
    public enum NDIS_802_11_AUTHENTICATION_MODE:uint {
        /// <summary>
        /// Ndis802_11AuthModeOpen
        /// </summary>
        Open = 0,
        /// <summary>
        /// Ndis802_11AuthModeShared
        /// </summary>
        Shared = 1,
        /// <summary>
        /// Ndis802_11AuthModeAutoSwitch
        /// </summary>
        AutoSwitch = 2,
        /// <summary>
        /// Ndis802_11AuthModeWPA
        /// </summary>
        Wpa = 3,
        /// <summary>
        /// Ndis802_11AuthModeWPAPSK
        /// </summary>
        WpaPreSharedKey = 4,
        /// <summary>
        /// Ndis802_11AuthModeWPANone
        /// </summary>
        WpaNone = 5,
        /// <summary>
        /// Ndis802_11AuthModeWPA2
        /// </summary>
        Wpa2 = 6,
        /// <summary>
        /// Ndis802_11AuthModeWPA2PSK
        /// </summary>
        Wpa2PreSharedKey = 7,
        /// <summary>
        /// NDIS 802.11 max Authentication Mode
        /// </summary>
        Max = 8,
        /// <summary>
        /// Unknown sits at the top of the uint range, far above Max, so it can mark a reported
        /// number outside 0 to 7 without clashing with a real mode.
        /// </summary>
        Unknown = uint.MaxValue
    }
}
