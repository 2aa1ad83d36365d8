namespace VellaTra.Ndis {
    /// <summary>
    /// Medium <see cref="DeviceIoControlRequest"/> NDIS_MEDIUM <see cref="VellaTra.Rawether.RawEtherDotNet.GetMedium"/> 
    /// </summary>
    public enum Medium : uint {
        /// <summary>
        /// NdisMedium802_3
        /// </summary>
        Ieee802_3 = 0,
        /// <summary>
        /// NdisMedium802_5 
        /// </summary>
        Ieee802_5 = 1,
        /// <summary>
        /// NdisMediumFddi 
        /// </summary>
        Fddi = 2,
        /// <summary>
        /// NdisMediumWan 
        /// </summary>
        Wan = 3,
        /// <summary>
        /// NdisMediumLocalTalk 
        /// </summary>
        LocalTalk = 4,
        /// <summary>
        /// NdisMediumDix 
        /// </summary>
        Dix = 5,
        /// <summary>
        /// NdisMediumArcnetRaw 
        /// </summary>
        ArcnetRaw = 6,
        /// <summary>
        /// NdisMediumArcnet878_2 
        /// </summary>
        Arcnet878_2 = 7,
        /// <summary>
        /// NdisMediumAtm 
        /// </summary>
        Atm = 8,
        /// <summary>
        /// NdisMediumWirelessWan 
        /// </summary>
        WirelessWan = 9,
        /// <summary>
        /// NdisMediumIrda 
        /// </summary>
        Irda = 10,
        /// <summary>
        /// NdisMediumBPC 
        /// </summary>
        Bpc = 11,
        /// <summary>
        /// NdisMediumCoWan 
        /// </summary>
        CoWan = 12,
        /// <summary>
        /// NdisMedium1394 
        /// </summary>
        Ieee1394 = 13,
        /// <summary>
        /// NdisMediumInfiniBand 
        /// </summary>
        InfiniBand = 14,
        /// <summary>
        /// NdisMediumTunnel 
        /// </summary>
        Tunnel = 15,
        /// <summary>
        /// NdisMediumNative802_11 
        /// </summary>
        Native802_11 = 16,
        /// <summary>
        /// NdisMediumLoopback 
        /// </summary>
        Loopback = 17,
        /// <summary>
        /// NdisMediumMax 
        /// </summary>
        Max = 18,
        /// <summary>
        /// Sometimes weird numbers are reported
        /// </summary>
        Unknown = 0xFFFFFFFF
    }
}
