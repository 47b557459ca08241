/*
 * Holds one radio network in memory and reads and writes it as one XML document: radios, links,
 * folders, network-wide attributes, serial or IP connection settings, and the frequency, channel
 * and hopping tables. Editing calls such as AddLink, DeleteElement and ChangeOpMode keep three
 * things in step: the object collection, each connector's link list, and the parent/child
 * references between radios. AutoLink rebuilds links from address attributes, and
 * ProcessDiscoveryInfo rebuilds them from discovery results. Loading needs the radio template and
 * the listed module assemblies before any object element is read. Saving writes radios ahead of
 * links so that a later load can resolve each link's endpoints by ID.
 */
namespace DalleTro.RadioNetworkEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.IO.Ports;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Marked [Serializable] so the whole network, object collection included, can go through .NET
    /// binary serialization; the two events are kept out of it by their field attributes.
    /// </summary>
    [Serializable]
    public class RadioNetwork : IDeserializationCallback
    {
        /// <summary>
        /// Current editing tool of the viewer; the Action setter raises PropertyChanged so the view
        /// can react to a change of tool.
        /// </summary>
        private RadioNetworkViewerAction action = RadioNetworkViewerAction.Select;
        /// <summary>
        /// Objects currently selected in the viewer. DeleteElement and DeleteLink remove entries
        /// from it as objects leave the network, so deletions through those methods keep it in step
        /// with the collection.
        /// </summary>
        private RadioNetworkObjectCollection selectedElements = new RadioNetworkObjectCollection();
        /// <summary>
        /// Network name. The constructor sets it from the file name without extension and Rename
        /// changes it; Load never reads the saved name attribute.
        /// </summary>
        private string radionetworkName = "";
        private string radionetworkDescription = "";
        /// <summary>
        /// Map view settings saved as root attributes; these defaults stay in place for any
        /// attribute a loaded file lacks.
        /// </summary>
        private string mapType = "OpenStreetMap";
        private double zoomLevel = 11;
        private double centerLat = 51.14294907631988;
        private double centerLng = -114.07526135444641;
        /// <summary>
        /// Version string copied from and back to the RadioNetworkVersion attribute; nothing in
        /// this class interprets it.
        /// </summary>
        private string version = "1.0";
        /// <summary>
        /// Folder list that FolderExist and AddFolder guard with a lock on the list itself; Load
        /// appends to it without that lock.
        /// </summary>
        private IList<FolderObject> folders = new List<FolderObject>();
        /// <summary>
        /// Every radio, link and other object in the network. Links live here as well as in the
        /// connector link lists, and the editing methods update both places.
        /// </summary>
        private RadioNetworkObjectCollection radionetworkObjects = new RadioNetworkObjectCollection();
        private string radiotemplatefile = "";
        /// <summary>
        /// Connection settings for reaching the radios. Each is copied from an optional child
        /// element on load and always written on save.
        /// </summary>
        private CommunicationMethod m_serialmethod = CommunicationMethod.DIAGNOSTIC_PORT;
        private string m_ipAddress = "127.0.0.1";
        private int m_ipPort = 20001;
        private string m_serialport = "COM1";
        private BaudRate m_serialbaudrate = BaudRate.B9600;
        private int m_serialdatabits = 8;
        private Parity m_serialparity = Parity.None;
        private StopBits m_serialstopbits = StopBits.One;
        /// <summary>
        /// Directory of the network file, taken from the constructor's path through
        /// Utils.GetParentDirectory; Save creates it when it does not exist.
        /// </summary>
        private string baseUri;
        private string url;
        /// <summary>
        /// Network-wide attributes keyed by name and kept in sorted key order.
        /// Utils.PopulateCustomizedAttribute creates the keys during Load, and the file can only
        /// overwrite values of keys that already exist.
        /// </summary>
        private SortedList customized_attribute = new SortedList();
        /// <summary>
        /// Radio template loaded from the file named in the RadioTemplateFile element. AutoLink,
        /// DeleteElement, ChangeOpMode, SelectDefaultModel, ValidateAddType and both ToXml
        /// overloads read its members with no null check, so it must be set before they run.
        /// </summary>
        private RadioTemplate _radiotemplate;
        /// <summary>
        /// Sixteen restriction tables, each with a unit address and eight frequency ranges; the
        /// constructor fills every slot with defaults.
        /// </summary>
        private FrequencyTable[] frequency_tables = new FrequencyTable[MAX_FREQ_TABLES];
        /// <summary>
        /// Sixty-four channel entries indexed by channel number, each zeroed by the constructor.
        /// </summary>
        private ChannelTable[] channel_tables = new ChannelTable[MAX_CHANNEL_TABLES];
        /// <summary>
        /// Hopping frequencies in MAX_FREQ_HOP_TABLE_ENTRIES * 2 = 100 slots. They stay at zero
        /// until Load fills them in document order from slot 0, and saving writes all 100 slots.
        /// </summary>
        private UInt32[] freq_hop_table = new UInt32[MAX_FREQ_HOP_TABLE_ENTRIES * 2];

        /// <summary>
        /// The instance field initializers above can use these limits because static fields are
        /// initialized before any instance is constructed.
        /// </summary>
        public static readonly int MAX_FREQ_TABLES = 16;
        /// <summary>
        /// Upper bound enforced by ValidateAddType when another RepeaterRadio is about to be added.
        /// </summary>
        public static readonly int MAX_REPEATERS = 16;
        public static readonly int MAX_CHANNEL_TABLES = 64;
        public static readonly int MAX_FREQ_HOP_TABLE_ENTRIES = 50;
        /// <summary>
        /// Preset chosen through SelectDefaultModel and saved by its enum member name as the
        /// RadioNetworkDefaultSettings attribute.
        /// </summary>
        private RadioNetwork.DEFAULT_MODEL m_selected_default_model = RadioNetwork.DEFAULT_MODEL.NORMAL_POINT_MULTI;
        /// <summary>
        /// True for a point-to-point network; ValidateAddType then admits at most one RemoteRadio.
        /// </summary>
        private bool m_isPoint2Point = false;
        /// <summary>
        /// Flag exposed through NetworkParamChanged; nothing in this class reads or sets it apart
        /// from that property.
        /// </summary>
        private bool m_networkParamChanged = false;

        /// <summary>
        /// Network presets. SelectDefaultModel rewrites link rate, network type and hop interval
        /// only for the first four members, and only stores the others. Load parses the member name
        /// with Enum.Parse, so renaming a member makes files that name it fail to load.
        /// </summary>
        public enum DEFAULT_MODEL
        {
            NORMAL_POINT_MULTI = 0,
            NORMAL_POINT_POINT = 1,
            SLOWMODE_POINT_MULTI = 2,
            SLOWMODE_POINT_POINT = 3,
            LEAN = 4,
            HYBRID_20_38 = 5,
            HYBRID_44 = 6,
            HYBRID_81 = 7
        }

        private const string CURRENT_VERSION = "1.0";

        /// <summary>
        /// Element and attribute names of the network XML. Load and both ToXml overloads look up by
        /// these strings, so a changed value must change on the reading and the writing side
        /// together.
        /// </summary>
        private const string TAG_RADIONETWORK = "RadioNetwork";
        /// <summary>
        /// Written by ToXml only; Load leaves the name as the constructor derived it from the file
        /// name.
        /// </summary>
        private const string ATTR_RADIONETWORK_NAME = "RadioNetworkName";
        private const string ATTR_RADIONETWORK_VERSION = "RadioNetworkVersion";
        private const string ATTR_RADIONETWORK_DESCRIPTION = "RadioNetworkDescription";
        private const string ATTR_RADIONETWORK_DEFAULT = "RadioNetworkDefaultSettings";
        private const string ATTR_RADIONETWORK_ISPOINT2POINT = "RadioNetworkIsPoint2Point";
        private const string ATTR_RADIONETWORK_MAPTYPE = "RadioNetworkMapType";
        private const string ATTR_RADIONETWORK_ZOOMLEVEL = "RadioNetworkZoomLevel";
        private const string ATTR_RADIONETWORK_CENTERLAT = "RadioNetworkCenterLat";
        private const string ATTR_RADIONETWORK_CENTERLNG = "RadioNetworkCenterLng";

        private const string TAG_RADIONETWORK_BACKGROUND = "RadioNetworkBackGround";
        private const string ATTR_RADIONETWORK_BACKGROUND_IMAGE = "Image";
        private const string ATTR_RADIONETWORK_BACKGROUND_ALPHA = "Alpha";

        /// <summary>
        /// Holds only the template's file name, because ToXml strips the directory with
        /// Path.GetFileName.
        /// </summary>
        private const string TAG_RADIOTEMPLATE = "RadioTemplateFile";
        private const string ATTR_RADIOTEMPLATE_FILE = "File";

        /// <summary>
        /// Each connection setting is its own child element whose value sits in a Value attribute.
        /// </summary>
        private const string TAG_RADIONETWORK_SERIAL_METHOD = "SerialMethod";
        private const string ATTR_RADIONETWORK_SERIAL_VALUE = "Value";
        private const string TAG_RADIONETWORK_SERIAL_PORT = "SerialPort";
        private const string TAG_RADIONETWORK_SERIAL_BAUDRATE = "SerialBaudRate";
        private const string TAG_RADIONETWORK_SERIAL_DATABITS = "SerialDataBits";
        private const string TAG_RADIONETWORK_SERIAL_PARITY = "SerialParity";
        private const string TAG_RADIONETWORK_SERIAL_STOPBITS = "SerialStopBits";
        private const string TAG_RADIONETWORK_SERIAL_IPADDRESS = "SerialIpAddress";
        private const string TAG_RADIONETWORK_SERIAL_IPPORT = "SerialIpPort";


        /// <summary>
        /// Folders are written as child elements with FullPath, Visible and Color, the colour as
        /// the signed ARGB integer from Color.ToArgb.
        /// </summary>
        private const string TAG_RADIONETWORK_FOLDERS = "Folders";
        private const string TAG_RADIONETWORK_FOLDER = "Folder";
        private const string ATTR_RADIONETWORK_FOLDER_FULLPATH = "FullPath";
        private const string ATTR_RADIONETWORK_FOLDER_VISIBLE = "Visible";
        private const string ATTR_RADIONETWORK_FOLDER_COLOR = "Color";

        private const string TAG_RADIONETWORK_OBJECTS = "RadioNetworkObjects";
        /// <summary>
        /// Module elements name assemblies that Load resolves by file name in the application base
        /// directory.
        /// </summary>
        private const string TAG_RADIONETWORK_MODULES = "RadioNetworkModules";
        private const string TAG_RADIONETWORK_MODULE = "Module";
        private const string ATTR_RADIONETWORK_MODULE_NAME = "Name";
        private const string TAG_RADIONETWORK_ATTRIBUTES = "RadioNetworkAttributes";
        private const string TAG_RADIONETWORK_ATTRIBUTE = "Attribute";
        private const string ATTR_RADIONETWORK_ATTRIBUTE_NAME = "Name";
        private const string ATTR_RADIONETWORK_ATTRIBUTE_VALUE = "Value";


        /// <summary>
        /// Frequency table elements carry UA plus RangeStart0 to RangeStart7 and RangeEnd0 to
        /// RangeEnd7, made by appending the range index to these two names.
        /// </summary>
        private const string TAG_RADIONETWORK_RESTRICT_FREQ_TABLES = "FrequencyTables";
        private const string TAG_RADIONETWORK_RESTRICT_FREQ_TABLE = "FrequencyTable";
        private const string ATTR_RADIONETWORK_FREQ_UA = "UA";
        private const string ATTR_RADIONETWORK_FREQ_RANGE_START = "RangeStart";
        private const string ATTR_RADIONETWORK_FREQ_RANGE_END = "RangeEnd";

        /// <summary>
        /// Each channel element stores its table index in the Channel attribute so Load can place
        /// it by number.
        /// </summary>
        private const string TAG_RADIONETWORK_CHANNEL_TABLES = "ChannelTables";
        private const string TAG_RADIONETWORK_CHANNEL_TABLE = "ChannelTable";
        private const string ATTR_RADIONETWORK_CHANNEL = "Channel";
        private const string ATTR_RADIONETWORK_CHANNEL_FREQ = "Frequency";
        private const string ATTR_RADIONETWORK_CHANNEL_BW_DIR = "BwDir";

        /// <summary>
        /// One entry element per slot of freq_hop_table, holding the slot's value in Frequency.
        /// </summary>
        private const string TAG_RADIONETWORK_FREQ_HOP_TABLE = "FrequencyHoppingTable";
        private const string TAG_RADIONETWORK_FREQ_HOP_ENTRY = "FrequencyHoppingEntry";
        private const string ATTR_RADIONETWORK_FREQ_HOP_FREQ = "Frequency";
        /// <summary>
        /// Appends without a duplicate check and without any parent or link wiring; ChangeOpMode
        /// uses it to put a replacement radio into the network.
        /// </summary>
        public void AddElement(RadioNetworkObject el)
        {
            radionetworkObjects.Add(el);
        }

        /// <summary>
        /// Forwards the collection's array to the array overload, which adds the items in array
        /// order.
        /// </summary>
        public void AddElements(RadioNetworkObjectCollection els)
        {
            AddElements(els.GetArray());
        }

        public void AddElements(RadioNetworkObject[] els)
        {
            foreach (RadioNetworkObject el in els)
                AddElement(el);
        }

        /// <summary>
        /// Decides whether a connector pair may be linked as parent to child. Both connectors need
        /// owners, the owners must differ and both must be BaseRadio, and the pair is refused when
        /// Utils.IsChildRecursively(parent, child) is true. The start must play the master or
        /// repeater role and the end the remote role. Any other case returns false.
        /// </summary>
        public bool CanAddLink(ConnectorElement connStart, ConnectorElement connEnd)
        {
            bool ret = false;

            if (connStart.ParentObject == null || connEnd.ParentObject == null)
                return ret;

            if (connStart.ParentObject == connEnd.ParentObject)
                return ret;

            BaseRadio parent = connStart.ParentObject as BaseRadio;
            BaseRadio child = connEnd.ParentObject as BaseRadio;

            if (parent == null || child == null || Utils.IsChildRecursively(parent, child))
                return ret;

            if ((connStart.Role == ConnectorElement.RoleType.MasterRole || connStart.Role == ConnectorElement.RoleType.RepeaterRole) &&
                (connEnd.Role == ConnectorElement.RoleType.RemoteRole))
            {
                // A remote-role connector takes a single link, so one already attached makes the
                // pair ineligible; AddRadioLink clears that connector's links first when it
                // relinks a radio.
                if (connEnd.Links.Count == 0)
                {
                    ret = (connStart != connEnd && connStart.ParentObject != connEnd.ParentObject);
                }
            }

            return ret;
        }

        /// <summary>
        /// Creates a parent-to-child link between two BaseRadio connectors and wires the hierarchy
        /// around it. The link joins the collection, and the end radio gets the start radio as
        /// parent and joins its Children. Returns null when the end owner is not a BaseRadio or
        /// CanAddLink refuses. Throws when the end radio lacks either address key.
        /// </summary>
        public BaseLinkElement AddLink(ConnectorElement connStart, ConnectorElement connEnd)
        {
            if (connEnd.ParentObject is BaseRadio)
            {
                BaseRadio br = connEnd.ParentObject as BaseRadio;
                // The key check runs before CanAddLink because the final assignment indexes
                // attributes by both keys.
                if (br.UnitAddressKey == null || br.RoamingAddressKey == null)
                {
                    throw new RadioNetworkEngineException("Radio Template is not initialized");
                }

                if (CanAddLink(connStart, connEnd))
                {
                    BaseLinkElement link = new RadioLink(connStart, connEnd);

                    int iRssi = 0;
                    // Takes the first attribute, in sorted key order, whose key contains RSSI.
                    // Convert.ToInt32 turns a null string into 0 and throws FormatException on
                    // non-numeric text; with no such key the level stays 0.
                    for (int i = 0; i < br.CustomizedAttribute.Count; i++)
                    {
                        if ((br.CustomizedAttribute.GetKey(i) as string).Contains("RSSI"))
                        {
                            iRssi = System.Convert.ToInt32((string)br.CustomizedAttribute.GetByIndex(i));
                            break;
                        }
                    }

                    // Utils.RssiToLinkDetails fills two colour components and a line width from
                    // the level. Color.FromArgb(red, green, blue) then receives g, r and 0, so
                    // blue is always zero.
                    int r = 0, g = 0, width = 0;
                    Utils.RssiToLinkDetails(iRssi, ref r, ref g, ref width);

                    link.BorderWidth = width;
                    link.BorderColor = Color.FromArgb(g, r, 0);

                    link.RadioNetwork = this;
                    radionetworkObjects.Add(link);
                    // Parent and Children are both set so walks in either direction agree, and
                    // DeleteLink clears both. The statement after Children.Add copies the start
                    // radio's unit address into the end radio's roaming address attribute, which
                    // AutoLink later matches to rebuild this link.
                    connEnd.ParentObject.SetParent(connStart.ParentObject);
                    connStart.ParentObject.Children.Add(connEnd.ParentObject);
                    (connEnd.ParentObject as BaseRadio).CustomizedAttribute[(connEnd.ParentObject as BaseRadio).RoamingAddressKey] = (connStart.ParentObject as BaseRadio).CustomizedAttribute[(connStart.ParentObject as BaseRadio).UnitAddressKey]; ;
                    return link;
                }
                else
                {
                    return null;
                }

            }
            else
            {
                return null;
            }
        }

        /*
         * 
         * This is to add link for RadioDevice
         * 
        */

        public void AddRadioLink(BaseRadio startRadio, BaseRadio endRadio)
        {
            // Picks the connector that plays the needed role on each radio. As end, a remote uses
            // its first connector and a repeater its first unless that one has the repeater role,
            // then its second. As start, a master uses its first connector and a repeater its
            // first unless that one has the remote role, then its second. A master as end or a
            // remote as start leaves a connector null, and nothing happens.
            ConnectorElement connStart = null;
            ConnectorElement connEnd = null;
            BaseLinkElement link = null;


            if (endRadio is RemoteRadio)
                connEnd = endRadio.Connectors[0];
            else
                if (endRadio is RepeaterRadio)
                {
                    connEnd = endRadio.Connectors[0];
                    if (connEnd.Role == ConnectorElement.RoleType.RepeaterRole)
                    {
                        connEnd = endRadio.Connectors[1];
                    }
                }

            if (startRadio is MasterRadio)
            {
                connStart = startRadio.Connectors[0];
            }
            else
                if (startRadio is RepeaterRadio)
                {
                    connStart = startRadio.Connectors[0];
                    if (connStart.Role == ConnectorElement.RoleType.RemoteRole)
                    {
                        connStart = startRadio.Connectors[1];
                    }
                }

            if (connStart != null && connEnd != null)
            {
                // Relinking replaces any earlier parent. The end connector's links are cleared so
                // CanAddLink's one-link rule passes. The end radio's parent is reset, and it is
                // dropped from the start radio's Children if already listed so AddLink does not
                // add it twice.
                connEnd.Links.Clear();

                (connEnd.ParentObject as BaseRadio).SetParent(null);
                if ((connStart.ParentObject as BaseRadio).Children.Contains(connEnd.ParentObject))
                {
                    (connStart.ParentObject as BaseRadio).Children.Remove(connEnd.ParentObject);
                }
                link = AddLink(connStart, connEnd);
            }

            connStart = null;
            connEnd = null;
        }

        /// <summary>
        /// Uses link type 0, drawn blue with width 2.
        /// </summary>
        public void AddRadioLink(BaseIpRadio startRadio, BaseIpRadio endRadio)
        {
            AddRadioLink(startRadio, endRadio, 0);
        }

        /// <summary>
        /// Adds a link between the first connectors of two IP radios unless one already joins them,
        /// whatever its type. Link type picks the colour: 0 blue, 1 and 3 lime, 2 black, all width
        /// 2; any other value adds nothing. ProcessDiscoveryInfo passes 2 for embedded radios, 1
        /// for point-to-point pairs and 3 for dynamic-radio connections, and Load passes the saved
        /// type.
        /// </summary>
        public void AddRadioLink(BaseIpRadio startRadio, BaseIpRadio endRadio, int linkType)
        {
            // The duplicate check compares each link's StartNode and EndNode with both radios' IDs
            // in both orders, so an A to B link blocks a later B to A link.
            foreach (RadioNetworkObject rno in radionetworkObjects)
            {
                if (rno is RadioLink)
                {
                    RadioLink link = rno as RadioLink;
                    if ((link.StartNode == startRadio.ID && link.EndNode == endRadio.ID)
                        || (link.StartNode == endRadio.ID && link.EndNode == startRadio.ID))
                    {
                        return;
                    }
                }
            }

            switch (linkType)
            {
                case 0:
                    RadioLink link0 = new RadioLink(startRadio.Connectors[0], endRadio.Connectors[0]);
                    link0.LinkType = linkType;
                    link0.BorderWidth = 2;
                    link0.BorderColor = Color.Blue;
                    link0.RadioNetwork = this;
                    radionetworkObjects.Add(link0);
                    break;
                case 1:
                    RadioLink link1 = new RadioLink(startRadio.Connectors[0], endRadio.Connectors[0]);
                    link1.LinkType = linkType;
                    link1.BorderWidth = 2;
                    link1.BorderColor = Color.Lime;
                    link1.RadioNetwork = this;
                    radionetworkObjects.Add(link1);
                    break;
                case 2:
                    RadioLink link2 = new RadioLink(startRadio.Connectors[0], endRadio.Connectors[0]);
                    link2.LinkType = linkType;
                    link2.BorderWidth = 2;
                    link2.BorderColor = Color.Black;
                    link2.RadioNetwork = this;
                    radionetworkObjects.Add(link2);
                    break;
                case 3:
                    RadioLink link3 = new RadioLink(startRadio.Connectors[0], endRadio.Connectors[0]);
                    link3.LinkType = linkType;
                    link3.BorderWidth = 2;
                    link3.BorderColor = Color.Lime;
                    link3.RadioNetwork = this;
                    radionetworkObjects.Add(link3);
                    break;
            }
        }

        /// <summary>
        /// Same duplicate rule as the IP overload. Pico links are always type 0, lime, width 2, and
        /// AutoLink is the only caller in this class.
        /// </summary>
        public void AddRadioLink(BasePicoRadio startRadio, BasePicoRadio endRadio)
        {
            foreach (RadioNetworkObject rno in radionetworkObjects)
            {
                if (rno is RadioLink)
                {
                    RadioLink link = rno as RadioLink;
                    if ((link.StartNode == startRadio.ID && link.EndNode == endRadio.ID)
                        || (link.StartNode == endRadio.ID && link.EndNode == startRadio.ID))
                    {
                        return;
                    }
                }
            }

            RadioLink link1 = new RadioLink(startRadio.Connectors[0], endRadio.Connectors[0]);
            link1.LinkType = 0;
            link1.BorderWidth = 2;
            link1.BorderColor = Color.Lime;
            link1.RadioNetwork = this;
            radionetworkObjects.Add(link1);
        }

        /// <summary>
        /// Removes every link that starts or ends at the radio, both from the collection and from
        /// the first-connector link list of each IP radio. Matches are gathered first because
        /// removing from the collection inside its own foreach would invalidate the enumerator.
        /// Only Connectors[0] link lists are searched.
        /// </summary>
        public void RemoveLinks(BaseIpRadio radio)
        {
            List<RadioNetworkObject> listToRemove = new List<RadioNetworkObject>();
            foreach (RadioNetworkObject rno in radionetworkObjects)
            {
                if (rno is RadioLink)
                {
                    RadioLink link = rno as RadioLink;
                    if (link.StartNode == radio.ID || link.EndNode == radio.ID)
                    {
                        listToRemove.Add(rno);
                    }
                }
            }

            foreach (RadioNetworkObject rno in listToRemove)
            {
                radionetworkObjects.Remove(rno);

                foreach (RadioNetworkObject tmp in radionetworkObjects)
                {
                    if (tmp is BaseIpRadio)
                    {
                        BaseIpRadio brNetwork = tmp as BaseIpRadio;
                        // Walks backwards so RemoveAt does not shift entries that are still to be
                        // checked.
                        for (int i = brNetwork.Connectors[0].Links.Count - 1; i >= 0; i--)
                        {
                            if (brNetwork.Connectors[0].Links[i].ID == rno.ID)
                            {
                                brNetwork.Connectors[0].Links.RemoveAt(i);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds parent links from address attributes. A non-master BaseRadio without a parent
        /// is paired with every BaseRadio whose unit address text equals its roaming address
        /// attribute. A pico radio whose OperatingMode is not Master is paired with every other
        /// pico radio whose A02_UnitAddress equals its A05_Roam. Pairs are collected first and
        /// linked afterwards because linking adds to the collection being enumerated.
        /// </summary>
        public void AutoLink()
        {
            // Flat list of pairs: each even index holds the parent and the following odd index the
            // child it should link to.
            ArrayList ListLink = new ArrayList();

            // No child for Mesh Network
            if (_RadioTemplate.UseUAV6 && NetworkType == "Mesh")
                return;

            foreach (RadioNetworkObject RadioDevice in radionetworkObjects)
            {
                if (RadioDevice is BaseRadio)
                {
                    // Radios that already have a parent keep it. Only orphans are relinked, such
                    // as radios left by DeleteLink or by ChangeOpMode.
                    if ((!(RadioDevice is MasterRadio)) && (RadioDevice.Parent == null))
                    {
                        BaseRadio Local = RadioDevice as BaseRadio;

                        foreach (RadioNetworkObject RadioDeviceTmp in radionetworkObjects)
                        {
                            if ((RadioDeviceTmp is BaseRadio) && (Local.RoamingAddressKey != null))
                            {
                                if ((RadioDeviceTmp as BaseRadio).UnitAddress.ToString() == Local.CustomizedAttribute[Local.RoamingAddressKey] as string)
                                {
                                    ListLink.Add(RadioDeviceTmp as BaseRadio);
                                    ListLink.Add(Local);
                                }
                            }
                        }
                    }
                }
                else if (RadioDevice is BasePicoRadio)
                {
                    // The pico mode is read from the OperatingMode text, not from the object's
                    // type.
                    BasePicoRadio Local = RadioDevice as BasePicoRadio;
                    if (Local.OperatingMode != "Master")
                    {
                        foreach (RadioNetworkObject RadioDeviceTmp in radionetworkObjects)
                        {
                            if ((RadioDeviceTmp is BasePicoRadio))
                            {
                                BasePicoRadio OtherDevice = RadioDeviceTmp as BasePicoRadio;

                                // Byte-wise equality of unit addresses keeps the radio from
                                // pairing with itself.
                                if (Utils.ByteArraysEqual(OtherDevice.UnitAddress, Local.UnitAddress))
                                {
                                    continue;
                                }
                                if (((string)Local.CustomizedAttribute["A05_Roam"]) == ((string)OtherDevice.CustomizedAttribute["A02_UnitAddress"]))
                                {
                                    ListLink.Add(OtherDevice);
                                    ListLink.Add(Local);
                                }
                            }
                        }
                    }
                }
            }

            if (ListLink.Count > 0)
            {
                // Steps through the pair list by two. The parent's type picks the AddRadioLink
                // overload, and each pair still passes that overload's own checks.
                for (int i = 0; i < ListLink.Count; i += 2)
                {
                    if (ListLink[i] is BaseRadio)
                        AddRadioLink(ListLink[i] as BaseRadio, ListLink[i + 1] as BaseRadio);
                    else if (ListLink[i] is BasePicoRadio)
                        AddRadioLink(ListLink[i] as BasePicoRadio, ListLink[i + 1] as BasePicoRadio);
                }
            }
        }

        // delete element
        public void DeleteElement(RadioNetworkObject el)
        {
            // Removes an object and everything that hangs on it; null does nothing. A link goes
            // through DeleteLink alone. A node first loses every link on each of its connectors,
            // then leaves the selection and the collection. Deleting an IP radio also deletes,
            // recursively, every IP radio whose EmbeddedIn equals its MAC address. When no
            // RepeaterRadio remains afterwards, the repeater flag is switched to No.
            if (el != null)
            {

                if (el is BaseLinkElement)
                {
                    BaseLinkElement link = (BaseLinkElement)el;
                    DeleteLink(link);
                    return;
                }
                else if (el is NodeElement)
                {
                    NodeElement node = (NodeElement)el;
                    if (node.Connectors != null)
                    {
                        foreach (ConnectorElement conn in node.Connectors)
                        {
                            // Iterates backwards because DeleteLink removes the link from this
                            // same list.
                            for (int i = conn.Links.Count - 1; i >= 0; i--)
                            {
                                BaseLinkElement link = (BaseLinkElement)conn.Links[i];
                                DeleteLink(link);
                            }
                        }
                    }
                }

                if (SelectedElements.Contains(el)) selectedElements.Remove(el);
                radionetworkObjects.Remove(el);

                if (el is BaseIpRadio)
                {
                    // Embedded radios are collected before any is deleted because each recursive
                    // DeleteElement removes from the collection being scanned;
                    // ProcessDiscoveryInfo is what sets EmbeddedIn.
                    List<BaseIpRadio> dynamicRadios = new List<BaseIpRadio>();

                    foreach (RadioNetworkObject rno in RadioNetworkObjects)
                    {
                        if (rno is BaseIpRadio && (rno as BaseIpRadio).EmbeddedIn == (el as BaseIpRadio).MacAddress)
                            dynamicRadios.Add(rno as BaseIpRadio);
                    }

                    foreach (BaseIpRadio br in dynamicRadios)
                    {
                        DeleteElement(br);
                    }
                }

                // Raises PropertyChanged and then AppearancePropertyChanged; with embedded radios
                // this happens once more for each recursive delete.
                OnAppearancePropertyChanged(new EventArgs());

                bool remain = false;
                foreach(RadioNetworkObject rno in RadioNetworkObjects)
                {
                    if (rno is RepeaterRadio)
                    {
                        remain = true;
                        break;
                    }
                }

                // The flag lives on the network when the template name contains Trans. Otherwise
                // it lives on the first MasterRadio, under the first key containing RepeaterYesNo.
                // ValidateAddType sets the same place to Yes.
                if (!remain)
                {
                    if (_RadioTemplate.RadioTemplateName.Contains("Trans"))
                    {
                        CustomizedAttribute["N05_RepeaterYesNo"] = "No";
                    }
                    else
                    {
                        foreach (RadioNetworkObject rno in RadioNetworkObjects)
                        {
                            if (rno is MasterRadio)
                            {
                                MasterRadio mr = rno as MasterRadio;
                                foreach (string key in mr.CustomizedAttribute.Keys)
                                {
                                    if (key.Contains("RepeaterYesNo"))
                                    {
                                        // Breaking right after the write matters. The SortedList
                                        // indexer setter changes the list's version, so advancing
                                        // the Keys enumerator again would throw
                                        // InvalidOperationException.
                                        mr.CustomizedAttribute[key] = "No";
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
            el = null;
        }

        /// <summary>
        /// Deletes from the end of the selection backwards. One delete can remove several selected
        /// entries, such as the links of a deleted node, so the guard skips indexes the shrunken
        /// list no longer has. With three selected and index 2 removing two of them, the count
        /// drops to 1, index 1 is skipped and index 0 is deleted.
        /// </summary>
        public void DeleteSelectedElements()
        {
            for (int i = this.selectedElements.Count - 1; i >= 0; i--)
            {
                if (i >= this.selectedElements.Count)
                    continue;
                DeleteElement(this.selectedElements[i]);
            }
        }

        /// <summary>
        /// Detaches a link from both connectors, the collection and the selection, then undoes the
        /// parent relation AddLink made. The radio on the second connector loses its parent and
        /// leaves the first radio's Children. Raises the appearance event; null does nothing.
        /// </summary>
        public void DeleteLink(BaseLinkElement lnk)
        {
            if (lnk != null)
            {
                lnk.Connector1.RemoveLink(lnk);
                lnk.Connector2.RemoveLink(lnk);
                if (radionetworkObjects.Contains(lnk)) radionetworkObjects.Remove(lnk);
                if (selectedElements.Contains(lnk)) selectedElements.Remove(lnk);
                if (lnk.Connector2.ParentObject is BaseRadio)
                {
                    (lnk.Connector2.ParentObject as BaseRadio).SetParent(null);
                    if ((lnk.Connector1.ParentObject as BaseRadio).Children.Contains(lnk.Connector2.ParentObject))
                    {
                        (lnk.Connector1.ParentObject as BaseRadio).Children.Remove(lnk.Connector2.ParentObject);
                    }
                }
                OnAppearancePropertyChanged(new EventArgs());
            }
        }

        public void ClearSelection()
        {
            selectedElements.Clear();
        }

        /// <summary>
        /// Selects nodes only; links stay unselected even though they are in the collection.
        /// </summary>
        public void SelectAll()
        {
            selectedElements.Clear();
            foreach (RadioNetworkObject el in radionetworkObjects)
            {
                if (el is NodeElement)
                    selectedElements.Add(el);
            }
        }

        // we need a public accessor property so we can serialize it and its children 
        public RadioNetworkObjectCollection Elements
        {
            // Returns the same live collection as RadioNetworkObjects, so changes made through it
            // bypass the link and parent bookkeeping of the editing methods.
            get { return radionetworkObjects; }
        }

        /// <summary>
        /// Live selection list: DeleteSelectedElements walks it while DeleteElement shrinks it.
        /// </summary>
        public RadioNetworkObjectCollection SelectedElements
        {
            get { return selectedElements; }
        }

        /// <summary>
        /// Setting raises PropertyChanged even when the value is unchanged.
        /// </summary>
        public RadioNetworkViewerAction Action
        {
            get { return action; }
            set
            {
                action = value;
                OnPropertyChanged(new EventArgs());
            }
        }

        protected virtual void OnPropertyChanged(EventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }


        /// <summary>
        /// NonSerialized on the backing field keeps the subscribers' delegates out of binary
        /// serialization of the network.
        /// </summary>
        [field: NonSerialized]
        public event System.EventHandler PropertyChanged;

        /// <summary>
        /// Appearance changes notify both events, PropertyChanged first, so a listener on either
        /// one sees deletions and link changes.
        /// </summary>
        protected virtual void OnAppearancePropertyChanged(EventArgs e)
        {
            OnPropertyChanged(e);

            if (AppearancePropertyChanged != null)
                AppearancePropertyChanged(this, e);
        }


        [field: NonSerialized]
        public event System.EventHandler AppearancePropertyChanged;

        void IDeserializationCallback.OnDeserialization(object sender)
        {
        }

        /// <summary>
        /// Derives the name, directory and URL from the file path and fills every table slot. The
        /// sixteen frequency tables get unit address 0 and eight ranges of 65535 to 65535. The
        /// sixty-four channel entries get frequency and BwDir 0. A file loaded later overwrites
        /// only the slots it lists.
        /// </summary>
        public RadioNetwork(string uri)
        {
            url = uri;
            baseUri = Utils.GetParentDirectory(uri);
            // For a path ending in net.otd the name becomes net.
            radionetworkName = System.IO.Path.GetFileNameWithoutExtension(url);

            for (int i = 0; i < frequency_tables.Length; i++)
            {
                FrequencyTable tbl = new FrequencyTable();
                tbl.UnitAddress = 0;
                for (int j = 0; j < 8; j++)
                {
                    tbl.FreqRanges[j] = new FrequencyRange();
                    tbl.FreqRanges[j].StartFreq = 65535;
                    tbl.FreqRanges[j].EndFreq = 65535;
                }
                frequency_tables[i] = tbl;
            }

            for (int i = 0; i < channel_tables.Length; i++)
            {
                ChannelTable tbl = new ChannelTable();
                tbl.Frequency = 0;
                tbl.BwDir = 0;
                channel_tables[i] = tbl;
            }
        }

        public string Name
        {
            get { return radionetworkName; }
        }

        public string Description
        {
            get { return radionetworkDescription; }
            set { radionetworkDescription = value; }
        }

        public string MapType
        {
            get { return mapType; }
            set { mapType = value; }
        }

        public double ZoomLevel
        {
            get { return zoomLevel; }
            set { zoomLevel = value; }
        }

        public double CenterLat
        {
            get { return centerLat; }
            set { centerLat = value; }
        }

        public double CenterLng
        {
            get { return centerLng; }
            set { centerLng = value; }
        }


        /// <summary>
        /// Reads a network document into this instance in a fixed order: root attributes, template,
        /// connection settings, modules, network attributes, folders, objects, then the three
        /// tables. A missing root, template, Modules or Attributes element throws
        /// RadioNetworkEngineException; the other sections are optional. Folders and objects are
        /// appended to the existing lists, so the target should be fresh, as in LoadRadioNetwork
        /// and Clone.
        /// </summary>
        private void Load(XmlDocument doc, System.IO.ErrorEventHandler errorHandler)
        {
            #region RadioNetwork tag
            XmlElement radionetworkEle;

            try
            {
                // doc[TAG] returns null when the root is absent. The first HasAttribute then
                // throws inside the try and surfaces as RadioNetworkEngineException, as do
                // Enum.Parse and Convert failures on root attributes.
                radionetworkEle = doc[TAG_RADIONETWORK];

                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_DESCRIPTION))
                {
                    this.Description = radionetworkEle.GetAttribute(ATTR_RADIONETWORK_DESCRIPTION);
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_VERSION))
                {
                    this.version = radionetworkEle.GetAttribute(ATTR_RADIONETWORK_VERSION);
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_DEFAULT))
                {
                    this.m_selected_default_model = (RadioNetwork.DEFAULT_MODEL)Enum.Parse(typeof(RadioNetwork.DEFAULT_MODEL), radionetworkEle.GetAttribute(ATTR_RADIONETWORK_DEFAULT));
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_ISPOINT2POINT))
                {
                    this.IsPoint2Point = System.Convert.ToBoolean(radionetworkEle.GetAttribute(ATTR_RADIONETWORK_ISPOINT2POINT));
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_MAPTYPE))
                {
                    this.MapType = radionetworkEle.GetAttribute(ATTR_RADIONETWORK_MAPTYPE);
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_ZOOMLEVEL))
                {
                    this.ZoomLevel = System.Convert.ToDouble(radionetworkEle.GetAttribute(ATTR_RADIONETWORK_ZOOMLEVEL));
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_CENTERLAT))
                {
                    this.CenterLat = System.Convert.ToDouble(radionetworkEle.GetAttribute(ATTR_RADIONETWORK_CENTERLAT));
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_CENTERLNG))
                {
                    this.CenterLng = System.Convert.ToDouble(radionetworkEle.GetAttribute(ATTR_RADIONETWORK_CENTERLNG));
                }
            }
            catch (Exception ex)
            {
                throw new RadioNetworkEngineException("Can find radionetwork information from XML file. Additional information: " + ex.Message);
            }


            // The template element is required and the template must load. Unlike the public
            // overload, this one also throws when LoadRadioTemplate returns null.
            XmlElement radiotemplateEle = radionetworkEle[TAG_RADIOTEMPLATE];
            if (radiotemplateEle != null)
            {
                this.RadioTemplateFile = radiotemplateEle.GetAttribute(ATTR_RADIOTEMPLATE_FILE);
                _RadioTemplate = RadioTemplate.LoadRadioTemplate(RadioTemplateFile);
                if (null == _RadioTemplate)
                    throw new RadioNetworkEngineException("Error: Can't Read Radio Network Template.");
            }
            else
            {
                throw new RadioNetworkEngineException("Error: Can't Read Radio Network Template information from XML file.");
            }
            #endregion RadioNetwork tag

            // Connection settings are optional one by one: a missing element keeps the field's
            // default. An unparsable value throws from Enum.Parse or int.Parse without being
            // wrapped.
            XmlElement serialMethodEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_METHOD];
            if (serialMethodEle != null)
            {
                this.SerialMethod = (CommunicationMethod)Enum.Parse(typeof(CommunicationMethod), serialMethodEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            }
            XmlElement serialportEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_PORT];
            if (serialportEle != null)
            {
                this.SerialPort = serialportEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            }
            XmlElement serialbaudrateEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_BAUDRATE];
            if (serialbaudrateEle != null)
            {
                this.SerialBaudRate = (BaudRate)Enum.Parse(typeof(BaudRate), serialbaudrateEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            }
            XmlElement serialdatabitsEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_DATABITS];
            if (serialdatabitsEle != null)
            {
                this.SerialDataBits = int.Parse(serialdatabitsEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            }
            XmlElement serialparityEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_PARITY];
            if (serialparityEle != null)
            {
                this.SerialParity = (Parity)Enum.Parse(typeof(Parity), serialparityEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            } XmlElement serialstopbitsEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_STOPBITS];
            if (serialstopbitsEle != null)
            {
                this.SerialStopBits = (StopBits)Enum.Parse(typeof(StopBits), serialstopbitsEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            }
            XmlElement serialipaddressEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_IPADDRESS];
            if (serialipaddressEle != null)
            {
                this.IpAddress = serialipaddressEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            }
            XmlElement serialipportEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_IPPORT];
            if (serialipportEle != null)
            {
                this.IpPort = int.Parse(serialipportEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            }

            // Populate the Customzied Attributes 
            Utils.PopulateCustomizedAttribute(this);

            #region radionetwork modules
            XmlElement radionetworkModulesEle = radionetworkEle[TAG_RADIONETWORK_MODULES];
            if (radionetworkModulesEle == null)
            {
                throw new RadioNetworkEngineException("Module information is missing for RadioNetwork");
            }
            XmlElement[] moduleEles = Utils.GetOnlyChildElementsByTagName(radionetworkModulesEle, TAG_RADIONETWORK_MODULE);
            // Each listed module not yet in RadioNetworkObjectCache is loaded from the application
            // base directory by file name alone, discarding any directory in the saved name. A
            // load failure of any kind becomes RadioNetworkEngineException. All modules are
            // registered before any object element reaches RadioNetworkObject.Create below.
            foreach (XmlElement moduleEle in moduleEles)
            {
                string strAssembly = moduleEle.GetAttribute(ATTR_RADIONETWORK_MODULE_NAME);
                if (!RadioNetworkObjectCache.ContainsModule(strAssembly))
                {

                    {
                        Assembly asm = null;
                        try
                        {
                            asm = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(strAssembly)));
                        }
                        catch (Exception)
                        {
                            asm = null;
                        }
                        if (asm == null)
                        {
                            throw new RadioNetworkEngineException("Erroring loading assembly " + strAssembly);
                        }
                        RadioNetworkObjectCache.AddAssembly(asm);
                    }

                }
            }
            #endregion radionetwork modules

            #region radionetwork attributes
            // Only names that Utils.PopulateCustomizedAttribute already created earlier in this
            // method are taken, and attributes under any other name are dropped. The populate call
            // must therefore stay ahead of this loop.
            XmlElement radionetworkAttributesEle = radionetworkEle[TAG_RADIONETWORK_ATTRIBUTES];
            if (radionetworkAttributesEle == null)
            {
                throw new RadioNetworkEngineException("Network Attribute information is missing for RadioNetwork");
            }
            XmlElement[] attributeEles = Utils.GetOnlyChildElementsByTagName(radionetworkAttributesEle, TAG_RADIONETWORK_ATTRIBUTE);
            foreach (XmlElement attributeEle in attributeEles)
            {
                string attrName = attributeEle.GetAttribute(ATTR_RADIONETWORK_ATTRIBUTE_NAME);

                if (this.CustomizedAttribute.ContainsKey(attrName))
                {
                    this.CustomizedAttribute[attrName] = attributeEle.GetAttribute(ATTR_RADIONETWORK_ATTRIBUTE_VALUE);
                }
            }
            #endregion radionetwork attributes

            #region RadioNetwork Folders

            // Folder children are read in document order. Here a parse error for Visible or Color
            // is swallowed, and the folder is still added with whatever was set before the error;
            // an empty Color means Transparent.
            if (radionetworkEle[TAG_RADIONETWORK_FOLDERS] != null)
            {
                foreach (XmlElement folderEle in radionetworkEle[TAG_RADIONETWORK_FOLDERS])
                {
                    FolderObject folderObject = new FolderObject(folderEle.GetAttribute(ATTR_RADIONETWORK_FOLDER_FULLPATH));
                    try                    
                    {
                        folderObject.Visible = bool.Parse(folderEle.GetAttribute(ATTR_RADIONETWORK_FOLDER_VISIBLE));
                        string color = folderEle.GetAttribute(ATTR_RADIONETWORK_FOLDER_COLOR);
                        if (color != string.Empty)
                            folderObject.Color = Color.FromArgb(int.Parse(color));
                        else
                            folderObject.Color = Color.Transparent;
                    }
                    catch { }
                    folders.Add(folderObject);
                }
            }
            #endregion RadioNetwork Folders

            #region RadioNetworkObjects

            XmlElement radionetworkObjectsEle = radionetworkEle[TAG_RADIONETWORK_OBJECTS];
            XmlElement[] radionetworkObjectEles = Utils.GetOnlyChildElementsByTagName(radionetworkObjectsEle, "RadioNetworkObject");

            RadioNetworkObject rno;

            // Non-link objects are added as read. A saved link is not kept itself: its endpoints
            // are looked up by ID among objects already added, and the matching AddRadioLink
            // overload builds a fresh link. Endpoints must therefore precede links in the file,
            // which ToXml ensures by writing radios first. A link whose endpoints are missing, of
            // mixed kinds or pico radios is dropped.
            foreach (XmlElement radionetworkObjectEle in radionetworkObjectEles)
            {
                rno = RadioNetworkObject.Create(this, radionetworkObjectEle);
                rno.Load(radionetworkObjectEle);

                if (rno is RadioLink)
                {
                    RadioLink link = rno as RadioLink;
                    RadioNetworkObject start = GetRadioNetworkObject(link.StartNode);
                    RadioNetworkObject end = GetRadioNetworkObject(link.EndNode);

                    if (start is BaseRadio && end is BaseRadio)
                    {
                        // For BaseRadio endpoints the link is rebuilt through AddLink, so the end
                        // radio's roaming address attribute is rewritten from the start radio's
                        // unit address.
                        BaseRadio startRadio = GetRadioNetworkObject(link.StartNode) as BaseRadio;
                        BaseRadio endRadio = GetRadioNetworkObject(link.EndNode) as BaseRadio;
                        AddRadioLink(startRadio, endRadio);
                    }
                    else if (start is BaseIpRadio && end is BaseIpRadio)
                    {
                        BaseIpRadio startRadio = GetRadioNetworkObject(link.StartNode) as BaseIpRadio;
                        BaseIpRadio endRadio = GetRadioNetworkObject(link.EndNode) as BaseIpRadio;
                        AddRadioLink(startRadio, endRadio, link.LinkType);
                    }

                }
                else
                {
                    RadioNetworkObjects.Add(rno);
                }
            }
            #endregion RadioNetworkObjects

            #region RestrictFreq Table
            //**************RestrictFreq Table*******************
            XmlElement radionetworkfreqtableEle = radionetworkEle[TAG_RADIONETWORK_RESTRICT_FREQ_TABLES];
            // Tables fill slots 0 upward in document order, at most MAX_FREQ_TABLES; extra
            // elements are ignored and unreached slots keep their constructor defaults. Each
            // element needs UA and all sixteen range attributes, because GetAttribute yields an
            // empty string for a missing one and Convert.ToUInt16 rejects it.
            int freq_count = 0;
            if (radionetworkfreqtableEle != null)
            {
                foreach (XmlElement freqtableEle in radionetworkfreqtableEle)
                {
                    this.frequency_tables[freq_count] = new FrequencyTable();
                    this.frequency_tables[freq_count].UnitAddress = System.Convert.ToUInt16(freqtableEle.GetAttribute(ATTR_RADIONETWORK_FREQ_UA));
                    for (int i = 0; i < 8; i++)
                    {
                        this.frequency_tables[freq_count].FreqRanges[i] = new FrequencyRange();
                        this.frequency_tables[freq_count].FreqRanges[i].StartFreq = System.Convert.ToUInt16(freqtableEle.GetAttribute(ATTR_RADIONETWORK_FREQ_RANGE_START + i.ToString()));
                        this.frequency_tables[freq_count].FreqRanges[i].EndFreq = System.Convert.ToUInt16(freqtableEle.GetAttribute(ATTR_RADIONETWORK_FREQ_RANGE_END + i.ToString()));
                    }

                    freq_count++;
                    if (freq_count >= RadioNetwork.MAX_FREQ_TABLES)
                        break;
                }
            }
            #endregion RestrictFreq Table

            #region Channel Table
            //**************Channel Table*******************
            XmlElement radionetworkchanneltableEle = radionetworkEle[TAG_RADIONETWORK_CHANNEL_TABLES];
            if (radionetworkchanneltableEle != null)
            {
                foreach (XmlElement channeltableEle in radionetworkchanneltableEle)
                {
                    // Entries go to the slot named by their Channel attribute, so their order in
                    // the file does not matter; numbers outside 0 to 63 are skipped.
                    int channel = System.Convert.ToInt32(channeltableEle.GetAttribute(ATTR_RADIONETWORK_CHANNEL));
                    if (channel >= 0 && channel < RadioNetwork.MAX_CHANNEL_TABLES)
                    {
                        this.channel_tables[channel] = new ChannelTable();
                        this.channel_tables[channel].Frequency = System.Convert.ToUInt32(channeltableEle.GetAttribute(ATTR_RADIONETWORK_CHANNEL_FREQ));
                        this.channel_tables[channel].BwDir = System.Convert.ToByte(channeltableEle.GetAttribute(ATTR_RADIONETWORK_CHANNEL_BW_DIR));
                    }
                }
            }
            #endregion Channel Table

            #region Freq Hop Table
            //**************FreqHop Table********************
            XmlElement radionetworkfreqhoptableEle = radionetworkEle[TAG_RADIONETWORK_FREQ_HOP_TABLE];
            if (radionetworkfreqhoptableEle != null)
            {
                // Values fill freq_hop_table from slot 0 in document order. The array has 100
                // slots, and a file written by ToXml lists exactly that many.
                int hop_count = 0;
                foreach (XmlElement freqhoptableEle in radionetworkfreqhoptableEle)
                {
                    System.UInt32 hop_value = System.Convert.ToUInt32(freqhoptableEle.GetAttribute(ATTR_RADIONETWORK_FREQ_HOP_FREQ));
                    this.freq_hop_table[hop_count] = hop_value;
                    hop_count++;
                }
            }
            #endregion Freq Hop Table
        }

        /// <summary>
        /// Follows the same sequence as the private overload but starts from an already located
        /// RadioNetwork element, such as one nested by ToXml(doc, tpEle). It does not throw when
        /// LoadRadioTemplate returns null, and folder parse errors propagate instead of being
        /// swallowed.
        /// </summary>
        public void Load(XmlElement radionetworkEle, ErrorEventHandler errorHandler)
        {
            #region RadioNetwork tag

            try
            {
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_DESCRIPTION))
                {
                    this.Description = radionetworkEle.GetAttribute(ATTR_RADIONETWORK_DESCRIPTION);
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_VERSION))
                {
                    this.version = radionetworkEle.GetAttribute(ATTR_RADIONETWORK_VERSION);
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_DEFAULT))
                {
                    this.m_selected_default_model = (RadioNetwork.DEFAULT_MODEL)Enum.Parse(typeof(RadioNetwork.DEFAULT_MODEL), radionetworkEle.GetAttribute(ATTR_RADIONETWORK_DEFAULT));
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_ISPOINT2POINT))
                {
                    this.IsPoint2Point = System.Convert.ToBoolean(radionetworkEle.GetAttribute(ATTR_RADIONETWORK_ISPOINT2POINT));
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_MAPTYPE))
                {
                    this.MapType = radionetworkEle.GetAttribute(ATTR_RADIONETWORK_MAPTYPE);
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_ZOOMLEVEL))
                {
                    this.ZoomLevel = System.Convert.ToDouble(radionetworkEle.GetAttribute(ATTR_RADIONETWORK_ZOOMLEVEL));
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_CENTERLAT))
                {
                    this.CenterLat = System.Convert.ToDouble(radionetworkEle.GetAttribute(ATTR_RADIONETWORK_CENTERLAT));
                }
                if (radionetworkEle.HasAttribute(ATTR_RADIONETWORK_CENTERLNG))
                {
                    this.CenterLng = System.Convert.ToDouble(radionetworkEle.GetAttribute(ATTR_RADIONETWORK_CENTERLNG));
                }
            }
            catch (Exception ex)
            {
                throw new RadioNetworkEngineException("Can find radionetwork information from XML file. Additional information: " + ex.Message);
            }


            XmlElement radiotemplateEle = radionetworkEle[TAG_RADIOTEMPLATE];
            if (radiotemplateEle != null)
            {
                this.RadioTemplateFile = radiotemplateEle.GetAttribute(ATTR_RADIOTEMPLATE_FILE);
                // _RadioTemplate may stay null here, while later calls that read it, such as
                // AutoLink or either ToXml, expect it set.
                _RadioTemplate = RadioTemplate.LoadRadioTemplate(RadioTemplateFile);
            }
            else
            {
                throw new RadioNetworkEngineException("Error: Can't Read Radio Network Template information from XML file.");
            }
            #endregion RadioNetwork tag

            XmlElement serialMethodEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_METHOD];
            if (serialMethodEle != null)
            {
                this.SerialMethod = (CommunicationMethod)Enum.Parse(typeof(CommunicationMethod), serialMethodEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            }
            XmlElement serialportEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_PORT];
            if (serialportEle != null)
            {
                this.SerialPort = serialportEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            }
            XmlElement serialbaudrateEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_BAUDRATE];
            if (serialbaudrateEle != null)
            {
                this.SerialBaudRate = (BaudRate)Enum.Parse(typeof(BaudRate), serialbaudrateEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            }
            XmlElement serialdatabitsEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_DATABITS];
            if (serialdatabitsEle != null)
            {
                this.SerialDataBits = int.Parse(serialdatabitsEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            }
            XmlElement serialparityEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_PARITY];
            if (serialparityEle != null)
            {
                this.SerialParity = (Parity)Enum.Parse(typeof(Parity), serialparityEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            } XmlElement serialstopbitsEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_STOPBITS];
            if (serialstopbitsEle != null)
            {
                this.SerialStopBits = (StopBits)Enum.Parse(typeof(StopBits), serialstopbitsEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            }
            XmlElement serialipaddressEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_IPADDRESS];
            if (serialipaddressEle != null)
            {
                this.IpAddress = serialipaddressEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            }
            XmlElement serialipportEle = radionetworkEle[TAG_RADIONETWORK_SERIAL_IPPORT];
            if (serialipportEle != null)
            {
                this.IpPort = int.Parse(serialipportEle.GetAttribute(ATTR_RADIONETWORK_SERIAL_VALUE));
            }

            // Populate the Customzied Attributes 
            Utils.PopulateCustomizedAttribute(this);

            #region radionetwork modules
            XmlElement radionetworkModulesEle = radionetworkEle[TAG_RADIONETWORK_MODULES];
            if (radionetworkModulesEle == null)
            {
                throw new RadioNetworkEngineException("Module information is missing for RadioNetwork");
            }
            XmlElement[] moduleEles = Utils.GetOnlyChildElementsByTagName(radionetworkModulesEle, TAG_RADIONETWORK_MODULE);
            foreach (XmlElement moduleEle in moduleEles)
            {
                string strAssembly = moduleEle.GetAttribute(ATTR_RADIONETWORK_MODULE_NAME);
                if (!RadioNetworkObjectCache.ContainsModule(strAssembly))
                {

                    {
                        Assembly asm = null;
                        try
                        {
                            asm = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(strAssembly)));
                        }
                        catch (Exception)
                        {
                            asm = null;
                        }
                        if (asm == null)
                        {
                            throw new RadioNetworkEngineException("Erroring loading assembly " + strAssembly);
                        }
                        RadioNetworkObjectCache.AddAssembly(asm);
                    }

                }
            }
            #endregion radionetwork modules

            #region radionetwork attributes
            XmlElement radionetworkAttributesEle = radionetworkEle[TAG_RADIONETWORK_ATTRIBUTES];
            if (radionetworkAttributesEle == null)
            {
                throw new RadioNetworkEngineException("Network Attribute information is missing for RadioNetwork");
            }
            XmlElement[] attributeEles = Utils.GetOnlyChildElementsByTagName(radionetworkAttributesEle, TAG_RADIONETWORK_ATTRIBUTE);
            foreach (XmlElement attributeEle in attributeEles)
            {
                string attrName = attributeEle.GetAttribute(ATTR_RADIONETWORK_ATTRIBUTE_NAME);
                
                if (this.CustomizedAttribute.ContainsKey(attrName))
                {
                    this.CustomizedAttribute[attrName] = attributeEle.GetAttribute(ATTR_RADIONETWORK_ATTRIBUTE_VALUE);
                }
            }
            #endregion radionetwork attributes

            #region RadioNetwork Folders

            if (radionetworkEle[TAG_RADIONETWORK_FOLDERS] != null)
            {
                foreach (XmlElement folderEle in radionetworkEle[TAG_RADIONETWORK_FOLDERS])
                {
                    FolderObject folderObject = new FolderObject(folderEle.GetAttribute(ATTR_RADIONETWORK_FOLDER_FULLPATH));
                    // bool.Parse and int.Parse failures propagate out of Load here.
                    folderObject.Visible = bool.Parse(folderEle.GetAttribute(ATTR_RADIONETWORK_FOLDER_VISIBLE));
                    string color = folderEle.GetAttribute(ATTR_RADIONETWORK_FOLDER_COLOR);
                    if(color != string.Empty)
                        folderObject.Color = Color.FromArgb(int.Parse(color));
                    else
                        folderObject.Color = Color.Transparent;
                    folders.Add(folderObject);
                }
            }
            #endregion RadioNetwork Folders

            #region RadioNetworkObjects

            XmlElement radionetworkObjectsEle = radionetworkEle[TAG_RADIONETWORK_OBJECTS];
            XmlElement[] radionetworkObjectEles = Utils.GetOnlyChildElementsByTagName(radionetworkObjectsEle, "RadioNetworkObject");

            RadioNetworkObject rno;

            foreach (XmlElement radionetworkObjectEle in radionetworkObjectEles)
            {
                rno = RadioNetworkObject.Create(this, radionetworkObjectEle);
                rno.Load(radionetworkObjectEle);

                if (rno is RadioLink)
                {
                    RadioLink link = rno as RadioLink;
                    RadioNetworkObject start = GetRadioNetworkObject(link.StartNode);
                    RadioNetworkObject end = GetRadioNetworkObject(link.EndNode);

                    // Same endpoint resolution as the private overload: only BaseRadio pairs and
                    // BaseIpRadio pairs are rebuilt.
                    if (start is BaseRadio && end is BaseRadio)
                        AddRadioLink((BaseRadio)start, (BaseRadio)end);
                    else if (start is BaseIpRadio && end is BaseIpRadio)
                        AddRadioLink((BaseIpRadio)start, (BaseIpRadio)end, link.LinkType);

                }
                else
                {
                    RadioNetworkObjects.Add(rno);
                }
            }
            #endregion RadioNetworkObjects

            #region RestrictFreq Table
            //**************RestrictFreq Table*******************
            XmlElement radionetworkfreqtableEle = radionetworkEle[TAG_RADIONETWORK_RESTRICT_FREQ_TABLES];
            int freq_count = 0;
            if (radionetworkfreqtableEle != null)
            {
                foreach (XmlElement freqtableEle in radionetworkfreqtableEle)
                {
                    this.frequency_tables[freq_count] = new FrequencyTable();
                    this.frequency_tables[freq_count].UnitAddress = System.Convert.ToUInt16(freqtableEle.GetAttribute(ATTR_RADIONETWORK_FREQ_UA));
                    for (int i = 0; i < 8; i++)
                    {
                        this.frequency_tables[freq_count].FreqRanges[i] = new FrequencyRange();
                        this.frequency_tables[freq_count].FreqRanges[i].StartFreq = System.Convert.ToUInt16(freqtableEle.GetAttribute(ATTR_RADIONETWORK_FREQ_RANGE_START + i.ToString()));
                        this.frequency_tables[freq_count].FreqRanges[i].EndFreq = System.Convert.ToUInt16(freqtableEle.GetAttribute(ATTR_RADIONETWORK_FREQ_RANGE_END + i.ToString()));
                    }

                    freq_count++;
                    if (freq_count >= RadioNetwork.MAX_FREQ_TABLES)
                        break;
                }
            }
            #endregion RestrictFreq Table

            #region Channel Table
            //**************Channel Table*******************
            XmlElement radionetworkchanneltableEle = radionetworkEle[TAG_RADIONETWORK_CHANNEL_TABLES];
            if (radionetworkchanneltableEle != null)
            {
                foreach (XmlElement channeltableEle in radionetworkchanneltableEle)
                {
                    int channel = System.Convert.ToInt32(channeltableEle.GetAttribute(ATTR_RADIONETWORK_CHANNEL));
                    if (channel >= 0 && channel < RadioNetwork.MAX_CHANNEL_TABLES)
                    {
                        this.channel_tables[channel] = new ChannelTable();
                        this.channel_tables[channel].Frequency = System.Convert.ToUInt32(channeltableEle.GetAttribute(ATTR_RADIONETWORK_CHANNEL_FREQ));
                        this.channel_tables[channel].BwDir = System.Convert.ToByte(channeltableEle.GetAttribute(ATTR_RADIONETWORK_CHANNEL_BW_DIR));
                    }
                }
            }
            #endregion Channel Table

            #region Freq Hop Table
            //**************FreqHop Table********************
            XmlElement radionetworkfreqhoptableEle = radionetworkEle[TAG_RADIONETWORK_FREQ_HOP_TABLE];
            if (radionetworkfreqhoptableEle != null)
            {
                int hop_count = 0;
                foreach (XmlElement freqhoptableEle in radionetworkfreqhoptableEle)
                {
                    System.UInt32 hop_value = System.Convert.ToUInt32(freqhoptableEle.GetAttribute(ATTR_RADIONETWORK_FREQ_HOP_FREQ));
                    this.freq_hop_table[hop_count] = hop_value;
                    hop_count++;
                }
            }
            #endregion Freq Hop Table
        }


        /// <summary>
        /// Returns a loaded network or null. Null covers a missing file and any exception during
        /// parsing or Load, whose message goes to the console, so callers cannot tell the cases
        /// apart.
        /// </summary>
        public static RadioNetwork LoadRadioNetwork(string uri)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver the parser does not fetch external resources, such as a DTD
            // referenced by the file.
            doc.XmlResolver = null;
            RadioNetwork radionetwork = null;

            // A missing file returns null without an exception or a console message.
            if (System.IO.File.Exists(uri))
            {
                try
                {
                    doc.Load(uri);
                    // The instance is built only after the XML parsed, so a malformed file never
                    // yields a half-made network.
                    radionetwork = new RadioNetwork(uri);
                    radionetwork.Load(doc, null);
                }
                catch (Exception ex)
                {
                    radionetwork = null;
                    Console.WriteLine(ex.Message);
                }
            }
            return radionetwork;
        }

        /// <summary>
        /// Writes the network as the root element of doc, so doc must be empty; XmlDocument refuses
        /// a second root element. Section order matches what Load reads, and _radiotemplate must be
        /// set because the table sections test its flags.
        /// </summary>
        private void ToXml(XmlDocument doc)
        {
            //***************Load RadioNetwork node*************
            #region RadioNetwork element
            XmlElement radionetworkEle = doc.CreateElement(TAG_RADIONETWORK);
            doc.AppendChild(radionetworkEle);
            XmlAttribute attr = doc.CreateAttribute(ATTR_RADIONETWORK_NAME);
            attr.Value = this.Name;
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_DESCRIPTION);
            attr.Value = this.Description;
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_VERSION);
            attr.Value = this.version;
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_DEFAULT);
            attr.Value = m_selected_default_model.ToString();
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_ISPOINT2POINT);
            attr.Value = IsPoint2Point.ToString();
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_MAPTYPE);
            attr.Value = this.MapType;
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_ZOOMLEVEL);
            attr.Value = this.ZoomLevel.ToString();
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_CENTERLAT);
            attr.Value = this.CenterLat.ToString();
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_CENTERLNG);
            attr.Value = this.CenterLng.ToString();
            radionetworkEle.Attributes.Append(attr);

            XmlElement radiotemplateEle = doc.CreateElement(TAG_RADIOTEMPLATE);
            radionetworkEle.AppendChild(radiotemplateEle);
            attr = doc.CreateAttribute(ATTR_RADIOTEMPLATE_FILE);
            // Only the file name is saved, and Load hands that name back to
            // RadioTemplate.LoadRadioTemplate.
            attr.Value = System.IO.Path.GetFileName(this.RadioTemplateFile);
            radiotemplateEle.Attributes.Append(attr);
            #endregion RadioNetwork element

            XmlElement serialmethodEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_METHOD);
            radionetworkEle.AppendChild(serialmethodEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialMethod.ToString();
            serialmethodEle.Attributes.Append(attr);
            XmlElement serialportEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_PORT);
            radionetworkEle.AppendChild(serialportEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialPort.ToString();
            serialportEle.Attributes.Append(attr);
            XmlElement serialbaudrateEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_BAUDRATE);
            radionetworkEle.AppendChild(serialbaudrateEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialBaudRate.ToString();
            serialbaudrateEle.Attributes.Append(attr);
            XmlElement serialdatabitsEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_DATABITS);
            radionetworkEle.AppendChild(serialdatabitsEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialDataBits.ToString();
            serialdatabitsEle.Attributes.Append(attr);
            XmlElement serialparityEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_PARITY);
            radionetworkEle.AppendChild(serialparityEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialParity.ToString();
            serialparityEle.Attributes.Append(attr);
            XmlElement serialstopbitsEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_STOPBITS);
            radionetworkEle.AppendChild(serialstopbitsEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialStopBits.ToString();
            serialstopbitsEle.Attributes.Append(attr);
            XmlElement serialipaddressEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_IPADDRESS);
            radionetworkEle.AppendChild(serialipaddressEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.IpAddress.ToString();
            serialipaddressEle.Attributes.Append(attr);
            XmlElement serialipportEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_IPPORT);
            radionetworkEle.AppendChild(serialipportEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.IpPort.ToString();
            serialipportEle.Attributes.Append(attr);

            #region radionetwork modules

            XmlElement modulesEle = doc.CreateElement(TAG_RADIONETWORK_MODULES);
            radionetworkEle.AppendChild(modulesEle);
            // Lists every module name RadioNetworkObjectCache.GetModules returns, and Load
            // resolves each of them before reading objects.
            string[] modules = RadioNetworkObjectCache.GetModules();
            foreach (string module in modules)
            {
                XmlElement moduleEle = doc.CreateElement(TAG_RADIONETWORK_MODULE);
                modulesEle.AppendChild(moduleEle);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_MODULE_NAME);
                attr.Value = module;
                moduleEle.Attributes.Append(attr);
            }


            #endregion radionetwork modules

            #region radionetwork attributes

            XmlElement radionetworkAttributesEle = doc.CreateElement(TAG_RADIONETWORK_ATTRIBUTES);
            radionetworkEle.AppendChild(radionetworkAttributesEle);

            // Attributes are written in the SortedList's key order. Keys and values are cast to
            // string, so every stored value must be a string or null.
            for (int i = 0; i < this.CustomizedAttribute.Count; i++)
            {
                XmlElement attributeEle = doc.CreateElement(TAG_RADIONETWORK_ATTRIBUTE);
                radionetworkAttributesEle.AppendChild(attributeEle);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_ATTRIBUTE_NAME);
                attr.Value = (string)this.CustomizedAttribute.GetKey(i);
                attributeEle.Attributes.Append(attr);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_ATTRIBUTE_VALUE);
                attr.Value = (string)this.CustomizedAttribute.GetByIndex(i);
                attributeEle.Attributes.Append(attr);
            }

            #endregion radionetwork attributes

            #region RadioNetwork Folders
            XmlElement foldersEle = doc.CreateElement(TAG_RADIONETWORK_FOLDERS);
            radionetworkEle.AppendChild(foldersEle);
            foreach (FolderObject folder in this.Folders)
            {
                XmlElement folderEle = doc.CreateElement(TAG_RADIONETWORK_FOLDER);
                foldersEle.AppendChild(folderEle);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_FOLDER_FULLPATH);
                attr.Value = folder.FullPath;
                folderEle.Attributes.Append(attr);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_FOLDER_VISIBLE);
                attr.Value = folder.Visible.ToString();
                folderEle.Attributes.Append(attr);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_FOLDER_COLOR);
                // ToArgb gives a signed integer, for example -1 for opaque white, which Load turns
                // back into a colour with int.Parse and Color.FromArgb.
                attr.Value = folder.Color.ToArgb().ToString();
                folderEle.Attributes.Append(attr);
            }
            #endregion RadioNetwork Folders

            #region RadioNetworkObjects
            XmlElement radionetworkObjectsEle = doc.CreateElement(TAG_RADIONETWORK_OBJECTS);
            radionetworkEle.AppendChild(radionetworkObjectsEle);
            // write master radio first
            foreach (RadioNetworkObject rno in this.RadioNetworkObjects)
            {
                // BaseRadio and pico radios both go out in this first pass, so every radio
                // precedes the links written in the second pass and Load can find endpoints by ID.
                if (rno is BaseRadio)
                {
                    XmlElement radionetworkObjectEle = rno.ToXml(radionetworkObjectsEle);
                }
                else if (rno is BasePicoRadio)
                {
                    XmlElement radionetworkObjectEle = rno.ToXml(radionetworkObjectsEle);
                }
            }

            // write others then
            foreach (RadioNetworkObject rno in this.RadioNetworkObjects)
            {
                // The second pass writes links and every other non-radio object in collection
                // order.
                if (!(rno is BaseRadio || rno is BasePicoRadio))
                {
                    XmlElement radionetworkObjectEle = rno.ToXml(radionetworkObjectsEle);
                }
            }
            #endregion RadioNetworkObjects

            //Restrict Frequency Table
            if(_radiotemplate.UseFreqMap)
            {
                // Written only when the template uses a frequency map. Otherwise the section is
                // omitted, and a later load keeps constructor defaults for these tables.
                XmlElement restrictfreqtableEles = doc.CreateElement(TAG_RADIONETWORK_RESTRICT_FREQ_TABLES);
                radionetworkEle.AppendChild(restrictfreqtableEles);

                foreach (FrequencyTable freqtable in this.frequency_tables)
                {
                    if (freqtable != null)
                    {
                        XmlElement freqtableEle = doc.CreateElement(TAG_RADIONETWORK_RESTRICT_FREQ_TABLE);
                        restrictfreqtableEles.AppendChild(freqtableEle);
                        attr = doc.CreateAttribute(ATTR_RADIONETWORK_FREQ_UA);
                        attr.Value = freqtable.UnitAddress.ToString();
                        freqtableEle.Attributes.Append(attr);
                        for (int i = 0; i < 8; i++)
                        {
                            attr = doc.CreateAttribute(ATTR_RADIONETWORK_FREQ_RANGE_START + i.ToString());
                            attr.Value = freqtable.FreqRanges[i].StartFreq.ToString();
                            freqtableEle.Attributes.Append(attr);
                            attr = doc.CreateAttribute(ATTR_RADIONETWORK_FREQ_RANGE_END + i.ToString());
                            attr.Value = freqtable.FreqRanges[i].EndFreq.ToString();
                            freqtableEle.Attributes.Append(attr);
                        }
                    }
                }
            }

            //Channel Table
            if (_radiotemplate.UseChannelMap)
            {
                XmlElement channeltableEles = doc.CreateElement(TAG_RADIONETWORK_CHANNEL_TABLES);
                radionetworkEle.AppendChild(channeltableEles);

                // The saved channel number counts only non-null slots. It equals the array index
                // as long as every slot is filled, as the constructor leaves them, and Load places
                // entries by that number.
                int channel = 0;
                foreach (ChannelTable channeltable in this.channel_tables)
                {
                    if (channeltable != null)
                    {
                        XmlElement channeltableEle = doc.CreateElement(TAG_RADIONETWORK_CHANNEL_TABLE);
                        channeltableEles.AppendChild(channeltableEle);
                        attr = doc.CreateAttribute(ATTR_RADIONETWORK_CHANNEL);
                        attr.Value = channel.ToString();
                        channeltableEle.Attributes.Append(attr);
                        attr = doc.CreateAttribute(ATTR_RADIONETWORK_CHANNEL_FREQ);
                        attr.Value = channeltable.Frequency.ToString();
                        channeltableEle.Attributes.Append(attr);
                        attr = doc.CreateAttribute(ATTR_RADIONETWORK_CHANNEL_BW_DIR);
                        attr.Value = channeltable.BwDir.ToString();
                        channeltableEle.Attributes.Append(attr);
                        channel += 1;
                    }
                }
            }

            // Freq Hop Table
            if (_radiotemplate.UseUAV6 && !_radiotemplate.UseChannelMap)
            {
                // Hop entries are written only for templates with UseUAV6 and no channel map, and
                // all 100 slots go out, zeros included.
                XmlElement freqhoptableEles = doc.CreateElement(TAG_RADIONETWORK_FREQ_HOP_TABLE);
                radionetworkEle.AppendChild(freqhoptableEles);

                foreach(System.UInt32 hop_freq in this.freq_hop_table)
                {
                    XmlElement freqhoptableEle = doc.CreateElement(TAG_RADIONETWORK_FREQ_HOP_ENTRY);
                    freqhoptableEles.AppendChild(freqhoptableEle);
                    attr = doc.CreateAttribute(ATTR_RADIONETWORK_FREQ_HOP_FREQ);
                    attr.Value = hop_freq.ToString();
                    freqhoptableEle.Attributes.Append(attr);
                }
            }
        }

        // write the data structure to be inside the XmlElement parameter
        public void ToXml(XmlDocument doc, XmlElement tpEle)
        {
            //***************Load RadioNetwork node*************
            #region RadioNetwork element
            XmlElement radionetworkEle = doc.CreateElement(TAG_RADIONETWORK);
            // Appends the network under tpEle instead of at the document root, so doc may already
            // hold content; Load(XmlElement) reads such an element back.
            tpEle.AppendChild(radionetworkEle);
            XmlAttribute attr = doc.CreateAttribute(ATTR_RADIONETWORK_NAME);
            attr.Value = this.Name;
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_DESCRIPTION);
            attr.Value = this.Description;
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_VERSION);
            attr.Value = this.version;
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_DEFAULT);
            attr.Value = m_selected_default_model.ToString();
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_ISPOINT2POINT);
            attr.Value = IsPoint2Point.ToString();
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_MAPTYPE);
            attr.Value = this.MapType;
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_ZOOMLEVEL);
            attr.Value = this.ZoomLevel.ToString();
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_CENTERLAT);
            attr.Value = this.CenterLat.ToString();
            radionetworkEle.Attributes.Append(attr);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_CENTERLNG);
            attr.Value = this.CenterLng.ToString();
            radionetworkEle.Attributes.Append(attr);

            XmlElement radiotemplateEle = doc.CreateElement(TAG_RADIOTEMPLATE);
            radionetworkEle.AppendChild(radiotemplateEle);
            attr = doc.CreateAttribute(ATTR_RADIOTEMPLATE_FILE);
            attr.Value = System.IO.Path.GetFileName(this.RadioTemplateFile);
            radiotemplateEle.Attributes.Append(attr);
            #endregion RadioNetwork element

            XmlElement serialmethodEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_METHOD);
            radionetworkEle.AppendChild(serialmethodEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialMethod.ToString();
            serialmethodEle.Attributes.Append(attr);
            XmlElement serialportEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_PORT);
            radionetworkEle.AppendChild(serialportEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialPort.ToString();
            serialportEle.Attributes.Append(attr);
            XmlElement serialbaudrateEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_BAUDRATE);
            radionetworkEle.AppendChild(serialbaudrateEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialBaudRate.ToString();
            serialbaudrateEle.Attributes.Append(attr);
            XmlElement serialdatabitsEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_DATABITS);
            radionetworkEle.AppendChild(serialdatabitsEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialDataBits.ToString();
            serialdatabitsEle.Attributes.Append(attr);
            XmlElement serialparityEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_PARITY);
            radionetworkEle.AppendChild(serialparityEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialParity.ToString();
            serialparityEle.Attributes.Append(attr);
            XmlElement serialstopbitsEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_STOPBITS);
            radionetworkEle.AppendChild(serialstopbitsEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.SerialStopBits.ToString();
            serialstopbitsEle.Attributes.Append(attr);
            XmlElement serialipaddressEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_IPADDRESS);
            radionetworkEle.AppendChild(serialipaddressEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.IpAddress.ToString();
            serialipaddressEle.Attributes.Append(attr);
            XmlElement serialipportEle = doc.CreateElement(TAG_RADIONETWORK_SERIAL_IPPORT);
            radionetworkEle.AppendChild(serialipportEle);
            attr = doc.CreateAttribute(ATTR_RADIONETWORK_SERIAL_VALUE);
            attr.Value = this.IpPort.ToString();
            serialipportEle.Attributes.Append(attr);

            #region radionetwork modules

            XmlElement modulesEle = doc.CreateElement(TAG_RADIONETWORK_MODULES);
            radionetworkEle.AppendChild(modulesEle);
            string[] modules = RadioNetworkObjectCache.GetModules();
            foreach (string module in modules)
            {
                XmlElement moduleEle = doc.CreateElement(TAG_RADIONETWORK_MODULE);
                modulesEle.AppendChild(moduleEle);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_MODULE_NAME);
                attr.Value = module;
                moduleEle.Attributes.Append(attr);
            }


            #endregion radionetwork modules

            #region radionetwork attributes

            XmlElement radionetworkAttributesEle = doc.CreateElement(TAG_RADIONETWORK_ATTRIBUTES);
            radionetworkEle.AppendChild(radionetworkAttributesEle);

            for (int i = 0; i < this.CustomizedAttribute.Count; i++)
            {
                XmlElement attributeEle = doc.CreateElement(TAG_RADIONETWORK_ATTRIBUTE);
                radionetworkAttributesEle.AppendChild(attributeEle);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_ATTRIBUTE_NAME);
                attr.Value = (string)this.CustomizedAttribute.GetKey(i);
                attributeEle.Attributes.Append(attr);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_ATTRIBUTE_VALUE);
                attr.Value = (string)this.CustomizedAttribute.GetByIndex(i);
                attributeEle.Attributes.Append(attr);
            }

            #endregion radionetwork attributes

            #region RadioNetwork Folders
            XmlElement foldersEle = doc.CreateElement(TAG_RADIONETWORK_FOLDERS);
            radionetworkEle.AppendChild(foldersEle);
            foreach (FolderObject folder in this.Folders)
            {
                XmlElement folderEle = doc.CreateElement(TAG_RADIONETWORK_FOLDER);
                foldersEle.AppendChild(folderEle);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_FOLDER_FULLPATH);
                attr.Value = folder.FullPath;
                folderEle.Attributes.Append(attr);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_FOLDER_VISIBLE);
                attr.Value = folder.Visible.ToString();
                folderEle.Attributes.Append(attr);
                attr = doc.CreateAttribute(ATTR_RADIONETWORK_FOLDER_COLOR);
                attr.Value = folder.Color.ToArgb().ToString();
                folderEle.Attributes.Append(attr);
            }
            #endregion RadioNetwork Folders

            #region RadioNetworkObjects
            XmlElement radionetworkObjectsEle = doc.CreateElement(TAG_RADIONETWORK_OBJECTS);
            radionetworkEle.AppendChild(radionetworkObjectsEle);
            // write master radio first
            foreach (RadioNetworkObject rno in this.RadioNetworkObjects)
            {
                // This overload moves only BaseRadio objects ahead; pico radios stay in collection
                // order together with links and the other objects.
                if (rno is BaseRadio)
                {
                    XmlElement radionetworkObjectEle = rno.ToXml(radionetworkObjectsEle);
                }
            }

            // write others then
            foreach (RadioNetworkObject rno in this.RadioNetworkObjects)
            {
                if (!(rno is BaseRadio))
                {
                    XmlElement radionetworkObjectEle = rno.ToXml(radionetworkObjectsEle);
                }
            }
            #endregion RadioNetworkObjects

            //Restrict Frequency Table
            if (_radiotemplate.UseFreqMap)
            {
                XmlElement restrictfreqtableEles = doc.CreateElement(TAG_RADIONETWORK_RESTRICT_FREQ_TABLES);
                radionetworkEle.AppendChild(restrictfreqtableEles);

                foreach (FrequencyTable freqtable in this.frequency_tables)
                {
                    if (freqtable != null)
                    {
                        XmlElement freqtableEle = doc.CreateElement(TAG_RADIONETWORK_RESTRICT_FREQ_TABLE);
                        restrictfreqtableEles.AppendChild(freqtableEle);
                        attr = doc.CreateAttribute(ATTR_RADIONETWORK_FREQ_UA);
                        attr.Value = freqtable.UnitAddress.ToString();
                        freqtableEle.Attributes.Append(attr);
                        for (int i = 0; i < 8; i++)
                        {
                            attr = doc.CreateAttribute(ATTR_RADIONETWORK_FREQ_RANGE_START + i.ToString());
                            attr.Value = freqtable.FreqRanges[i].StartFreq.ToString();
                            freqtableEle.Attributes.Append(attr);
                            attr = doc.CreateAttribute(ATTR_RADIONETWORK_FREQ_RANGE_END + i.ToString());
                            attr.Value = freqtable.FreqRanges[i].EndFreq.ToString();
                            freqtableEle.Attributes.Append(attr);
                        }
                    }
                }
            }

            //Channel Table
            if (_radiotemplate.UseChannelMap)
            {
                XmlElement channeltableEles = doc.CreateElement(TAG_RADIONETWORK_CHANNEL_TABLES);
                radionetworkEle.AppendChild(channeltableEles);

                // Channel numbering follows the same rule as the root overload, counting only
                // non-null slots.
                int temp_channel = 0;
                foreach (ChannelTable channeltable in this.channel_tables)
                {
                    if (channeltable != null)
                    {
                        XmlElement channeltableEle = doc.CreateElement(TAG_RADIONETWORK_CHANNEL_TABLE);
                        channeltableEles.AppendChild(channeltableEle);
                        attr = doc.CreateAttribute(ATTR_RADIONETWORK_CHANNEL);
                        attr.Value = temp_channel.ToString();
                        channeltableEle.Attributes.Append(attr);
                        attr = doc.CreateAttribute(ATTR_RADIONETWORK_CHANNEL_FREQ);
                        attr.Value = channeltable.Frequency.ToString();
                        channeltableEle.Attributes.Append(attr);
                        attr = doc.CreateAttribute(ATTR_RADIONETWORK_CHANNEL_BW_DIR);
                        attr.Value = channeltable.BwDir.ToString();
                        channeltableEle.Attributes.Append(attr);
                        temp_channel += 1;
                    }
                }
            }

            // Freq Hop Table
            if (_radiotemplate.UseUAV6 && !_radiotemplate.UseChannelMap)
            {
                XmlElement freqhoptableEles = doc.CreateElement(TAG_RADIONETWORK_FREQ_HOP_TABLE);
                radionetworkEle.AppendChild(freqhoptableEles);

                foreach (System.UInt32 hop_freq in this.freq_hop_table)
                {
                    XmlElement freqhoptableEle = doc.CreateElement(TAG_RADIONETWORK_FREQ_HOP_ENTRY);
                    freqhoptableEles.AppendChild(freqhoptableEle);
                    attr = doc.CreateAttribute(ATTR_RADIONETWORK_FREQ_HOP_FREQ);
                    attr.Value = hop_freq.ToString();
                    freqhoptableEle.Attributes.Append(attr);
                }
            }
        }

        /// <summary>
        /// Copies this network into another instance by writing it to a fresh document and loading
        /// that document there. The target keeps its own name, URL and directory, which Load does
        /// not read, and its folder and object lists are appended to.
        /// </summary>
        public void Clone(RadioNetwork radionetwork)
        {
            XmlDocument doc = new XmlDocument();
            ToXml(doc);
            radionetwork.Load(doc, null);
        }

        /// <summary>
        /// Saves to Url with a one-step backup. An existing file becomes Url + .OLD, replacing any
        /// older backup, and the new document is written as indented UTF-8 with an XML declaration;
        /// for net.otd the backup is net.otd.OLD. If writing throws, the backup is moved back to
        /// Url and the exception rethrown.
        /// </summary>
        public void Save()
        {
            XmlDocument doc = new XmlDocument();
            // The document is built before any file is touched, so an exception from ToXml leaves
            // the existing file and backup as they were.
            ToXml(doc);

            string strOldUri = this.Url + ".OLD";
            if (!System.IO.Directory.Exists(this.BaseUri))
                System.IO.Directory.CreateDirectory(this.BaseUri);
            if (System.IO.File.Exists(this.Url))
            {
                //Delete the old backup
                if (System.IO.File.Exists(strOldUri))
                    System.IO.File.Delete(strOldUri);

                //Create new backup
                System.IO.File.Move(this.Url, strOldUri);
            }
            try
            {
                // After the move above Url is free, and XmlTextWriter creates the new file there.
                XmlTextWriter xmlWriter = new XmlTextWriter(this.Url, System.Text.Encoding.UTF8);
                xmlWriter.Formatting = System.Xml.Formatting.Indented;
                xmlWriter.WriteStartDocument();
                doc.WriteTo(xmlWriter);
                xmlWriter.WriteEndDocument();
                xmlWriter.Close();
            }
            catch (Exception e)
            {
                System.IO.File.Move(strOldUri, this.Url);
                throw e;
            }
        }

        /// <summary>
        /// Renames the network file within its directory to the given name plus .otd. An identical
        /// path returns true at once, and an existing target shows a message box and returns false.
        /// Otherwise File.Move is tried and any failure of it is ignored. In either case the name
        /// and Url are updated before returning true.
        /// </summary>
        public bool Rename(string newFileNameWithoutExt)
        {
            // See if this file name already exists
            string strSourceFile, strNewFile;
            strSourceFile = this.Url;
            strNewFile = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.Url), newFileNameWithoutExt + ".otd");

            if (strSourceFile.CompareTo(strNewFile) == 0) // No change
                return true;

            if (File.Exists(strNewFile))
            {
                MessageBox.Show("The network name " + newFileNameWithoutExt + " already exist.\nPlease try again.", "Error");
                return false;
            }
            else
            {
                try
                {
                    File.Move(strSourceFile, strNewFile);
                }
                catch (Exception)
                { }
                this.radionetworkName = newFileNameWithoutExt;
                this.url = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(this.Url), newFileNameWithoutExt + ".otd");
                return true;
            }
        }

        /// <summary>
        /// Live folder list; Load and AddFolder append to it.
        /// </summary>
        public IList<FolderObject> Folders
        {
            get { return this.folders; }
        }

        // we need a public accessor property so we can serialize it and its children 
        public RadioNetworkObjectCollection RadioNetworkObjects
        {
            get { return this.radionetworkObjects; }
        }

        /// <summary>
        /// Linear search by ID returning the first match or null; Load uses it to resolve link
        /// endpoints.
        /// </summary>
        public RadioNetworkObject GetRadioNetworkObject(string ID)
        {
            RadioNetworkObject rno = null;
            foreach (RadioNetworkObject tmp in this.RadioNetworkObjects)
            {
                if (tmp.ID == ID)
                {
                    rno = tmp;
                    break;
                }
            }
            return rno;
        }
        /// <summary>
        /// Same search, but returns what tmp.Clone(this) produces for the match.
        /// </summary>
        public RadioNetworkObject GetRadioNetworkObjectClone(string ID)
        {
			RadioNetworkObject rno = null;
            foreach (RadioNetworkObject tmp in this.RadioNetworkObjects)
            {
                if (tmp.ID == ID)
                {
                    rno = tmp.Clone(this);
                    break;
                }
            }
            return rno;
        }

        /// <summary>
        /// Replaces a radio with a new object of the type for the operating mode: Master, Repeater
        /// or Remote, matched case-sensitively; empty or unknown modes do nothing. The new radio
        /// takes the old one's network, position, non-empty IP address, ID, and properties through
        /// Utils.CopyRadioProperty. The old radio is then deleted with its links and the new one
        /// added, and keeping the ID lets lookups by ID find the replacement.
        /// </summary>
        public void ChangeOpMode(BaseRadio fromRadio, string operatingMode)
        {
            BaseRadio toRadio = null;
            //if operatingmode=="" then no assigned template and just return;
            if (string.IsNullOrEmpty(operatingMode)) return;
            if (operatingMode.Equals("Master"))
            {
                toRadio = new MasterRadio();
            }
            else if (operatingMode.Equals("Repeater"))
            {
                toRadio = new RepeaterRadio();
            }
            else if (operatingMode.Equals("Remote"))
            {
                toRadio = new RemoteRadio();
            }

            if (toRadio != null)
            {
                toRadio.RadioNetwork = fromRadio.RadioNetwork;
                Utils.PopulateCustomizedAttribute(toRadio);
                toRadio.Latitude = fromRadio.Latitude;
                toRadio.Longitude = fromRadio.Longitude;
                if (fromRadio.IpAddress != string.Empty)
                    toRadio.IpAddress = fromRadio.IpAddress;
                if (fromRadio.ID != string.Empty)
                    toRadio.ID = fromRadio.ID;
                Utils.CopyRadioProperty(fromRadio, toRadio);
                Utils.ChangeOperatingModeValue(toRadio, operatingMode);

                // assign new radio to the old one
                toRadio.RadioNetwork.DeleteElement(fromRadio);
                toRadio.RadioNetwork.AddElement(toRadio);
                // DeleteElement removed every link of the old radio and cleared the parent of each
                // radio under it, and the new radio starts without a parent too. AutoLink below
                // then rebuilds links from roaming address attributes, except for templates whose
                // name contains Trans.
                BaseRadio parentFrom = fromRadio.Parent as BaseRadio;

                if (!_RadioTemplate.RadioTemplateName.Contains("Trans"))
                    AutoLink();
            }
        }

        #region Discovery Process
        /// <summary>
        /// Looks up a MAC address among IP radios and their dynamic radios. A radio's own MAC
        /// yields its ID, and a dynamic radio yields the host ID and a one-based slot: SlotId 0
        /// under Radio5 gives Radio5:1. No match returns an empty string.
        /// </summary>
        public string FindRadio(string macAddress)
        {
            foreach (RadioNetworkObject rno in radionetworkObjects)
            {
                if (rno is BaseIpRadio)
                {
                    BaseIpRadio br = rno as BaseIpRadio;
                    if (br.MacAddress == macAddress)
                    {
                        return br.ID;
                    }
                    else
                    {
                        foreach (DynamicRadio dr in br.DynamicRadios)
                        {
                            if (dr.MacAddress == macAddress)
                            {
                                return string.Format("{0}:{1}", br.ID, dr.SlotId + 1);
                            }
                        }
                    }
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Turns a discovery snapshot into links in three passes. First, a generic IP radio and a
        /// DGP, PTP900C_MAINUNIT or PTP400W_MAINUNIT entry that list each other's MAC mark the
        /// second as embedded in the first, copy the host's position and link them with type 2.
        /// Then type 1 links are dropped and rebuilt from UAImmediateMaster and Radio_NetWork_Name.
        /// Last, dynamic-radio connections get type 3 links. Returns true when any embedded pair
        /// was found.
        /// </summary>
        public bool ProcessDiscoveryInfo(List<DiscoveryInfo> newRadios)
        {
            bool isDynRadioDiscovered = false;

            #region master + dynamic radios -> Virtual
            List<ArrayList> LinkInPair = new List<ArrayList>();

            foreach (DiscoveryInfo newRadio in newRadios)
            {
                // Only generic IP radio entries start a search, and the inner loops look for a
                // device entry that embeds it back.
                if (newRadio.ObjectId == (uint)DiscoveryInfo.T_OBJECT_ID.GENERIC_IP_RADIO)
                {
                    foreach (string strEmbeddedMac in newRadio.EmbeddedMac)
                    {
                        foreach (DiscoveryInfo _newRadio in newRadios)
                        {
                            if (_newRadio.ObjectId == (uint)DiscoveryInfo.T_OBJECT_ID.DGP ||
                                _newRadio.ObjectId == (uint)DiscoveryInfo.T_OBJECT_ID.PTP900C_MAINUNIT ||
                                _newRadio.ObjectId == (uint)DiscoveryInfo.T_OBJECT_ID.PTP400W_MAINUNIT)
                            {
                                foreach (string strEmbeddedMac1 in _newRadio.EmbeddedMac)
                                {
                                    // Both directions must hold: the generic radio lists the other
                                    // entry's MAC in EmbeddedMac, and the other entry lists the
                                    // generic radio's MAC; one-sided listings are ignored.
                                    if (strEmbeddedMac == _newRadio.MAC && strEmbeddedMac1 == newRadio.MAC)
                                    {
                                        isDynRadioDiscovered = true;

                                        foreach (RadioNetworkObject rno in RadioNetworkObjects)
                                        {
                                            if (rno is BaseIpRadio)
                                            {
                                                BaseIpRadio br = rno as BaseIpRadio;
                                                if (br.MacAddress == _newRadio.MAC)
                                                {
                                                    // EmbeddedIn ties the embedded radio to its host,
                                                    // and DeleteElement later deletes embedded radios
                                                    // together with the host.
                                                    br.EmbeddedIn = newRadio.MAC;

                                                    foreach (RadioNetworkObject rno1 in RadioNetworkObjects)
                                                    {
                                                        if (rno1 is BaseIpRadio)
                                                        {
                                                            BaseIpRadio br1 = rno1 as BaseIpRadio;
                                                            if (br1.MacAddress == newRadio.MAC)
                                                            {
                                                                br.Latitude = br1.Latitude;
                                                                br.Longitude = br1.Longitude;

                                                                // Pairs are queued instead of linked at once because
                                                                // AddRadioLink adds to the collection being
                                                                // enumerated here. Repeated matches queue the same
                                                                // pair again, and AddRadioLink's duplicate check
                                                                // drops the extras.
                                                                ArrayList _LinkInPair = new ArrayList();
                                                                _LinkInPair.Add(br);
                                                                _LinkInPair.Add(br1);
                                                                _LinkInPair.Add(2);
                                                                LinkInPair.Add(_LinkInPair);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            foreach (ArrayList al in LinkInPair)
            {
                // Type 2 links are added before the cleanup below, which removes only type 1.
                AddRadioLink((BaseIpRadio)al[0], (BaseIpRadio)al[1], (int)al[2]);
            }

            //Remove virtual, else next step will miss up PTP link
            for (int i = RadioNetworkObjects.Count - 1; i >= 0; i--)
            {
                // Walks backwards so RemoveAt leaves the unvisited lower indexes in place. Type 1
                // links leave both the collection and each IP radio's first-connector list, so the
                // next pass starts with none and recreates them only for pairs that still match.
                if (RadioNetworkObjects[i] is RadioLink)
                {
                    RadioLink rl = RadioNetworkObjects[i] as RadioLink;
                    if (rl.LinkType == 1)
                    {
                        RadioNetworkObjects.RemoveAt(i);
                    }
                }
                else if (RadioNetworkObjects[i] is BaseIpRadio)
                {
                    BaseIpRadio r = RadioNetworkObjects[i] as BaseIpRadio;
                    for (int j = r.Connectors[0].Links.Count - 1; j >= 0; j--)
                    {
                        if ((r.Connectors[0].Links[j] as RadioLink).LinkType == 1)
                            r.Connectors[0].Links.RemoveAt(j);
                    }
                }
            }
            #endregion master + dynamic radios -> Virtual

            #region PTP
            LinkInPair = new List<ArrayList>();

            foreach (RadioNetworkObject rno in RadioNetworkObjects)
            {
                if (rno is BaseIpRadio)
                {
                    BaseIpRadio br = rno as BaseIpRadio;
                    // Zero in UAImmediateMaster means no master is recorded, so such a radio gets
                    // no point-to-point link.
                    if (br.UAImmediateMaster != 0)
                    {
                        foreach (RadioNetworkObject rno1 in RadioNetworkObjects)
                        {
                            if (rno1 is BaseIpRadio)
                            {
                                BaseIpRadio br1 = rno1 as BaseIpRadio;
                                // The UA inequality keeps a radio from matching a radio with its
                                // own UA, itself included. The first candidate with an equal
                                // Radio_NetWork_Name wins, and the break ends the search.
                                if (br1.UA == br.UAImmediateMaster && br1.UA != br.UA)
                                {
                                    bool found = true;

                                    //if Radio_NetWork_Name then ptp match else monitor match
                                    if (found)
                                    {
                                        CustomizedAttribute caNameLocal = br.CustomizedAttributes.Find(x => x.AttributeName == "Radio_NetWork_Name");
                                        CustomizedAttribute caNameRemote = br1.CustomizedAttributes.Find(x => x.AttributeName == "Radio_NetWork_Name");
                                        // A radio lacking the attribute on either side gets no
                                        // link; CompareTo compares the two names culture-aware.
                                        if (caNameLocal != null && caNameRemote != null && caNameLocal.Value.CompareTo(caNameRemote.Value) == 0)
                                        {
                                            ArrayList _LinkInPair = new ArrayList();
                                            _LinkInPair.Add(br);
                                            _LinkInPair.Add(br1);
                                            _LinkInPair.Add(1);
                                            LinkInPair.Add(_LinkInPair);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            foreach (ArrayList al in LinkInPair)
            {
                AddRadioLink((BaseIpRadio)al[0], (BaseIpRadio)al[1], (int)al[2]);
            }
            #endregion PTP

            #region Link
            foreach (DiscoveryInfo parent in newRadios)
            {
                if (parent.ObjectId == (uint)DiscoveryInfo.T_OBJECT_ID.GENERIC_IP_RADIO)
                {
                    foreach (RadioNetworkObject rno in RadioNetworkObjects)
                    {
                        if (rno is BaseIpRadio)
                        {
                            BaseIpRadio br = rno as BaseIpRadio;
                            // The break after the matching radio ends the scan, so only the first
                            // IP radio with that MAC is linked.
                            if (br.MacAddress == parent.MAC)
                            {
                                foreach (string strMac in parent.ConnectedMac)
                                {
                                    foreach (RadioNetworkObject rno1 in RadioNetworkObjects)
                                    {
                                        if (rno1 is BaseIpRadio)
                                        {
                                            BaseIpRadio child = rno1 as BaseIpRadio;
                                            foreach (DynamicRadio dr in child.DynamicRadios)
                                            {
                                                // The inner break ends the check of this child's
                                                // dynamic radios after one match, so a child is
                                                // queued at most once per connected MAC.
                                                if (dr.MacAddress == strMac)
                                                {
                                                    ArrayList _LinkInPair = new ArrayList();
                                                    _LinkInPair.Add(br);
                                                    _LinkInPair.Add(child);
                                                    _LinkInPair.Add(3);
                                                    LinkInPair.Add(_LinkInPair);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }

            foreach (ArrayList al in LinkInPair)
            {
                AddRadioLink((BaseIpRadio)al[0], (BaseIpRadio)al[1], (int)al[2]);
            }
            #endregion Link

            return isDynRadioDiscovered;
        }
        #endregion Discovery Process

        /// <summary>
        /// Returns the unit addresses of all repeaters sorted ascending, read from each radio's
        /// attribute under UnitAddressKey; values 12 and 3 give [3, 12]. Convert.ToUInt16 throws
        /// for text that is not a whole number from 0 to 65535.
        /// </summary>
        public List<UInt16> GetRepeaters()
        {
            List<UInt16> repeaters = new List<UInt16>();
            foreach (RadioNetworkObject rno in RadioNetworkObjects)
            {
                if (rno is RepeaterRadio)
                {
                    RepeaterRadio rr = rno as RepeaterRadio;
                    repeaters.Add(Convert.ToUInt16(rr.CustomizedAttribute[rr.UnitAddressKey]));
                }
            }
            repeaters.Sort();
            return repeaters;
        }

        /// <summary>
        /// Same as GetRepeaters but covers every BaseRadio, masters and remotes included.
        /// </summary>
        public List<UInt16> GetRadios()
        {
            List<UInt16> repeaters = new List<UInt16>();
            foreach (RadioNetworkObject rno in RadioNetworkObjects)
            {
                if (rno is BaseRadio)
                {
                    BaseRadio rr = rno as BaseRadio;
                    repeaters.Add(Convert.ToUInt16(rr.CustomizedAttribute[rr.UnitAddressKey]));
                }
            }
            repeaters.Sort();
            return repeaters;
        }

        public string BaseUri
        {
            get { return this.baseUri; }
            set { this.baseUri = value; }
        }

        /// <summary>
        /// Changed by Rename; Save writes here and backs up to Url + .OLD.
        /// </summary>
        public string Url
        {
            get { return this.url; }
            set { this.url = value; }
        }

        /// <summary>
        /// Path handed to RadioTemplate.LoadRadioTemplate during Load; ToXml keeps only its file
        /// name.
        /// </summary>
        public string RadioTemplateFile
        {
            get { return this.radiotemplatefile; }
            set { this.radiotemplatefile = value; }
        }

        public RadioTemplate _RadioTemplate
        {
            get { return _radiotemplate; }
            set
            {
                if (value != _radiotemplate)
                {
                    _radiotemplate = value;
                }
            }
        }

        /// <summary>
        /// Plain connection settings with no validation; Load parses each from, and ToXml writes
        /// each as, its own element.
        /// </summary>
        public CommunicationMethod SerialMethod
        {
            get { return m_serialmethod; }
            set { m_serialmethod = value; }
        }
        public string IpAddress
        {
            get { return m_ipAddress; }
            set { m_ipAddress = value; }
        }
        public int IpPort
        {
            get { return m_ipPort; }
            set { m_ipPort = value; }
        }
        public string SerialPort
        {
            get { return m_serialport; }
            set { m_serialport = value; }
        }
        public BaudRate SerialBaudRate
        {
            get { return m_serialbaudrate; }
            set { m_serialbaudrate = value; }
        }
        public int SerialDataBits
        {
            get { return m_serialdatabits; }
            set { m_serialdatabits = value; }
        }
        public Parity SerialParity
        {
            get { return m_serialparity; }
            set { m_serialparity = value; }
        }
        public StopBits SerialStopBits
        {
            get { return m_serialstopbits; }
            set { m_serialstopbits = value; }
        }

        /// <summary>
        /// Live attribute list; ToXml and the lookups below expect string keys and string values.
        /// </summary>
        public SortedList CustomizedAttribute
        {
            get { return customized_attribute; }
        }
        /// <summary>
        /// Returns the value of the first attribute, in sorted key order, whose key contains
        /// NetworkType, or null when none does; AutoLink compares it with Mesh.
        /// </summary>
        public string NetworkType
        {
            get
            {
                for (int i = 0; i < customized_attribute.Count; i++)
                {
                    if (((string)customized_attribute.GetKey(i)).Contains("NetworkType"))
                        return (string)customized_attribute[customized_attribute.GetKey(i)];
                }
                return null;
            }
        }
        /// <summary>
        /// Same lookup for the first key containing ModemType.
        /// </summary>
        public string ModemType
        {
            get
            {
                for (int i = 0; i < customized_attribute.Count; i++)
                {
                    if (((string)customized_attribute.GetKey(i)).Contains("ModemType"))
                        return (string)customized_attribute[customized_attribute.GetKey(i)];
                }
                return null;
            }
        }

        /// <summary>
        /// These return the live arrays, so callers edit the tables in place and Save writes those
        /// edits.
        /// </summary>
        public FrequencyTable[] FrequencyTables
        {
            get { return frequency_tables; }
        }
        public ChannelTable[] ChannelTables
        {
            get { return channel_tables; }
        }
        public UInt32[] FrequencyHoppingTable
        {
            get { return freq_hop_table; }
        }
        /// <summary>
        /// Setting this property only stores the preset; SelectDefaultModel also rewrites
        /// attributes.
        /// </summary>
        public RadioNetwork.DEFAULT_MODEL SelectedDefaultModel
        {
            get { return m_selected_default_model; }
            set { m_selected_default_model = value; }
        }
        /// <summary>
        /// Stores the preset and rewrites the matching network attributes. Keys are found by
        /// substring, and when several keys contain the same word the last in sorted order is used.
        /// A key containing two of the words counts only for the first test it passes. Each value
        /// is written only when its key exists.
        /// </summary>
        public void SelectDefaultModel(RadioNetwork.DEFAULT_MODEL selection)
        {
            m_selected_default_model = selection;
            string sKeyLinkRate = "";
            string sKeyNetworkType = "";
            string sKeyHopInterval = "";
            for (int i = 0; i < customized_attribute.Count; i++)
            {
                if (((string)customized_attribute.GetKey(i)).Contains("LinkRate"))
                {
                    sKeyLinkRate = ((string)customized_attribute.GetKey(i));
                }
                else if (((string)customized_attribute.GetKey(i)).Contains("NetworkType"))
                {
                    sKeyNetworkType = ((string)customized_attribute.GetKey(i));
                }
                else if (((string)customized_attribute.GetKey(i)).Contains("HopInterval"))
                {
                    sKeyHopInterval = ((string)customized_attribute.GetKey(i));
                }
            }

            // Template names containing L400, L200 or L100 get 9600 bps and 400ms. Names
            // containing Pico get only PMP, in the point-to-multipoint case. Other templates get
            // 172 Kbps and 20ms, and the slow presets use 19.2 Kbps and 150ms for all templates.
            // Presets 4 to 7 change no attribute and leave IsPoint2Point as it was.
            switch (selection)
            {
                case RadioNetwork.DEFAULT_MODEL.NORMAL_POINT_MULTI:
                    if (_radiotemplate.RadioTemplateName.Contains("L400") || _radiotemplate.RadioTemplateName.Contains("L200") || _radiotemplate.RadioTemplateName.Contains("L100"))
                    {
                        if (sKeyLinkRate != "") customized_attribute[sKeyLinkRate] = "9600 bps";
                        if (sKeyNetworkType != "") customized_attribute[sKeyNetworkType] = "Point_Multipoint";
                        if (sKeyHopInterval != "") customized_attribute[sKeyHopInterval] = "400ms";
                    }
                    else if (_radiotemplate.RadioTemplateName.Contains("Pico"))
                    {
                        if (sKeyNetworkType != "") customized_attribute[sKeyNetworkType] = "PMP";
                    }
                    else
                    {
                        if (sKeyLinkRate != "") customized_attribute[sKeyLinkRate] = "172 Kbps";
                        if (sKeyNetworkType != "") customized_attribute[sKeyNetworkType] = "Point_Multipoint";
                        if (sKeyHopInterval != "") customized_attribute[sKeyHopInterval] = "20ms";
                    }
					IsPoint2Point = false;
                    break;
                case RadioNetwork.DEFAULT_MODEL.NORMAL_POINT_POINT:
                    if (_radiotemplate.RadioTemplateName.Contains("L400") || _radiotemplate.RadioTemplateName.Contains("L200") || _radiotemplate.RadioTemplateName.Contains("L100"))
                    {
                        if (sKeyLinkRate != "") customized_attribute[sKeyLinkRate] = "9600 bps";
                        if (sKeyNetworkType != "") customized_attribute[sKeyNetworkType] = "Point_Point";
                        if (sKeyHopInterval != "") customized_attribute[sKeyHopInterval] = "400ms";
                    }
                    else
                    {
                        if (sKeyLinkRate != "") customized_attribute[sKeyLinkRate] = "172 Kbps";
                        if (sKeyNetworkType != "") customized_attribute[sKeyNetworkType] = "Point_Point";
                        if (sKeyHopInterval != "") customized_attribute[sKeyHopInterval] = "20ms";
                    }
                    IsPoint2Point = true;
                    break;
                case RadioNetwork.DEFAULT_MODEL.SLOWMODE_POINT_MULTI:
                    if (sKeyLinkRate != "") customized_attribute[sKeyLinkRate] = "19.2 Kbps";
                    if (sKeyNetworkType != "") customized_attribute[sKeyNetworkType] = "Point_Multipoint";
                    if (sKeyHopInterval != "") customized_attribute[sKeyHopInterval] = "150ms";
					IsPoint2Point = false;
                    break;
                case RadioNetwork.DEFAULT_MODEL.SLOWMODE_POINT_POINT:
                    if (sKeyLinkRate != "") customized_attribute[sKeyLinkRate] = "19.2 Kbps";
                    if (sKeyNetworkType != "") customized_attribute[sKeyNetworkType] = "Point_Point";
                    if (sKeyHopInterval != "") customized_attribute[sKeyHopInterval] = "150ms";
					IsPoint2Point = true;
                    break;
            }
        }

        public bool IsPoint2Point
        {
            get
            {
                return m_isPoint2Point;
            }
            set
            {
                m_isPoint2Point = value;
            }
        }

        public bool NetworkParamChanged
        {
            get
            {
                return m_networkParamChanged;
            }
            set
            {
                m_networkParamChanged = value;
            }
        }
        /// <summary>
        /// Checks whether a new object of the given type may be added and warns with a message box
        /// when not. RadioLink is always refused, as are a second MasterRadio, a seventeenth
        /// repeater, and a second RemoteRadio in a point-to-point network; other types pass.
        /// Approving a repeater also sets the repeater flag to Yes before the object is added.
        /// </summary>
        public bool ValidateAddType(Type type)
        {
            if (type.Name == "RadioLink")   // no need to verify link at all
                return false;
            if (type.Name == "MasterRadio")
            {
                if (FoundMaster())
                {
                    MessageBox.Show("Only one master radio can be added to a network!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            else if (type.Name == "RepeaterRadio")
            {
                if (RepeaterCount() >= RadioNetwork.MAX_REPEATERS)
                {
                    MessageBox.Show(string.Format("Only {0} repeater radios can be added to a network!", RadioNetwork.MAX_REPEATERS), "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                else
                {
                    if (_RadioTemplate.RadioTemplateName.Contains("Trans"))
                    {
                        CustomizedAttribute["N05_RepeaterYesNo"] = "Yes";
                    }
                    else
                    {
                        foreach (RadioNetworkObject rno in RadioNetworkObjects)
                        {
                            if (rno is MasterRadio)
                            {
                                MasterRadio mr = rno as MasterRadio;
                                foreach (string key in mr.CustomizedAttribute.Keys)
                                {
                                    if (key.Contains("RepeaterYesNo"))
                                    {
                                        // Same early break as in DeleteElement, needed after
                                        // writing through the SortedList indexer while enumerating
                                        // its keys.
                                        mr.CustomizedAttribute[key] = "Yes";
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
            else if (type.Name == "RemoteRadio")
            {
                // The limit applies only while IsPoint2Point is true, which the point-to-point
                // presets of SelectDefaultModel set.
                if (IsPoint2Point)
                {
                    if (RemoteCount() >= 1)
                    {
                        MessageBox.Show("Only one remote radio can be added to a Point-to-Point network!", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            return true;
        }

        private bool FoundMaster()
        {
            foreach (RadioNetworkObject rno in RadioNetworkObjects)
            {
                if (rno is MasterRadio)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Counts by runtime type, so subclasses of RepeaterRadio count too; RemoteCount follows
        /// the same rule.
        /// </summary>
        public int RepeaterCount()
        {
            int count = 0;
            foreach (RadioNetworkObject rno in RadioNetworkObjects)
            {
                if (rno is RepeaterRadio)
                    count += 1;
            }
            return count;
        }

        public int RemoteCount()
        {
            int count = 0;
            foreach (RadioNetworkObject rno in RadioNetworkObjects)
            {
                if (rno is RemoteRadio)
                    count += 1;
            }
            return count;
        }

        /// <summary>
        /// Proposes a name not used as an ID by stripping Radio and Base from the type name and
        /// adding a number, so MasterRadio gives Master and BaseIpRadio gives Ip. With Master1
        /// taken, Master1 is found, and radioName is set to Master1 again while index becomes 2.
        /// Master1 is found again, radioName becomes Master2 and index 3, and the free Master2 is
        /// returned.
        /// </summary>
        public string GetTempRadioName(RadioNetworkObject rno)
        {
            string basicName = rno.GetType().Name.Replace("Radio", "").Replace("Base", "");
            int index = 1;
            string radioName = string.Format("{0}{1}", basicName, index);

            bool found = true;
            while (found)
            {
                found = false;
                foreach (RadioNetworkObject _rno in RadioNetworkObjects)
                {
                    if (_rno.ID == radioName)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    break;
                radioName = basicName + index.ToString();
                index++;
            }
            return radioName;
        }
        /// <summary>
        /// Exact, case-sensitive match on FullPath under the same lock AddFolder takes.
        /// </summary>
        public bool FolderExist(string folderName)
        {
            bool isExist = false;
            lock (folders)
            {
                foreach (FolderObject folder in this.folders)
                {
                    if (folder.FullPath == folderName)
                    {
                        isExist = true;
                        break;
                    }
                }
            }
            return isExist;
        }

        /// <summary>
        /// Adds without checking for an existing path, so callers that need unique folders call
        /// FolderExist first.
        /// </summary>
        public void AddFolder(string folderName, bool visible)
        {
            FolderObject folder = new FolderObject(folderName);
            folder.Visible = visible;
            lock (folders)
            {
                this.folders.Add(folder);
            }
        }

        /// <summary>
        /// Falls back to No Name when the name is null or empty.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}", (Name != null && Name.Length > 0) ? Name : "No Name");
        }
    }
}
