namespace VellaTra.Internet {
    /// <summary>
    /// Backed by byte so a value cast from the one-byte IPv4 protocol or IPv6 next-header field
    /// fits exactly. Numbers with no member here still cast without error but have no name.
    /// </summary>
    public enum IPPROTO:byte {
        IPPROTO_HOPBYHOP = 0,   /* To    be    assigned from 0x0 to 0x10 (0 to 16) inclusive for IANA */
        IPPROTO_ICMP = 1,   /* Internet Control Message */
        IPPROTO_IGMP = 2,   /* Internet Group Management */
        IPPROTO_IPV4 = 4,   /* IPv4 encapsulation */
        IPPROTO_TCP = 6,   /* Transmission Control */
        IPPROTO_EGP = 8,   /* Exterior Gateway Protocol (Cisco?) */
        IPPROTO_IGRP = 9,   /* Cisco/GXS IGRP */
        IPPROTO_UDP = 17,  /* User Datagram */
        IPPROTO_IPV6 = 41,   /* IPv6 encapsulation */
        IPPROTO_ROUTING = 43,    /* Routing Header for IPv6 */
        IPPROTO_FRAGMENT = 44,    /* Fragment Header for IPv6 */
        IPPROTO_RSVP = 46,    /* Reservation Protocol */
        IPPROTO_GRE = 47,    /* General Routing Encap. */
        IPPROTO_ESP = 50,    /* Encap Security Payload for IPv6 */
        IPPROTO_AUTH = 51,    /* Authentication Header for IPv6 */
        IPPROTO_ICMPV6 = 58,    /* ICMP for IPv6 */
        IPPROTO_NONE = 59,    /* No Next Header for IPv6 */
        IPPROTO_DSTOPTS = 60,    /* Destination Options for IPv6 */
    }
}
