/*
 * Models radios as diagram nodes and talks SNMP v1 to IP radios. BaseRadio keeps per-node values
 * in a SortedList indexed by names set through its key properties. It passes an accessibility flag
 * up the Parent chain or down through Children, colouring each radio's link lime or red.
 * SnmpInterface wraps one BaseIpRadio and seeds a value cache from its sub-template defaults. It
 * resolves each attribute name to an OID by searching the radio's sub-template first, then each
 * dynamic radio's sub-template, and sends single GET or SET requests; CommitWrite and ResetRadio
 * send a fixed submit value to OIDs taken from the template. Static helpers list template files on
 * disk, ping a host and read one numeric id from a device.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;
using Lextm.SharpSnmpLib;
using Lextm.SharpSnmpLib.Messaging;
using System.IO;
using System.Net.NetworkInformation;
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using System.Reflection;
using System.Threading;
using System.Drawing;
using System.ComponentModel;


namespace DalleTro.RadioNetworkEngine
{
    /// <summary>
    /// Radio node whose attribute values live in CustomizedAttribute; the four key fields only hold
    /// the names under which those values are stored, and they start null until a caller sets them.
    /// </summary>
    [Serializable]
    public class BaseRadio: NodeElement
    {
        public BaseRadio():base(){}
        protected string unit_address_key = null;
        protected string roaming_address_key = null;
        protected string operating_mode_key = null;
        protected string destination_address_key = null;
        /// <summary>
        /// UnitAddressKey must be set first, because a null key makes the SortedList indexer throw.
        /// A key with no entry yields null, which Convert.ToUInt16 turns into 0. A stored value
        /// outside 0..65535 such as "70000" throws OverflowException.
        /// </summary>
        public ushort UnitAddress
        {
            get { return Convert.ToUInt16(customized_attribute[UnitAddressKey]); }
        }
        public string UnitAddressKey
        {
            get { return unit_address_key; }
            set { unit_address_key = value; }
        }
        public string RoamingAddressKey
        {
            get { return roaming_address_key; }
            set { roaming_address_key = value; }
        }
        public string OperatingModeKey
        {
            get { return operating_mode_key; }
            set { operating_mode_key = value; }
        }
        public string DestinationAddressKey
        {
            get { return destination_address_key; }
            set { destination_address_key = value; }
        }

        /// <summary>
        /// Name-to-value map for this node. The getter hands out the live list, so callers add and
        /// change entries in place.
        /// </summary>
        private SortedList customized_attribute = new SortedList();
        public SortedList CustomizedAttribute
        {
            get { return customized_attribute; }
        }

        /// <summary>
        /// Starts true. UpdateParents and UpdateChilds set this flag on relatives only, never on
        /// the instance they are called on.
        /// </summary>
        protected bool accessible = true;
        public bool Accessible
        {
            get { return accessible; }
            set { accessible = value;}
        }

        /// <summary>
        /// These overrides pass straight through to the base; they exist only to attach attributes,
        /// here hiding the members from a property grid and tagging them with RadioNetworkProperty.
        /// </summary>
        [Browsable(false)]
        public override string ID
        {
            get { return base.ID; }
            set { base.ID = value; }
        }

        [RadioNetworkProperty]
        [Browsable(false)]
        public override double Latitude
        {
            get
            {
                return base.Latitude;
            }
            set
            {

                base.Latitude = value;
            }

        }
        [RadioNetworkProperty]
        [Browsable(false)]
        public override double Longitude
        {
            get { return base.Longitude; }
            set { base.Longitude = value; }
        }

        [RadioNetworkProperty]
        [Browsable(false)]
        public override string IpAddress
        {
            get { return base.IpAddress; }
            set { base.IpAddress = value; }
        }


        /// <summary>
        /// Colours this radio's own link, then recurses up through Parent, setting Accessible on
        /// each ancestor. Each recursive call also recolours that ancestor's link, so the whole
        /// chain to the root ends up the same colour. A repeater's link is the first link on
        /// connector 1 and a remote's is the first link on connector 0; other radio types get no
        /// colour change.
        /// </summary>
        public void UpdateParents(bool accessible)
        {
            if(this is RepeaterRadio)
            {
                if (Connectors[1].Links.Count > 0)
                    (Connectors[1].Links[0] as BaseLinkElement).BorderColor = accessible ? Color.Lime : Color.Red; 
            }
            else if (this is RemoteRadio)
            {
                if (Connectors[0].Links.Count > 0)
                    (Connectors[0].Links[0] as BaseLinkElement).BorderColor = accessible ? Color.Lime : Color.Red; 
            }
            
            // Recursion stops at the root, whose Parent is null.
            if (Parent != null)
            {
                BaseRadio p = Parent as BaseRadio;
                p.Accessible = accessible;
                p.UpdateParents(accessible);
            }
        }

        /// <summary>
        /// Depth-first counterpart of UpdateParents: colours this radio's link, then for every
        /// descendant sets Accessible and colours its link. The same connector rule applies, index
        /// 1 for repeaters and index 0 for remotes.
        /// </summary>
        public void UpdateChilds(bool accessible)
        {
            if (this is RepeaterRadio)
            {
                if (Connectors[1].Links.Count > 0)
                    (Connectors[1].Links[0] as BaseLinkElement).BorderColor = accessible ? Color.Lime : Color.Red;
            }
            else if (this is RemoteRadio)
            {
                if (Connectors[0].Links.Count > 0)
                    (Connectors[0].Links[0] as BaseLinkElement).BorderColor = accessible ? Color.Lime : Color.Red;
            }

            BaseRadio br = null;
            // Each child is cast with as and used straight away, so every child is expected to be
            // a BaseRadio.
            foreach (RadioNetworkObject child in Children)
            {
                br = child as BaseRadio;
                br.Accessible = accessible;

                if (br is RepeaterRadio)
                {
                    if (br.Connectors[1].Links.Count > 0)
                        (br.Connectors[1].Links[0] as BaseLinkElement).BorderColor = accessible ? Color.Lime : Color.Red;
                }
                else if (br is RemoteRadio)
                {
                    if (br.Connectors[0].Links.Count > 0)
                        (br.Connectors[0].Links[0] as BaseLinkElement).BorderColor = accessible ? Color.Lime : Color.Red;
                }

                br.UpdateChilds(accessible);
            }
        }
    }

    /// <summary>
    /// Remote radios keep their link on connector 0, which the colouring code above depends on.
    /// </summary>
    [Serializable]
    public class RemoteRadio : BaseRadio
    {
        public RemoteRadio():base() { }
    }

    /// <summary>
    /// SNMP v1 client bound to one BaseIpRadio. Its instance methods share one Manager and mutate
    /// its Timeout between calls.
    /// </summary>
    public class SnmpInterface
    {
 
        /// <summary>
        /// Sent as an Integer32 to both the commit OID and the reset OID.
        /// </summary>
        private static readonly int ACTION_SUBMIT = 1;

        Manager manager = new Manager();
        BaseIpRadio radio = null;
        /// <summary>
        /// Cache of attribute name to last known value. The constructor fills it with template
        /// defaults and ReadAttribute overwrites entries on success; writes leave it unchanged.
        /// </summary>
        SortedList radio_attributes = new SortedList();
        public SortedList RadioAttributes
        {
            get { return radio_attributes; }
        }
        string readCommunity = "public";
        string writeCommunity = "private";
        int timeout = 10000;

        /// <summary>
        /// The fields are assigned before validation, so a null radio or a radio without a
        /// SubTemplate still throws RadioNetworkEngineException. When template attribute names
        /// repeat, the first default is kept.
        /// </summary>
        public SnmpInterface(BaseIpRadio r, string readCommunity, string writeCommunity, int timeout)
        {
            radio = r;
            this.readCommunity = readCommunity;
            this.writeCommunity = writeCommunity;
            this.timeout = timeout;

            if (r == null)
            {
                throw new RadioNetworkEngineException("Radio is not initialized");
            }

            radio_attributes.Clear();

            if (r.SubTemplate == null)
            {
                throw new RadioNetworkEngineException("Radio Template is not initialized");
            }
            foreach (RadioAttribute attr in r.SubTemplate.RadioAttributes)
            {
                if (!radio_attributes.Contains(attr.AttributeName))
                    radio_attributes.Add(attr.AttributeName, attr.DefaultValue);
            }

            manager.DefaultVersion = VersionCode.V1;
            // 20000 ms is the baseline timeout. Methods that use the per-instance timeout switch
            // to it before their request.
            manager.Timeout = 20000;
            
        }

        /// <summary>
        /// Reads one OID from the device and returns the last arc of the returned identifier; for
        /// example, a reply of 1.3.6.1.4.1.99.17 puts 17 in ret. Only SNMP timeouts trigger a
        /// retry. With retry_times at 3, the countdown goes 2, 1, 0, giving three attempts in all.
        /// Other exceptions and non-OID replies return false without retrying, and ret is left
        /// untouched on failure.
        /// </summary>
        public static bool GetObjectId(ref uint ret, string ipAddress, string readCommunity, int timeout)
        {
            bool r = false;
            bool needRetry = false; 
            int retry_times = 3;

            do
            {
                needRetry = false;

                try
                {
                    Manager manager = new Manager();
                    manager.DefaultVersion = VersionCode.V1;
                    manager.Timeout = timeout;

                    Variable var = new Variable(new ObjectIdentifier(".1.3.6.1.2.1.1.2.0"));
                    Variable resp = manager.GetSingle(ipAddress, readCommunity, var);

                    if (resp.Data is ObjectIdentifier)
                    {
                        uint[] oid = (resp.Data as ObjectIdentifier).ToNumerical();
                        ret = oid[oid.Length - 1];
                        r = true;
                    }
                    else
                        r = false;

                }
                catch (Lextm.SharpSnmpLib.Messaging.TimeoutException)
                {
                    retry_times--;
                    if (retry_times > 0)
                    {
                        needRetry = true;
                    }
                }
                catch
                {
                }
            } while (needRetry);

            return r;
        }

        /// <summary>
        /// Scans the executing assembly's folder for *.ott.sub files and returns name, file name,
        /// Id and DiscoveryPort for each valid template. Files without a RadioTemplateVersion
        /// attribute, or with a version other than "1.0", are skipped.
        /// </summary>
        public static System.Collections.Generic.List<SubTemplateInfo> GetSubTemplates()
        {
            System.Collections.Generic.List<SubTemplateInfo> list = new System.Collections.Generic.List<SubTemplateInfo>();
            string runDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            DirectoryInfo di = new DirectoryInfo(runDir);
            FileInfo[] ary_file = di.GetFiles("*.ott.sub");

            foreach (FileInfo fileInfo in ary_file)
            {

                XmlDocument doc = new XmlDocument();
                // With the resolver cleared, Load does not fetch external DTDs or entities
                // referenced by the file.
                doc.XmlResolver = null;
                // Load runs outside the try, so a malformed XML file throws out of the whole
                // method rather than being skipped.
                doc.Load(fileInfo.FullName);

                try
                {
                    // If the root element is not RadioTemplate, tpl is null. The resulting
                    // NullReferenceException is swallowed by the catch below, and the file is
                    // skipped.
                    XmlElement tpl = doc["RadioTemplate"];

                    //Checking if it is valid radio template
                    if (tpl.HasAttribute("RadioTemplateVersion"))
                    {
                        if ("1.0" != tpl.GetAttribute("RadioTemplateVersion"))
                        {
                            continue;
                        }

                        String RadioTemplateName = tpl.GetAttribute("RadioTemplateName");
                        // Id must parse as uint and DiscoveryPort as ushort; a missing or
                        // out-of-range value makes Parse throw, and the file is skipped.
                        uint OID = uint.Parse(tpl.GetAttribute("Id"));
                        ushort DiscoveryPort = ushort.Parse(tpl.GetAttribute("DiscoveryPort"));

                        list.Add(new SubTemplateInfo(RadioTemplateName, fileInfo.Name, OID, DiscoveryPort));
                    }
                }
                catch (Exception)
                {
                }

            }

            return list;
        }

        /// <summary>
        /// Sends one ICMP echo with a 1000 ms wait; any status other than Success counts as
        /// unreachable. Exceptions from Ping.Send, such as an unresolvable host, are not caught.
        /// </summary>
        public static bool Pingable(string ipAddress)
        {
            Ping ping = new Ping();
            PingReply pr = ping.Send(ipAddress, 1000);
            if (pr.Status != IPStatus.Success)
                return false;
            return true;
        }

        /// <summary>
        /// Looks up key in the main sub-template, then in each dynamic radio's sub-template in
        /// order, and takes the OID and option list from the first match. It GETs that OID from
        /// ipAddress, which need not be the radio's own address. A parsed value is stored in
        /// radio_attributes. An unknown key, or a missing radio or template, returns false.
        /// </summary>
        public bool ReadAttribute(ref string ret, string ipAddress, string key)
        {
            bool r = false;

            if (radio != null && radio.SubTemplate != null)
            {
                string snmp = "";
                ArrayList options = null;
                bool found = false;

                //Get radio attributes
                foreach (object attr in radio.SubTemplate.RadioAttributes)
                {
                    RadioAttribute radio_attribute = (RadioAttribute)attr;

                    if (radio_attribute.AttributeName == key)
                    {
                        snmp = radio_attribute.getSNMP;
                        options = radio_attribute.OptionList;
                        found = true;
                        break;
                    }
                }
                //Get radio's dynamic radios attributes
                if (!found)
                {
                    for (int i = 0; i < radio.DynamicRadios.Count; i++)
                    {
                        foreach (object attr in radio.DynamicRadios[i].SubTemplate.RadioAttributes)
                        {
                            RadioAttribute radio_attribute = (RadioAttribute)attr;
                            if (radio_attribute.AttributeName == key)
                            {
                                snmp = radio_attribute.getSNMP;
                                options = radio_attribute.OptionList;
                                found = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            break;
                        }
                    }
                }

                if (found)
                { 
                    // Same retry scheme as GetObjectId: up to three attempts, and only on SNMP
                    // timeouts.
                    int retry_times = 3;
                    bool needRetry = false;
                    do
                    {
                        needRetry = false;
                        try
                        {
                            Variable var = new Variable(new ObjectIdentifier(ObjectIdentifier.Convert(snmp)));
                            // The per-instance timeout applies only to this GET. It is restored to
                            // 20000 only when no exception occurs; after a timeout the manager
                            // keeps the shorter value.
                            manager.Timeout = timeout;
                            Variable resp = manager.GetSingle(ipAddress, readCommunity, var);
                            manager.Timeout = 20000;
                            if (ParseResp(ref ret, resp, options))
                            {
                                radio_attributes[key] = ret;
                                r = true;
                            }
                        }
                        catch (Lextm.SharpSnmpLib.Messaging.TimeoutException)
                        {
                            System.Console.WriteLine("{0}, {1}", ipAddress, key);
                            retry_times--;
                            if (retry_times > 0)
                                needRetry = true;
                        }
                        catch
                        {
                        }

                    } while (needRetry);
                    
                }
            }
            return r;
        }

        /// <summary>
        /// Reads each named attribute through ReadAttribute and stops at the first failed read. A
        /// name that matches no attribute leaves succeeded as it was. So an empty list, or an
        /// unknown first name, returns false, while an unknown name after a successful read does
        /// not change the result.
        /// </summary>
        public bool ReadAttributes(string ipAddress, System.Collections.Generic.List<string> attributeNames)
        {
            bool succeeded = false;
            bool validAttribute = false;

            if (radio != null && radio.SubTemplate != null)
            {
                foreach (string attributeName in attributeNames)
                {
                    validAttribute = false;

                    //Get radio  attributes, note: dynamic radio templates in SubTemplate of the radio can be read multiple times
                    foreach (object attr in radio.SubTemplate.RadioAttributes)
                    {
                        RadioAttribute radio_attribute = (RadioAttribute)attr;
                        if (radio_attribute.AttributeName == attributeName)
                        {
                            validAttribute = true;
                            string ret = "";
                            if (ReadAttribute(ref ret, ipAddress, radio_attribute.AttributeName))
                            {
                                succeeded = true;
                            }
                            else
                            {
                                succeeded = false;
                                break;
                            }
                        }
                    }

                    //if not found as the radio's attribute, find the attributeName in the dynamic radios attributes
                    if (!validAttribute)
                    {
                        for (int i = 0; i < radio.DynamicRadios.Count; i++)
                        {
                            foreach (object attr in radio.DynamicRadios[i].SubTemplate.RadioAttributes)
                            {
                                RadioAttribute radio_attribute = (RadioAttribute)attr;
                                if (radio_attribute.AttributeName == attributeName)
                                {
                                    string ret = "";
                                    if (ReadAttribute(ref ret, ipAddress, radio_attribute.AttributeName))
                                    {
                                        succeeded = true;
                                    }
                                    else
                                    {
                                        succeeded = false;
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    if (!succeeded)
                    {
                        break;
                    }

                    
                }
            }

            return succeeded;
        }

        /// <summary>
        /// Writes one attribute to ipAddress by searching the main template's attributes, then the
        /// dynamic radios', and using the first whose name equals key. Unknown keys and any
        /// exception, including an int parse failure, return false. The timeout set here is not
        /// restored afterwards.
        /// </summary>
        public bool WriteAttribute(string ipAddress, string key, string value)
        {
            bool r = false;
            if (radio != null && radio.SubTemplate != null)
            {
                //Get radio attributes, then the dynamic radios attributes
                ArrayList attributes = new ArrayList(radio.SubTemplate.RadioAttributes);
                foreach (DynamicRadio dynamicRadio in radio.DynamicRadios)
                    attributes.AddRange(dynamicRadio.SubTemplate.RadioAttributes);
                foreach (RadioAttribute radio_attribute in attributes)
                {
                    if (radio_attribute.AttributeName != key)
                        continue;
                    // setSNMP is used when present; otherwise the GET OID doubles as the SET OID.
                    string snmp = string.IsNullOrEmpty(radio_attribute.setSNMP) ? radio_attribute.getSNMP : radio_attribute.setSNMP;
                    try
                    {
                        // The value is sent as a string by default. If it equals an option's
                        // Display text, that option's Value is sent as an integer instead; with
                        // options Display "On" and Value "1", writing "On" sends Integer32 1. When
                        // several options match, the last one wins.
                        ISnmpData data = new OctetString(value);
                        foreach (RadioAttributeOption ro in radio_attribute.OptionList)
                        {
                            if (ro.Display == value)
                                data = new Integer32(int.Parse(ro.Value));
                        }
                        // An attribute with no options and a non-string type must receive a
                        // numeric string, because int.Parse throws on anything else.
                        if (radio_attribute.OptionList.Count == 0 && radio_attribute.AttributeType != RadioAttribute.AttributeTypeEnum.A_STRING)
                            data = new Integer32(int.Parse(value));
                        manager.Timeout = timeout;
                        Variable var = new Variable(new ObjectIdentifier(ObjectIdentifier.Convert(snmp)), data);
                        Variable resp = manager.SetSingle(ipAddress, writeCommunity, var);
                        r = true;
                    }
                    catch
                    {
                        r = false;
                    }
                    break;
                }
            }
            return r;
        }

        /// <summary>
        /// Writes entries in the SortedList's key order and stops at the first failure. Writes
        /// already sent stay on the device. An empty list returns true, and a key or value that is
        /// not a string throws InvalidCastException out of the method.
        /// </summary>
        public bool WriteAttributeList(string ipAddress, SortedList list)
        {
            bool r = true;
            foreach (DictionaryEntry entry in list)
            {
                if (!WriteAttribute(ipAddress, (string)entry.Key, (string)entry.Value))
                {
                    r = false;
                    break;
                }
            }
            return r;
        }

        /// <summary>
        /// Sends ACTION_SUBMIT to the template's commit OID at the radio's own IpAddress, not at a
        /// caller-supplied address. The request uses whatever Timeout the shared manager currently
        /// holds.
        /// </summary>
        public bool CommitWrite()
        {
            bool r = false;

            if (radio != null && radio.SubTemplate != null)
            {
                string snmp = radio.SubTemplate.CommitWriteOid;
                try
                {
                    ISnmpData data = new Integer32(ACTION_SUBMIT);
                    Variable var = new Variable(new ObjectIdentifier(ObjectIdentifier.Convert(snmp)), data);
                    Variable resp = manager.SetSingle(radio.IpAddress, writeCommunity, var);
                    r = true;
                }
                catch
                {
                    r = false;
                }
            }

            return r;
        }

        /// <summary>
        /// Reads the template's description OID from the radio's IpAddress. An empty option list
        /// makes integer replies come back as plain numbers, and a missing object sets value to an
        /// empty string and returns false.
        /// </summary>
        public bool ReadDescription(ref string value)
        {
            bool r = false;
            if (radio != null && radio.SubTemplate != null)
            {
                string snmp = radio.SubTemplate.DescriptionOid;
                try
                {
                    // The description OID string goes straight to the ObjectIdentifier constructor
                    // without ObjectIdentifier.Convert, unlike the attribute OIDs.
                    Variable var = new Variable(new ObjectIdentifier(snmp));
                    manager.Timeout = timeout;
                    Variable resp = manager.GetSingle(radio.IpAddress, readCommunity, var);
                    manager.Timeout = 20000;
                    ArrayList options = new ArrayList();
                    if (ParseResp(ref value, resp, options))
                    {
                        r = true;
                    }
                }
                catch (Lextm.SharpSnmpLib.Messaging.TimeoutException)
                {
                    r = false;
                }
                catch
                {
                    r = false;
                }
            }
            return r;
            
        }

        /// <summary>
        /// Always sends the description as an OctetString, whatever its content, and returns false
        /// on any exception.
        /// </summary>
        public bool WriteDescription(string value)
        {
            bool r = false;
            if (radio != null && radio.SubTemplate != null)
            {
                string snmp = radio.SubTemplate.DescriptionOid;
                try
                {
                    manager.Timeout = timeout;
                    ISnmpData data = new OctetString(value);
                    Variable var = new Variable(new ObjectIdentifier(snmp), data);
                    Variable resp = manager.SetSingle(radio.IpAddress, writeCommunity, var);
                    r = true;
                }
                catch (Lextm.SharpSnmpLib.Messaging.TimeoutException)
                {
                    r = false;
                }
                catch
                {
                    r = false;
                }
            }
            return r;
        }

        /// <summary>
        /// Sends ACTION_SUBMIT to the template's reset OID. A timeout is reported as success, while
        /// any other exception returns false.
        /// </summary>
        public bool ResetRadio(string ipAddress)
        {
            bool r = false;
            if (radio != null && radio.SubTemplate != null)
            {
                string snmp = radio.SubTemplate.ResetCmdOid;
                try
                {
                    ISnmpData data = new Integer32(ACTION_SUBMIT);
                    Variable var = new Variable(new ObjectIdentifier(ObjectIdentifier.Convert(snmp)), data);
                    Variable resp = manager.SetSingle(ipAddress, writeCommunity, var);
                    r = true;
                }
                catch (Lextm.SharpSnmpLib.Messaging.TimeoutException)
                {
                    r = true;
                }
                catch
                {
                    r = false;
                }
            }
            return r;
        }

        /// <param name="ret">Value</param>
        /// <param name="resp">Snmp Response</param>
        private bool ParseResp(ref string ret, Variable resp, ArrayList options)
        {
            if (resp.Data is NoSuchObject)
            {
                ret = string.Empty;
                return false;
            }

            if (resp.Data is Integer32)
            {
                int val = (resp.Data as Integer32).ToInt32();
                if (options.Count > 0)
                {
                    foreach (RadioAttributeOption ro in options)
                    {
                        if (ro.Value == val.ToString())
                        {
                            ret = ro.Display;
                            return true;
                        }
                    }
                }
                else
                {
                    ret = val.ToString();
                    return true;
                }
                return false;
            }

            if (resp.Data is TimeTicks)
            {
                TimeTicks tt = resp.Data as TimeTicks;
                ret = ShowTimeSpan(tt.ToTimeSpan());
            }
            else if (resp.Data is OctetString)
            {
                OctetString os = resp.Data as OctetString;
                ret = os.ToString(Encoding.Default);
            }
            else
            {
                ret = resp.Data.ToString();
            }

            return true;
        }

        /// <summary>
        /// Formats uptime to whole seconds, dropping fractions. With at least one day the result
        /// looks like "1.02:03:04" for 1 day 2 h 3 min 4 s; otherwise it is hours:minutes:seconds,
        /// so 3725 seconds becomes "01:02:05".
        /// </summary>
        private string ShowTimeSpan(TimeSpan ts)
        {
            if (ts.Days > 0)
            {
                return String.Format("{0}.{1:00}:{2:00}:{3:00}", ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
            }
            else
            {
                return String.Format("{0:00}:{1:00}:{2:00}", ts.Hours + ts.Days * 24, ts.Minutes, ts.Seconds);
            }
        }
    }
}
