using System;

namespace VellaTra.Ndis {
    /// <summary>
    /// Media state <see cref="DeviceIoControlRequest"/> NDIS_802_3_MEDIA_STATUS <see cref="VellaTra.Rawether.RawEtherDotNet.GetMediaState"/> 
    /// </summary>
    public enum MediaState:uint {
        /// <summary>
        /// NDIS_802_3_MEDIA_STATE_CONNECTED 
        /// </summary>
        Connected = 0,
        /// <summary>
        /// NDIS_802_3_MEDIA_STATE_DISCONNECTED
        /// </summary>
        Disconnected = 1,
        /// <summary>
        /// Sometimes weird numbers are reported
        /// </summary>
        Unknown = UInt32.MaxValue
    }
}
