/*
 * Collects what discovery learnt about one radio, keyed by a MAC that is fixed at construction.
 * The two constructors match the two kinds of report. One carries the full device information and
 * the other only the unit address of the immediate master. Each UpdateDiscoveryInfo overload
 * overwrites its own group of properties and ORs its bit into Type, so a record reached by both
 * kinds of report ends with Type 3. ConnectedMac and EmbeddedMac start empty and are only exposed
 * here.
 */
using System;
using System.Collections.Generic;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>
    /// What a discovery (IP scan, ConfigMe datagram or Pico discovery) learnt about one radio.
    /// Type bit 0: the device information is known; bit 1: a link beat (immediate master) was seen.
    /// </summary>
    public class DiscoveryInfo
    {
        /// <summary>The object ids of the sub-templates that the network model treats specially.</summary>
        public enum T_OBJECT_ID : uint
        {
            GENERIC_IP_RADIO = 0x00000001,
            DGP = 0x00000002,
            PTP900C_MAINUNIT = 0x00000003,
            PTP400W_MAINUNIT = 0x00000004,
            IP_MESH = 0x0000012C,
            IPN3G = 0x00001388
        }

        /// <summary>
        /// Created once per instance and never replaced, so the list references handed out by
        /// ConnectedMac and EmbeddedMac stay the same for the record's lifetime.
        /// </summary>
        private List<string> connected_mac = new List<string>();
        private List<string> embedded_mac = new List<string>();

        public DiscoveryInfo(string mac, string ip, string desc, ushort ua, string productName, string firmwareVer, string mode, string ssid)
        {
            MAC = mac;
            UpdateDiscoveryInfo(ip, desc, ua, productName, firmwareVer, mode, ssid);
        }

        /// <summary>
        /// The string properties are set to empty so that none of them is null after this
        /// constructor. UA stays 0 and Type becomes 2 until the full overload is called.
        /// </summary>
        public DiscoveryInfo(string mac, ushort uaImmediateMaster)
        {
            MAC = mac;
            IP = Description = ProductName = FirmwareVer = Mode = SSID = string.Empty;
            UpdateDiscoveryInfo(uaImmediateMaster);
        }

        /// <summary>
        /// Overwrites every device field with what is passed, null included. Bit 1 is left as it
        /// is, so calling this after a link beat gives Type 3.
        /// </summary>
        public void UpdateDiscoveryInfo(string ip, string desc, ushort ua, string productName, string firmwareVer, string mode, string ssid)
        {
            IP = ip;
            Description = desc;
            UA = ua;
            ProductName = productName;
            FirmwareVer = firmwareVer;
            Mode = mode;
            SSID = ssid;
            Type |= 1;
        }

        /// <summary>
        /// A later beat replaces the earlier master's unit address. Bit 0 is left untouched.
        /// </summary>
        public void UpdateDiscoveryInfo(ushort uaImmediateMaster)
        {
            UAImmediateMaster = uaImmediateMaster;
            Type |= 2;
        }

        public string MAC { get; private set; }
        public string IP { get; private set; }
        public string Description { get; private set; }
        public ushort UA { get; private set; }
        public string ProductName { get; private set; }
        public string FirmwareVer { get; private set; }
        public string Mode { get; private set; }
        public string SSID { get; private set; }
        /// <summary>
        /// Neither constructor sets it, so it stays 0 until assigned, and 0 is not one of the
        /// T_OBJECT_ID values.
        /// </summary>
        public uint ObjectId { get; set; }
        public int Type { get; private set; }
        public ushort UAImmediateMaster { get; private set; }
        public List<string> ConnectedMac { get { return connected_mac; } }
        public List<string> EmbeddedMac { get { return embedded_mac; } }
    }
}
