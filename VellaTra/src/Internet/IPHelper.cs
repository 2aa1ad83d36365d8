/*
 * Lists the machine's network adapters, each with its unicast IP addresses, by reading the
 * framework's NetworkInterface data. GetAdaptersInfo builds one IPAdapterInfo per interface from
 * its description and Id, then fills that adapter's address list with IPAddressTuple wrappers. The
 * results are fresh objects on every call, with no state shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;

namespace VellaTra.Internet
{
    /// <summary>
    /// The machine's network adapters and their IP addresses, as the framework's
    /// NetworkInterface reports them.
    /// </summary>
    public class IPHelper
    {
        /// <summary>
        /// Holds one address of an adapter; the address is set once at construction and has no
        /// setter.
        /// </summary>
        public class IPAddressTuple
        {
            private IPAddress address;

            internal IPAddressTuple(IPAddress address)
            {
                this.address = address;
            }

            public IPAddress Address
            {
                get { return address; }
            }
        }

        public class IPAdapterInfo
        {
            private string description;
            private string adapterName;
            /// <summary>
            /// Starts empty, so an adapter with no unicast addresses still appears, with an empty
            /// list.
            /// </summary>
            private List<IPAddressTuple> ipAddressList = new List<IPAddressTuple>();

            internal IPAdapterInfo(string description, string adapterName)
            {
                this.description = description;
                this.adapterName = adapterName;
            }

            public string Description
            {
                get { return description; }
            }

            /// <summary>
            /// The adapter's Id: on Windows the "{GUID}" that follows \Device\
            /// </summary>
            public string AdapterName
            {
                get { return adapterName; }
            }

            public List<IPAddressTuple> IPAddressList
            {
                get { return ipAddressList; }
            }
        }

        public class IPAdapterInfoList : List<IPAdapterInfo>
        {
        }

        /// <summary>
        /// Lists the adapters with their unicast addresses.
        /// </summary>
        public static IPAdapterInfoList GetAdaptersInfo()
        {
            IPAdapterInfoList adapters = new IPAdapterInfoList();
            // Keeps the framework's order and includes every interface, loopback and adapters that
            // are down among them.
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                // AdapterName gets the interface Id, not its name, as the property's summary says.
                IPAdapterInfo adapter = new IPAdapterInfo(ni.Description, ni.Id);
                // Only unicast addresses are taken; multicast and anycast entries are left out.
                foreach (UnicastIPAddressInformation unicast in ni.GetIPProperties().UnicastAddresses)
                {
                    adapter.IPAddressList.Add(new IPAddressTuple(unicast.Address));
                }
                adapters.Add(adapter);
            }
            return adapters;
        }
    }
}
