using System;

namespace VellaTra.Ndis {
    /// <summary>
    /// Only two values are named. Other numbers still cast but stay unnamed.
    /// </summary>
    public enum NDIS_802_11_PRIVACY_FILTER:uint {
        PrivacyFilterAcceptAll = 0,              /* Exemption Action Type  */
        PrivacyFilter8021xWEP = 1                /* Exemption Action Type  */
    }
}
