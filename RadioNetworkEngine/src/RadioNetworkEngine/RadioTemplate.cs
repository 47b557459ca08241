/*
 * Reads a radio template XML file into an in-memory model of categories, radio attributes, factory
 * settings, basic-information keys, MIB items, diagnostic items, module interfaces and noise RSSI
 * tables, and can then extend that model with attributes built from an SNMP MIB module.
 * LoadRadioTemplate resolves the path next to the running assembly, parses the XML and passes it
 * to the private Load. Load fills the public lists and the scalar settings in a fixed order.
 * LoadAttributes is meant to run afterwards: it needs the MibFile value set by Load, compiles or
 * reuses a cached MIB module, and appends categories and read-only attributes whose SNMP OIDs come
 * from that module. Compiled modules live in a static table keyed by MibFile and shared by all
 * instances.
 */
using System;
using System.Xml;
using System.IO;
using System.Collections;
using System.Reflection;
using System.ComponentModel;
using System.Linq;
using Lextm.SharpSnmpLib;
using Lextm.SharpSnmpLib.Mib;
using System.Collections.Generic;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>
    /// Holds one parsed radio template. Load fills the public list fields and LoadAttributes later
    /// extends them. The ArrayLists hold RadioAttributeCategory, RadioAttribute and FactorySetting
    /// objects, or attribute-name strings in BasicInformationKeys, so readers must cast elements
    /// back to those types.
    /// </summary>
    [Serializable]
    public class RadioTemplate
    {
        #region Constant Variables Definitions
        /// <summary>
        /// Load compares this to the RadioTemplateVersion attribute by exact string equality, so a
        /// file marked "1.0" loads while "1.00" or "1" is rejected.
        /// </summary>
        public const string CURRENT_VERSION = "1.0";

        // Radio Template
        public const string TAG_RADIOTEMPLATE = "RadioTemplate";
        /// <summary>
        /// These are attribute names read from the root RadioTemplate element. XML attribute lookup
        /// is case-sensitive, so the file must use these spellings exactly.
        /// </summary>
        public const string ATTR_RADIOTEMPLATE_NAME = "RadioTemplateName";
        public const string ATTR_RADIOTEMPLATE_MODELNAME = "RadioTemplateModelName";
        public const string ATTR_RADIOTEMPLATE_VERSION = "RadioTemplateVersion";
        public const string ATTR_RADIOTEMPLATE_DESCRIPTION = "RadioTemplateDescription";
        public const string ATTR_RADIOTEMPLATE_COUNTRYFREQMAPSURL = "CountryFreqMapsUrl";
        public const string ATTR_RADIOTEMPLATE_FREQ_MAP = "UseFreqMap";
        public const string ATTR_RADIOTEMPLATE_CHANNEL_MAP = "UseChannelMap";
        public const string ATTR_RADIOTEMPLATE_CHANNELMAPFREQMIN = "ChannelMapFreqMin";
        public const string ATTR_RADIOTEMPLATE_CHANNELMAPFREQMAX = "ChannelMapFreqMax";

        /// <summary>
        /// The SNMP-related attributes below are read only when UseSnmp is present on the root.
        /// SubTemplate and DynTemplate then decide which of the others are read.
        /// </summary>
        public const string ATTR_RADIOTEMPLATE_USESNMP = "UseSnmp";
        public const string ATTR_RADIOTEMPLATE_USEUAV6 = "UseUAV6";
        public const string ATTR_RADIOTEMPLATE_SUBTEMPLATE = "SubTemplate";
        public const string ATTR_RADIOTEMPLATE_ASSOCIATIONINFO = "AssociationInfo";
        public const string ATTR_RADIOTEMPLATE_DESCRIPTIONOID = "DescriptionOid";
        public const string ATTR_RADIOTEMPLATE_RESETCMDOID = "ResetCmdOid";
        public const string ATTR_RADIOTEMPLATE_COMMITWRITEOID = "CommitWriteOid";
        public const string ATTR_RADIOTEMPLATE_DISCOVERYPORT = "DiscoveryPort";
        public const string ATTR_RADIOTEMPLATE_MIBFILE = "MibFile";
        public const string ATTR_RADIOTEMPLATE_MARKERID = "MarkerId";
        public const string ATTR_RADIOTEMPLATE_ID = "Id";

        public const string ATTR_RADIOTEMPLATE_DYNTEMPLATE = "DynTemplate";

        /// <summary>
        /// FactorySettings is an optional child of the root. When it is present, its FactoryCommand
        /// attribute and each FactorySetting Value must be integers, because Load parses them with
        /// int.Parse.
        /// </summary>
        public const string TAG_RADIOTEMPLATE_FACTORYSETTINGS = "FactorySettings";
        public const string ATTR_RADIOTEMPLATE_FACTORYSETTINGS_FACTORYCOMMAND = "FactoryCommand";
        public const string TAG_RADIOTEMPLATE_FACTORYSETTING = "FactorySetting";
        public const string ATTR_RADIOTEMPLATE_FACTORYSETTING_NAME = "Name";
        public const string ATTR_RADIOTEMPLATE_FACTORYSETTING_VALUE = "Value";

        // Radio Attribute Category
        private const string TAG_RADIOTEMPLATE_CATEGORIES = "RadioTemplateCategories";
        /// <summary>
        /// Each Category element is keyed by Name, which attribute Category values must match
        /// exactly; Description becomes the category caption.
        /// </summary>
        private const string TAG_RADIOTEMPLATE_CATEGORY = "Category";
        private const string ATTR_RADIOTEMPLATE_CATEGORY_NAME = "Name";
        private const string ATTR_RADIOTEMPLATE_CATEGORY_DESCRIPTION = "Description";
        private const string ATTR_RADIOTEMPLATE_CATEGORY_ISNETWORKLEVEL = "IsNetworkLevel";
        // Customized RadioAttribute
        private const string TAG_RADIOTEMPLATE_ATTRIBUTES = "RadioTemplateAttributes";
        /// <summary>
        /// These are the tags and attributes of each Attribute element under
        /// RadioTemplateAttributes. The same Attribute tag is reused for sub-attributes inside a
        /// SubAttributes element.
        /// </summary>
        private const string TAG_RADIOTEMPLATE_ATTRIBUTE = "Attribute";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_NAME = "Name";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_CAPTION = "Caption";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_ISNETWORKLEVEL = "IsNetworkLevel";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_TYPE = "Type";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_HELPTEXT = "HelpText";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_READONLY = "ReadOnly";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_MASTERDISABLED = "MasterDisabled";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_REPEATERDISABLED = "RepeaterDisabled";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_REMOTEDISABLED = "RemoteDisabled";
        /// <summary>
        /// Unlike the neighbouring names this one is lowercase, and it must appear in that case in
        /// the XML.
        /// </summary>
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_VISIBLE = "visible";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_MINVALUE = "MinValue";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_MAXVALUE = "MaxValue";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_DEFAULTVALUE = "DefaultValue";
        /// <summary>
        /// The getAT, setAT, getDIAG and setDIAG values are copied as raw strings, and become an
        /// empty string when the XML omits them.
        /// </summary>
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_GETAT = "getAT";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_SETAT = "setAT";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_GETDIAG = "getDIAG";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_SETDIAG = "setDIAG";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_GETSNMP = "getSNMP";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_SETSNMP = "setSNMP";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_CATEGORY = "Category";
        private const string TAG_RADIOATTRIBUTE_OPTIONLIST = "Options";
        private const string TAG_RADIOATTRIBUTE_OPTION = "Option";
        private const string ATTR_RADIOATTRIBUTE_OPTION_DISPLAY = "Display";
        private const string ATTR_RADIOATTRIBUTE_VALUE = "Value";
        private const string TAG_RADIOATTRIBUTE_VECTORLIST = "Vectors";
        private const string TAG_RADIOATTRIBUTE_VECTOR = "Vector";
        private const string TAG_RADIOATTRIBUTE_SUBATTRIBUTELIST = "SubAttributes";
        /// <summary>
        /// parameterId and parameterSize are parsed with Convert.ToByte, so their values must lie
        /// between 0 and 255. parameterOffset is read only for sub-attributes.
        /// </summary>
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_PARAMETERID = "parameterId";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_PARAMETERSIZE = "parameterSize";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_PARAMETEROFFSET = "parameterOffset";
        private const string ATTR_RADIOTEMPLATE_ATTRIBUTE_SHOWN = "Shown";

        // Dynamic Radio
        private const string TAG_RADIOTEMPLATE_DYNAMICRADIO = "DynamicRadio";
        private const string ATTR_DYNAMICRADIO_NAME = "Name";

        // Basic Information
        private const string TAG_RADIOTEMPLATE_BASICINFORMATIONKEYS = "BasicInformationKeys";
        /// <summary>
        /// Each Key element's Contain value is a substring matched against loaded attribute names,
        /// not an attribute name itself.
        /// </summary>
        private const string TAG_BASICINFORMATIONKEY_KEY = "Key";
        private const string TAG_BASICINFORMATIONKEY_CONTAIN = "Contain";

        // MIB Items
        private const string TAG_RADIOTEMPLATE_MIBITEMS = "MibItems";
        /// <summary>
        /// Each MibItem names a MIB object and gives its caption. Both may carry the [SlotId]
        /// placeholder that LoadMibAttributes replaces.
        /// </summary>
        private const string TAG_RADIOTEMPLATE_MIBITEM = "MibItem";
        private const string ATTR_RADIOTEMPLATE_MIBITEM_NAME = "Name";
        private const string ATTR_RADIOTEMPLATE_MIBITEM_DISPLAY = "Display";

        // Diagnostic Items
        private const string TAG_RADIOTEMPLATE_DIAGNOSTICITEMS = "DiagnosticItems";
        private const string TAG_RADIOTEMPLATE_DIAGNOSTICITEM = "DiagnosticItem";
        private const string ATTR_RADIOTEMPLATE_DIAGNOSTICITEM_NAME = "Name";
        /// <summary>
        /// KeepHistory is required on every DiagnosticItem. The null-rule operator and value are
        /// read only when UseNullRule parses as true.
        /// </summary>
        private const string ATTR_RADIOTEMPLATE_DIAGNOSTICITEM_KEEPHISTORY = "KeepHistory";
        private const string ATTR_RADIOTEMPLATE_DIAGNOSTICITEM_USENULLRULE = "UseNullRule";
        private const string ATTR_RADIOTEMPLATE_DIAGNOSTICITEM_NULLRULEOPERATOR = "NullRuleOperator";
        private const string ATTR_RADIOTEMPLATE_DIAGNOSTICITEM_NULLRULEVALUE = "NullRuleValue";

        // Mod Interfaces
        private const string TAG_RADIOTEMPLATE_INTERFACES = "Interfaces";
        /// <summary>
        /// Each Interface names its traffic counters as MIB object names rather than holding
        /// counter values.
        /// </summary>
        private const string TAG_RADIOTEMPLATE_INTERFACE = "Interface";
        private const string ATTR_RADIOTEMPLATE_INTERFACE_NAME = "Name";
        private const string ATTR_RADIOTEMPLATE_INTERFACE_ISRADIO = "IsRadio";
        private const string ATTR_RADIOTEMPLATE_INTERFACE_TXBYTES = "TxBytes";
        private const string ATTR_RADIOTEMPLATE_INTERFACE_RXBYTES = "RxBytes";
        private const string ATTR_RADIOTEMPLATE_INTERFACE_TXPACKETS = "TxPackets";
        private const string ATTR_RADIOTEMPLATE_INTERFACE_RXPACKETS = "RxPackets";
        private const string ATTR_RADIOTEMPLATE_INTERFACE_TXERRORS = "TxErrors";
        private const string ATTR_RADIOTEMPLATE_INTERFACE_RXERRORS = "RxErrors";

        // NOISE RSSI
        private const string TAG_RADIOTEMPLATE_NOISERSSI = "NoiseRssi";
        /// <summary>
        /// The three NoiseRssi values are MIB object names that LoadNoiseRssiAttributes later looks
        /// up.
        /// </summary>
        private const string ATTR_RADIOTEMPLATE_NOISERSSI_FREQRANGE = "FreqRange";
        private const string ATTR_RADIOTEMPLATE_NOISERSSI_UPLINKTABLE = "UplinkTable";
        private const string ATTR_RADIOTEMPLATE_NOISERSSI_DOWNLINKTABLE = "DownlinkTable";
        #endregion

        #region Properties
        public string RadioTemplateModelName { get { return m_RadioTemplateModelName; } set { m_RadioTemplateModelName = value; } }
        public string RadioTemplateName { get { return m_RadioTemplateName; } set { m_RadioTemplateName = value; } }
        public string RadioTemplateDescription { get { return m_RadioTemplateDescription; } set { m_RadioTemplateDescription = value; } }
        public string CountryFreqMapsUrl { get { return m_CountryFreqMapsUrl; } set { m_CountryFreqMapsUrl = value; } }
        /// <summary>
        /// This property has no setter. It holds the uri string passed to the constructor, not the
        /// assembly-relative path that LoadRadioTemplate actually opens.
        /// </summary>
        public string Url { get { return url; } }
        public bool UseFreqMap { get { return m_UseFreqMap; } set { m_UseFreqMap = value; } }
        public bool UseChannelMap { get { return m_UseChannelMap; } set { m_UseChannelMap = value; } }
        public uint ChannelMapFreqMin { get { return m_ChannelMapFreqMin; } set { m_ChannelMapFreqMin = value; } }
        public uint ChannelMapFreqMax { get { return m_ChannelMapFreqMax; } set { m_ChannelMapFreqMax = value; } }
        #endregion

        #region Instance Variables Definitions
        // Radio Template
        private string m_RadioTemplateModelName = "";
        private string m_RadioTemplateName = "";
        private string m_RadioTemplateDescription = "";
        private string m_CountryFreqMapsUrl = "";
        /// <summary>
        /// the URL for loading radio template information
        /// </summary>
        private string url = "radiotemplate.xml";
        private bool m_UseFreqMap = false;
        private bool m_UseChannelMap = false;
        /// <summary>
        /// With the defaults 0 and uint.MaxValue, the channel-map range spans every uint value
        /// until Load reads explicit bounds.
        /// </summary>
        private uint m_ChannelMapFreqMin = 0;
        private uint m_ChannelMapFreqMax = uint.MaxValue;
        // The RadioAttribute Category definition
        public ArrayList Categorys = new ArrayList();
        // Radio Attributes that delcared for this Radio
        public ArrayList RadioAttributes = new ArrayList();
        // Basic Information
        public ArrayList BasicInformationKeys = new ArrayList();
        private bool m_UseUAV6 = false;
        private bool m_UseSnmp = false;
        private bool m_SubTemplate = false;
        /// <summary>
        /// This stays empty unless the root has UseSnmp and either SubTemplate or DynTemplate is
        /// true. LoadModule combines it with the assembly directory and also uses it as its cache
        /// key.
        /// </summary>
        private string m_MibFile = string.Empty;
        /// <summary>
        /// This stays zero unless a sub-template supplies MarkerId.
        /// </summary>
        private int m_MarkerId = 0;
        /// <summary>
        /// UInt32.MaxValue remains when the template is not an SNMP sub-template, because only that
        /// branch of Load reads Id.
        /// </summary>
        private uint m_Id = UInt32.MaxValue;
        // Diagostic items
        public List<DiagnosticItem> DiagnosticItems = new List<DiagnosticItem>();
        private string m_commitWriteOid = "";
        private string m_associationInfo = "";
        private string m_descriptionOid = "";
        private string m_resetCmdOid = "";
        /// <summary>
        /// 30000 is kept unless Load reads DiscoveryPort in the SubTemplate branch.
        /// </summary>
        private int m_discoveryPort = 30000;
        // Dynamic Radio
        private bool m_dynamicRadio = false;
        /// <summary>
        /// This is set only when the XML has a DynamicRadio element. It is used verbatim as a MIB
        /// object name by LoadDiagnosticAttributes.
        /// </summary>
        private string m_dynamicRadioName = "";
        // MIB Items
        public List<MibItem> MibItems = new List<MibItem>();
        // Mod Interface
        public List<ModInterface> ModInterfaces = new List<ModInterface>();
        // Noise RSSI
        public NoiseRssi NoiseRssi = null;
        // Dyn Template
        private bool m_DynTemplate = false;

        public ArrayList FactorySettings = new ArrayList();
        /// <summary>
        /// This stays -1 when the XML has no FactorySettings element.
        /// </summary>
        public int FactoryCommand = -1;

        /// <summary>
        /// This table is shared by every RadioTemplate instance. It maps a MibFile string to the
        /// first IModule compiled from that file, so a later LoadModule call with the same MibFile
        /// reuses the module instead of compiling it again.
        /// </summary>
        private static Hashtable MIBMODULE = new Hashtable();

        /// <summary>
        /// This is the expected template version; Load rejects a file whose version attribute
        /// differs.
        /// </summary>
        private string version = RadioTemplate.CURRENT_VERSION;

        #region Constructor
        /// <summary>
        /// set the url to the input param
        /// </summary>
        /// <param name="uri"></param>
        public RadioTemplate(string uri)
        {
            // The constructor only records the identifier. Nothing is read until Load runs, which
            // LoadRadioTemplate does right after construction.
            url = uri;
        }
        #endregion

        public bool UseUAV6 { get { return m_UseUAV6; } set { m_UseUAV6 = value; } }
        public bool UseSnmp { get { return m_UseSnmp; } set { m_UseSnmp = value; } }
        public bool SubTemplate { get { return m_SubTemplate; } set { m_SubTemplate = value; } }
        public string MibFile { get { return m_MibFile; } set { m_MibFile = value; } }
        public int MarkerId { get { return m_MarkerId; } set { m_MarkerId = value; } }
        public uint Id { get { return m_Id; } set { m_Id = value; } }
        public string CommitWriteOid { get { return m_commitWriteOid; } set { m_commitWriteOid = value; } }
        public string AssociationInfo { get { return m_associationInfo; } set { m_associationInfo = value; } }
        public string DescriptionOid { get { return m_descriptionOid; } set { m_descriptionOid = value; } }
        public string ResetCmdOid { get { return m_resetCmdOid; } set { m_resetCmdOid = value; } }
        public int DiscoveryPort { get { return m_discoveryPort; } set { m_discoveryPort = value; } }
        // Dynamic Radio
        public bool DynamicRadio { get { return m_dynamicRadio; } set { m_dynamicRadio = value; } }
        public string DynamicRadioName { get { return m_dynamicRadioName; } set { m_dynamicRadioName = value; } }
        public bool DynTemplate { get { return m_DynTemplate; } set { m_DynTemplate = value; } }
        #endregion

        #region The XML Document Loading Methods
        /// <summary>
        /// Fills this instance from a parsed document in a fixed order: root attributes, factory
        /// settings, categories, attributes, dynamic radio, basic-information keys, MIB items,
        /// diagnostic items, interfaces and noise RSSI. Categories must be read before attributes,
        /// because each attribute's Category is checked against them. Lists are appended to and
        /// never cleared, so a second call on the same instance duplicates entries.
        /// </summary>
        private void Load(XmlDocument doc, ErrorEventHandler errorHandler)
        {
            // get the Radio Template information, we can use XmlNode or XmlElement to keep track the elements. In the following xml loading processes, we use the later way.
            XmlElement root;

            // Only the root-level reads are wrapped. Any failure here is rethrown as a
            // RadioNetworkEngineException whose message appends the original one, including the
            // two version exceptions below and a null root when no RadioTemplate element exists.
            // Parse errors in the later sections propagate unwrapped.
            try
            {
                // The indexer returns the first child element named RadioTemplate, or null. A null
                // root makes the next HasAttribute call throw, and the catch below rewraps that
                // exception.
                root = doc[TAG_RADIOTEMPLATE];

                //version compatible check here.
                if (root.HasAttribute(ATTR_RADIOTEMPLATE_VERSION))
                {
                    if (this.version != root.GetAttribute(ATTR_RADIOTEMPLATE_VERSION))
                    {
                        throw new RadioNetworkEngineException("Radio Template Version not compatible");
                    }
                }
                else
                {
                    throw new RadioNetworkEngineException("Radio Template Version not found");
                }

                // GetAttribute returns an empty string for a missing attribute, so these three
                // fields become empty rather than null when absent.
                RadioTemplateName = root.GetAttribute(ATTR_RADIOTEMPLATE_NAME);
                RadioTemplateModelName = root.GetAttribute(ATTR_RADIOTEMPLATE_MODELNAME);
                RadioTemplateDescription = root.GetAttribute(ATTR_RADIOTEMPLATE_DESCRIPTION);

                if (root.HasAttribute(ATTR_RADIOTEMPLATE_COUNTRYFREQMAPSURL))
                {
                    CountryFreqMapsUrl = root.GetAttribute(ATTR_RADIOTEMPLATE_COUNTRYFREQMAPSURL);
                }

                if (root.HasAttribute(ATTR_RADIOTEMPLATE_FREQ_MAP))
                {
                    // Convert.ToBoolean accepts "true" or "false" in any letter case. Any other
                    // text, including an empty value, throws FormatException.
                    UseFreqMap = Convert.ToBoolean(root.GetAttribute(ATTR_RADIOTEMPLATE_FREQ_MAP));
                }

                if (root.HasAttribute(ATTR_RADIOTEMPLATE_CHANNEL_MAP))
                {
                    // When UseChannelMap is present, both frequency bounds become mandatory. An
                    // absent bound reads as an empty string and Convert.ToUInt32 throws
                    // FormatException; a negative value such as "-1" throws OverflowException.
                    UseChannelMap = Convert.ToBoolean(root.GetAttribute(ATTR_RADIOTEMPLATE_CHANNEL_MAP));
                    ChannelMapFreqMin = Convert.ToUInt32(root.GetAttribute(ATTR_RADIOTEMPLATE_CHANNELMAPFREQMIN));
                    ChannelMapFreqMax = Convert.ToUInt32(root.GetAttribute(ATTR_RADIOTEMPLATE_CHANNELMAPFREQMAX));
                }

                if (root.HasAttribute(ATTR_RADIOTEMPLATE_USEUAV6))
                {
                    UseUAV6 = Convert.ToBoolean(root.GetAttribute(ATTR_RADIOTEMPLATE_USEUAV6));
                }

                if (root.HasAttribute(ATTR_RADIOTEMPLATE_USESNMP))
                {
                    UseSnmp = Convert.ToBoolean(root.GetAttribute(ATTR_RADIOTEMPLATE_USESNMP));
                    // Once UseSnmp is present, SubTemplate and DynTemplate must also be present
                    // and boolean, or the conversion throws. The UseSnmp value itself does not
                    // gate this, so UseSnmp="false" still requires both.
                    SubTemplate = Convert.ToBoolean(root.GetAttribute(ATTR_RADIOTEMPLATE_SUBTEMPLATE));
                    if (SubTemplate)
                    {
                        // A sub-template needs the numeric attributes of this block.
                        // DiscoveryPort, MarkerId and Id are converted to numbers and throw when
                        // absent, while the OID strings may simply be empty.
                        MibFile = root.GetAttribute(ATTR_RADIOTEMPLATE_MIBFILE);
                        AssociationInfo = root.GetAttribute(ATTR_RADIOTEMPLATE_ASSOCIATIONINFO);
                        DescriptionOid = root.GetAttribute(ATTR_RADIOTEMPLATE_DESCRIPTIONOID);
                        ResetCmdOid = root.GetAttribute(ATTR_RADIOTEMPLATE_RESETCMDOID);
                        CommitWriteOid = root.GetAttribute(ATTR_RADIOTEMPLATE_COMMITWRITEOID);
                        DiscoveryPort = Convert.ToInt32(root.GetAttribute(ATTR_RADIOTEMPLATE_DISCOVERYPORT));
                        MarkerId = Convert.ToInt32(root.GetAttribute(ATTR_RADIOTEMPLATE_MARKERID));
                        Id = Convert.ToUInt32(root.GetAttribute(ATTR_RADIOTEMPLATE_ID));
                    }
                    DynTemplate = Convert.ToBoolean(root.GetAttribute(ATTR_RADIOTEMPLATE_DYNTEMPLATE));
                    if (DynTemplate)
                    {
                        // A dynamic template reads only the MIB file and association info. When
                        // SubTemplate and DynTemplate are both true, these two fields are read
                        // twice with the same result.
                        MibFile = root.GetAttribute(ATTR_RADIOTEMPLATE_MIBFILE);
                        AssociationInfo = root.GetAttribute(ATTR_RADIOTEMPLATE_ASSOCIATIONINFO);
                    }
                }
            }
            catch (Exception ex)
            {
                // Can't Read the Radio Information
                throw new RadioNetworkEngineException("Can find radiotemplate information from XML file. Additional information: " + ex.Message);
            }

            //Load Factory Settings
            XmlElement factorySettingsNode = root[TAG_RADIOTEMPLATE_FACTORYSETTINGS];
            // This section is optional, but FactoryCommand must parse as an int whenever the
            // element exists.
            if (factorySettingsNode != null)
            {
                FactoryCommand = int.Parse(factorySettingsNode.GetAttribute(ATTR_RADIOTEMPLATE_FACTORYSETTINGS_FACTORYCOMMAND));
                // Every list section in Load gathers its elements through
                // Utils.GetOnlyChildElementsByTagName and iterates them in the order returned.
                XmlElement[] factorySettingList = Utils.GetOnlyChildElementsByTagName(factorySettingsNode, TAG_RADIOTEMPLATE_FACTORYSETTING);
                foreach (XmlElement factorySettingEle in factorySettingList)
                {
                    FactorySetting factorySetting = new FactorySetting();
                    factorySetting.Name = factorySettingEle.GetAttribute(ATTR_RADIOTEMPLATE_FACTORYSETTING_NAME);
                    factorySetting.Value = int.Parse(factorySettingEle.GetAttribute(ATTR_RADIOTEMPLATE_FACTORYSETTING_VALUE));
                    // FactorySettings keeps the file order and accepts repeated names without any
                    // check.
                    FactorySettings.Add(factorySetting);
                }
            }

            // Read the Radio Attribute Category
            XmlElement categoryNode = root[TAG_RADIOTEMPLATE_CATEGORIES];
            XmlElement[] categoryList;
            // Unlike the other sections, categories and attributes are mandatory, and a missing
            // container throws at once.
            if (categoryNode == null)
            {
                // The Radio Attribute Category information is missing
                throw new RadioNetworkEngineException("Radio Attribute Category information is missing for RadioTemplate");
            }
            // Read category information for RadioTemplate
            categoryList = Utils.GetOnlyChildElementsByTagName(categoryNode, TAG_RADIOTEMPLATE_CATEGORY);
            foreach (XmlElement attrNode in categoryList)
            {
                RadioAttributeCategory category = new RadioAttributeCategory();
                category.CategoryName = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_CATEGORY_NAME);
                category.CategoryCaption = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_CATEGORY_DESCRIPTION);
                // to support published RadioAttribute
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_CATEGORY_ISNETWORKLEVEL))
                {
                    // When the attribute is absent, IsNetworkLevel is left at
                    // RadioAttributeCategory's initial value.
                    category.IsNetworkLevel = Convert.ToBoolean(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_CATEGORY_ISNETWORKLEVEL));
                }

                // Duplicate category names are stored as separate entries; IsInCategorys only
                // needs one of them to match.
                this.Categorys.Add(category);
            }

            // Read Radio Attribute define in XML File
            XmlElement attributeNode = root[TAG_RADIOTEMPLATE_ATTRIBUTES];
            XmlElement[] attributeList;
            if (attributeNode == null)
            {
                // The Radio Customized Attribute List is missing
                throw new RadioNetworkEngineException("Radio Customized Attribute List is missing for RadioTemplate");
            }
            attributeList = Utils.GetOnlyChildElementsByTagName(attributeNode, TAG_RADIOTEMPLATE_ATTRIBUTE);
            foreach (XmlElement attrNode in attributeList)
            {
                // Add a Radio Attribute
                RadioAttribute attribute = new RadioAttribute();
                attribute.AttributeName = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_NAME);
                attribute.DisplayCaption = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_CAPTION);
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_ISNETWORKLEVEL))
                {
                    attribute.IsNetworkLevel = Convert.ToBoolean(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_ISNETWORKLEVEL));
                }

                // The Type code maps 0 to int, 1 to string, 2 to combo, 3 to image, 4 to hex and 5
                // to struct. A missing or unknown code such as "7" falls back to string rather
                // than failing.
                switch (attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_TYPE))
                {
                    case "0":
                        attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_INT;
                        break;
                    case "1":
                        attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_STRING;
                        break;
                    case "2":
                        attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_COMBO;
                        break;
                    case "3":
                        attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_IMAGE;
                        break;
                    case "4":
                        attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_HEX;
                        break;
                    case "5":	//Struct
                        attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_STRUCT;
                        break;
                    default:
                        attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_STRING;
                        break;
                }
                attribute.HelpText = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_HELPTEXT);
                // ReadOnly has no presence check, so every attribute must carry it. An absent
                // value reads as an empty string and Convert.ToBoolean throws, outside the wrapped
                // root section.
                attribute.ReadOnly = Convert.ToBoolean(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_READONLY));
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_MASTERDISABLED))
                {
                    attribute.MasterDisabled = Convert.ToBoolean(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_MASTERDISABLED));
                }
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_REPEATERDISABLED))
                {
                    attribute.RepeaterDisabled = Convert.ToBoolean(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_REPEATERDISABLED));
                }
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_REMOTEDISABLED))
                {
                    attribute.RemoteDisabled = Convert.ToBoolean(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_REMOTEDISABLED));
                }
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_VISIBLE))
                {
                    attribute.visible = Convert.ToBoolean(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_VISIBLE));
                }
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_MINVALUE))
                {
                    // MinValue and MaxValue are parsed as 64-bit integers. Nothing here relates
                    // them to each other or to DefaultValue.
                    attribute.MinValue = Convert.ToInt64(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_MINVALUE));
                }
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_MAXVALUE))
                {
                    attribute.MaxValue = Convert.ToInt64(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_MAXVALUE));
                }
                attribute.DefaultValue = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_DEFAULTVALUE);
                attribute.getAT = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_GETAT);
                attribute.setAT = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_SETAT);
                attribute.getDIAG = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_GETDIAG);
                attribute.setDIAG = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_SETDIAG);
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_GETSNMP))
                {
                    attribute.getSNMP = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_GETSNMP);
                }
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_SETSNMP))
                {
                    attribute.setSNMP = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_SETSNMP);
                }
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_PARAMETERID))
                {
                    // Convert.ToByte throws OverflowException for values above 255, for example
                    // parameterId="300".
                    attribute.ParameterID = Convert.ToByte(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_PARAMETERID));
                }
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_PARAMETERSIZE))
                {
                    attribute.ParameterSize = Convert.ToByte(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_PARAMETERSIZE));
                }
                if (attrNode.HasAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_SHOWN))
                {
                    attribute.Shown = Convert.ToInt32(attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_SHOWN));
                }
                attribute.Category = attrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_CATEGORY);
                // Category names compare case-sensitively, so "Radio" does not match a category
                // named "radio". One bad attribute aborts the whole load.
                if (this.IsInCategorys(attribute.Category) == false)
                {
                    throw new RadioNetworkEngineException("Invalid Category at attribute: " + attribute.AttributeName);
                }

                // To See if the RadioAttribute has extra information in Option, property vector
                foreach (XmlNode att in attrNode.ChildNodes)
                {
                    if (att is XmlElement)
                    {
                        XmlElement optionNode = att as XmlElement;
                        if (optionNode.LocalName == TAG_RADIOATTRIBUTE_OPTIONLIST)
                        {
                            // Read option information for RadioAttribute
                            XmlElement[] optionList = Utils.GetOnlyChildElementsByTagName(optionNode, TAG_RADIOATTRIBUTE_OPTION);
                            foreach (XmlElement optionNodeX in optionList)
                            {
                                XmlElement optNode = optionNodeX as XmlElement;
                                // Add the option
                                RadioAttributeOption option = new RadioAttributeOption(attribute.AttributeName);
                                option.Display = optNode.GetAttribute(ATTR_RADIOATTRIBUTE_OPTION_DISPLAY);
                                option.Value = optNode.GetAttribute(ATTR_RADIOATTRIBUTE_VALUE);
                                attribute.OptionList.Add(option);
                            }
                        }
                        else if (optionNode.LocalName == TAG_RADIOATTRIBUTE_VECTORLIST)
                        {
                            // Read vector information for RadioAttribute
                            XmlElement[] vectorList = Utils.GetOnlyChildElementsByTagName(optionNode, TAG_RADIOATTRIBUTE_VECTOR);
                            foreach (XmlElement vecorNodeX in vectorList)
                            {
                                XmlElement vectorNode = vecorNodeX as XmlElement;
                                // Add the vector
                                string vector = vectorNode.GetAttribute(ATTR_RADIOATTRIBUTE_VALUE);
                                attribute.VectorList.Add(vector);
                            }
                        }
                        else if (optionNode.LocalName == TAG_RADIOATTRIBUTE_SUBATTRIBUTELIST)
                        {
                            // Read subAttributes
                            XmlElement[] subAttributeList = Utils.GetOnlyChildElementsByTagName(optionNode, TAG_RADIOTEMPLATE_ATTRIBUTE);
                            foreach (XmlElement subAttrNodeX in subAttributeList)
                            {
                                XmlElement subAttrNode = subAttrNodeX as XmlElement;
                                // Add the sub RadioAttribute
                                RadioAttribute subAttribute = new RadioAttribute();
                                subAttribute.AttributeName = subAttrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_NAME);
                                subAttribute.DisplayCaption = subAttrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_CAPTION);
                                subAttribute.ParameterSize = Convert.ToByte(subAttrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_PARAMETERSIZE));
                                subAttribute.ParameterOffset = Convert.ToByte(subAttrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_PARAMETEROFFSET));
                                // ParentAttribute links back to the parent by name, not by
                                // reference.
                                subAttribute.ParentAttribute = attribute.AttributeName;
                                subAttribute.Category = subAttrNode.GetAttribute(ATTR_RADIOTEMPLATE_ATTRIBUTE_CATEGORY);
                                //masterDisabled, revDisabled are default false
                                subAttribute.ReadOnly = true;
                                attribute.SubAttributes.Add(subAttribute);
                            }
                        }
                    }
                }

                RadioAttributes.Add(attribute);
            }

            // DynamicRadio
            XmlElement dynamicRadioNode = (XmlElement)root[TAG_RADIOTEMPLATE_DYNAMICRADIO];
            if (dynamicRadioNode != null)
            {
                // The mere presence of a DynamicRadio element switches DynamicRadio on, whatever
                // its content.
                DynamicRadio = true;
                DynamicRadioName = dynamicRadioNode.GetAttribute(ATTR_DYNAMICRADIO_NAME);
            }

            // Read Radio Basic Infomation Key Words
            XmlElement basicInformationNode = root[TAG_RADIOTEMPLATE_BASICINFORMATIONKEYS];
            if (basicInformationNode != null)
            {
                XmlElement[] basicInformationKeys = Utils.GetOnlyChildElementsByTagName(basicInformationNode, TAG_BASICINFORMATIONKEY_KEY);
                // This runs after attributes are loaded because each key expands to matching
                // attribute names. With Contain="Serial", attributes "SerialNumber" and
                // "Serial_Rev" are both added. A name that matches two keys is added twice.
                foreach (XmlElement node in basicInformationKeys)
                {
                    string keyword = node.GetAttribute(TAG_BASICINFORMATIONKEY_CONTAIN);
                    if (keyword != null)
                    {
                        for (int idx = 0; idx < RadioAttributes.Count; idx++)
                        {
                            // string.Contains is an ordinal, case-sensitive substring test.
                            if ((RadioAttributes[idx] as RadioAttribute).AttributeName.Contains(keyword))
                            {
                                BasicInformationKeys.Add((RadioAttributes[idx] as RadioAttribute).AttributeName);
                            }
                        }
                    }
                }
            }

            // Load mib item information
            XmlElement mibItemsNode = root[TAG_RADIOTEMPLATE_MIBITEMS];
            if (mibItemsNode != null)
            {
                XmlElement[] mibItemList = Utils.GetOnlyChildElementsByTagName(mibItemsNode, TAG_RADIOTEMPLATE_MIBITEM);
                foreach (XmlElement mibItemNode in mibItemList)
                {
                    // A MIB item only records a MIB object name and caption here.
                    // LoadMibAttributes later turns it into an attribute if the name exists in the
                    // compiled module.
                    MibItem item = new MibItem();
                    item.Name = mibItemNode.GetAttribute(ATTR_RADIOTEMPLATE_MIBITEM_NAME);
                    item.Display = mibItemNode.GetAttribute(ATTR_RADIOTEMPLATE_MIBITEM_DISPLAY);
                    MibItems.Add(item);
                }
            }

            // Load DiagnosticItem information
            XmlElement diagnosticItemsNode = root[TAG_RADIOTEMPLATE_DIAGNOSTICITEMS];
            if (diagnosticItemsNode != null)
            {
                XmlElement[] diagnosticItemList = Utils.GetOnlyChildElementsByTagName(diagnosticItemsNode, TAG_RADIOTEMPLATE_DIAGNOSTICITEM);
                foreach (XmlElement diagnosticItemNode in diagnosticItemList)
                {
                    DiagnosticItem item = new DiagnosticItem();
                    item.Name = diagnosticItemNode.GetAttribute(ATTR_RADIOTEMPLATE_DIAGNOSTICITEM_NAME);
                    // bool.Parse makes KeepHistory mandatory, because an absent value is an empty
                    // string and throws FormatException.
                    item.KeepHistory = bool.Parse(diagnosticItemNode.GetAttribute(ATTR_RADIOTEMPLATE_DIAGNOSTICITEM_KEEPHISTORY));
                    if (diagnosticItemNode.HasAttribute(ATTR_RADIOTEMPLATE_DIAGNOSTICITEM_USENULLRULE))
                    {
                        item.UseNullRule = bool.Parse(diagnosticItemNode.GetAttribute(ATTR_RADIOTEMPLATE_DIAGNOSTICITEM_USENULLRULE));
                        if (item.UseNullRule)
                        {
                            item.NullRuleOperator = diagnosticItemNode.GetAttribute(ATTR_RADIOTEMPLATE_DIAGNOSTICITEM_NULLRULEOPERATOR);
                            // Parsing with the en-US number format makes the period the decimal
                            // separator on any machine. "2.5" therefore yields 2.5 even where the
                            // current culture uses a comma.
                            System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-US");
                            item.NullRuleValue = double.Parse(diagnosticItemNode.GetAttribute(ATTR_RADIOTEMPLATE_DIAGNOSTICITEM_NULLRULEVALUE), culture.NumberFormat);
                        }
                    }
                    DiagnosticItems.Add(item);
                }
            }


            // Load modInterface
            XmlElement interfacesNode = root[TAG_RADIOTEMPLATE_INTERFACES];
            if (interfacesNode != null)
            {
                XmlElement[] interfaceList = Utils.GetOnlyChildElementsByTagName(interfacesNode, TAG_RADIOTEMPLATE_INTERFACE);
                foreach (XmlElement interfaceNode in interfaceList)
                {
                    ModInterface modInterface = new ModInterface();
                    modInterface.Name = interfaceNode.GetAttribute(ATTR_RADIOTEMPLATE_INTERFACE_NAME);
                    // IsRadio is optional and keeps ModInterface's initial value when absent. The
                    // six counter names are MIB object names, possibly containing [SlotId],
                    // resolved later by LoadInterfaceAttributes.
                    if (interfaceNode.HasAttribute(ATTR_RADIOTEMPLATE_INTERFACE_ISRADIO)) modInterface.IsRadio = bool.Parse(interfaceNode.GetAttribute(ATTR_RADIOTEMPLATE_INTERFACE_ISRADIO));
                    modInterface.TxBytesName = interfaceNode.GetAttribute(ATTR_RADIOTEMPLATE_INTERFACE_TXBYTES);
                    modInterface.RxBytesName = interfaceNode.GetAttribute(ATTR_RADIOTEMPLATE_INTERFACE_RXBYTES);
                    modInterface.TxPacketsName = interfaceNode.GetAttribute(ATTR_RADIOTEMPLATE_INTERFACE_TXPACKETS);
                    modInterface.RxPacketsName = interfaceNode.GetAttribute(ATTR_RADIOTEMPLATE_INTERFACE_RXPACKETS);
                    modInterface.TxErrorsName = interfaceNode.GetAttribute(ATTR_RADIOTEMPLATE_INTERFACE_TXERRORS);
                    modInterface.RxErrorsName = interfaceNode.GetAttribute(ATTR_RADIOTEMPLATE_INTERFACE_RXERRORS);
                    ModInterfaces.Add(modInterface);
                }
            }

            // Load NoiseRssi
            XmlElement noiseRssiNode = root[TAG_RADIOTEMPLATE_NOISERSSI];
            if (noiseRssiNode != null)
            {
                // NoiseRssi stays null when the element is missing, and that is how
                // LoadNoiseRssiAttributes knows to skip it.
                this.NoiseRssi = new NoiseRssi();
                this.NoiseRssi.FreqRange = noiseRssiNode.GetAttribute(ATTR_RADIOTEMPLATE_NOISERSSI_FREQRANGE);
                this.NoiseRssi.UplinkTable = noiseRssiNode.GetAttribute(ATTR_RADIOTEMPLATE_NOISERSSI_UPLINKTABLE);
                this.NoiseRssi.DownlinkTable = noiseRssiNode.GetAttribute(ATTR_RADIOTEMPLATE_NOISERSSI_DOWNLINKTABLE);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Parse the input XML template and create a RadioTemplate instence
        /// </summary>
        /// <param name="uri">the path of Radio Template XML file</param>
        /// <returns>a created RadioTemplate object</returns>
        public static RadioTemplate LoadRadioTemplate(string uri)
        {
            XmlDocument doc = new XmlDocument();
            // Setting XmlResolver to null stops the document from fetching external DTDs or
            // entities while it loads.
            doc.XmlResolver = null;
            RadioTemplate template = null;

            // The uri is resolved against the directory of the executing assembly, not the process
            // working directory. Path.Combine returns the uri unchanged when it is already rooted.
            string myPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string filename = System.IO.Path.Combine(myPath, uri);

            // A nonexistent file is not an error: the method returns null, so callers must check
            // the result.
            if (System.IO.File.Exists(filename))
            {
                // XmlDocument.Load throws on malformed XML, and Load throws
                // RadioNetworkEngineException on template errors. Neither exception is caught
                // here.
                doc.Load(filename);
                template = new RadioTemplate(uri);
                template.Load(doc, null);
            }
            return template;
        }

        /// <summary>
        /// Scans Categorys linearly with ordinal, case-sensitive equality and returns false when
        /// the list is empty or no name matches. Every element must be a RadioAttributeCategory, or
        /// the foreach cast throws.
        /// </summary>
        public bool IsInCategorys(string cat_name)
        {
            bool bResult = false;
            foreach (RadioAttributeCategory cat in Categorys)
            {
                if (cat.CategoryName == cat_name)
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }

        /// <summary>
        /// Expands the template for one slot after Load. It compiles or reuses the MIB module, then
        /// appends the MIB-item, diagnostic, interface and noise RSSI attributes looked up in that
        /// module, and finally the uptime attribute when slotId is -1. slotId replaces the [SlotId]
        /// placeholder in object names. Each call appends again, so calling it twice duplicates the
        /// categories and attributes, including "Diagnostic Info".
        /// </summary>
        public void LoadAttributes(int slotId)
        {
            IModule module = LoadModule();
            LoadMibAttributes(slotId, module);
            LoadDiagnosticAttributes(slotId, module);
            LoadInterfaceAttributes(slotId, module);
            LoadNoiseRssiAttributes(module);
            LoadOtherAttributes(slotId);
        }

        /// <summary>
        /// When MibFile is cached, returns that module. Otherwise it compiles the base SMI MIB into
        /// the shared registry and compiles the template's MIB file from the assembly directory. It
        /// imports every resulting module into the registry, refreshes the registry, and caches and
        /// returns the first module. The registry is a process-wide singleton, so modules imported
        /// for one template are visible to lookups made for any other.
        /// </summary>
        private IModule LoadModule()
        {
            // The cache key is the MibFile string as written, so the same file referenced by two
            // different spellings is compiled twice.
            if (MIBMODULE.ContainsKey(MibFile))
                return (IModule)RadioTemplate.MIBMODULE[MibFile];

            string myPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            DefaultObjectRegistry.Instance.Compile(Path.Combine(myPath, "RFC1065-SMI.MIB"));

            IEnumerable<IModule> modules = Parser.Compile(Path.Combine(myPath, MibFile));
            // First throws InvalidOperationException if the file yields no module. Only this first
            // module is returned and cached, although all of them are imported.
            IModule module = modules.First();
            DefaultObjectRegistry objectRegistry = DefaultObjectRegistry.Instance;
            objectRegistry.Import(modules);
            objectRegistry.Refresh();
            // Add cannot collide here, because the ContainsKey test above returned false for this
            // key.
            RadioTemplate.MIBMODULE.Add(MibFile, module);

            return module;
        }

        /// <summary>
        /// Builds categories and read-only attributes directly from the read-only object types in
        /// the template's MIB module. It compiles the MIB again rather than going through the
        /// LoadModule cache.
        /// </summary>
        private void LoadReadOnlyMibAttributes()
        {
            string myPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            DefaultObjectRegistry.Instance.Compile(Path.Combine(myPath, "RFC1065-SMI.MIB"));

            IEnumerable<IModule> modules = Parser.Compile(Path.Combine(myPath, MibFile));
            IModule module = modules.First();
            DefaultObjectRegistry objectRegistry = DefaultObjectRegistry.Instance;
            objectRegistry.Import(modules);
            objectRegistry.Refresh();

            String currentParent = String.Empty;

            foreach (IEntity entity in module.Entities)
            {
                // Entities the registry cannot resolve by module and name are skipped, as are
                // entities that are not object types.
                IDefinition definition = DefaultObjectRegistry.Instance.Tree.Find(module.Name, entity.Name);
                if (definition == null) continue;

                ObjectType entityOb = entity as ObjectType;
                if (entityOb == null) continue;

                // Only objects declared read-only become attributes; read-write and other access
                // types are skipped.
                if (entityOb.AccessType != Lextm.SharpSnmpLib.AccessType.ReadOnly)
                    continue;

                // A category is opened each time an entity's parent differs from the previous
                // entity's parent, so grouping follows declaration order. Parents A, A, B, A give
                // categories A, B and a second A.
                if (entity.Parent != currentParent)
                {
                    RadioAttributeCategory category = new RadioAttributeCategory();
                    category.CategoryName = entity.Parent;
                    // Captions replace underscores with spaces, so a parent "Radio_Status" is
                    // shown as "Radio Status".
                    category.CategoryCaption = entity.Parent.Replace('_', ' ');
                    Categorys.Add(category);
                    currentParent = entity.Parent;
                }

                RadioAttribute attribute = new RadioAttribute();
                attribute.Category = currentParent;
                attribute.AttributeName = entity.Name;
                attribute.DisplayCaption = entity.Name.Replace('_', ' ');
                attribute.HelpText = entity.Name.Replace('_', ' ');
                // An Integer32 object becomes a combo whose options come from the MIB's enumerated
                // values, each key as the stored value and its label as the text. Gauge32 becomes
                // int and OctetString becomes string; any other data type keeps RadioAttribute's
                // initial type and default.
                if (entityOb.DataType == SnmpType.Integer32)
                {
                    attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_COMBO; // It is a combox to link with option

                    attribute.DefaultValue = "0"; // default with the output value 0

                    foreach (var item in entityOb.IntegerOptions)
                    {
                        RadioAttributeOption option = new RadioAttributeOption(entity.Name);
                        option.Display = item.Value;
                        option.Value = item.Key.ToString();
                        attribute.OptionList.Add(option);
                    }
                }
                else if (entityOb.DataType == SnmpType.Gauge32)
                {
                    attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_INT;
                    attribute.DefaultValue = "0"; // default with the output value 0
                }
                else if (entityOb.DataType == SnmpType.OctetString)
                {
                    attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_STRING;
                    attribute.DefaultValue = string.Empty;
                }
                // The numeric OID gets a trailing 0 instance component, which addresses the scalar
                // instance of the object for an SNMP get.
                attribute.getSNMP = ObjectIdentifier.Create(definition.GetNumericalForm(), 0).ToString();
                attribute.ReadOnly = true;

                RadioAttributes.Add(attribute);
            }
        }

        /// <summary>
        /// Runs only when the template lists MIB items. It adds an "01_Information" category, then
        /// sorts each item by prefix into "02_Radio", "02_Carrier" or Information. The Radio and
        /// Carrier categories are added only when the first matching item appears. An item whose
        /// name is not found in the module adds no attribute, though its category may already have
        /// been added.
        /// </summary>
        private void LoadMibAttributes(int slotId, IModule module)
        {
            if (this.MibItems.Count > 0)
            {
                RadioAttributeCategory category = new RadioAttributeCategory();
                category.CategoryName = "01_Information";
                category.CategoryCaption = "Information";
                Categorys.Add(category);

                RadioAttributeCategory radioCategory = new RadioAttributeCategory();
                radioCategory.CategoryName = "02_Radio";
                radioCategory.CategoryCaption = "Radio";

                RadioAttributeCategory carrieCategory = new RadioAttributeCategory();
                carrieCategory.CategoryName = "02_Carrier";
                carrieCategory.CategoryCaption = "Carrier";

                foreach (MibItem item in this.MibItems)
                {
                    // The prefix test runs on the template name before substitution and is
                    // case-sensitive, so "radio_Rssi" lands in Information.
                    if (item.Name.StartsWith("Radio_"))
                    {
                        if (!Categorys.Contains(radioCategory))
                        {
                            Categorys.Add(radioCategory);
                        }
                        // Both the object name and the caption get [SlotId] replaced:
                        // "Radio_Rssi_[SlotId]" with slotId 2 becomes "Radio_Rssi_2". MIB items
                        // are always added as visible.
                        AddRadioAttribute(module, radioCategory.CategoryName, item.Name.Replace("[SlotId]", slotId.ToString()), item.Display.Replace("[SlotId]", slotId.ToString()), true);
                    }
                    else if (item.Name.StartsWith("Carrier_"))
                    {
                        if (!Categorys.Contains(carrieCategory))
                        {
                            Categorys.Add(carrieCategory);
                        }
                        AddRadioAttribute(module, carrieCategory.CategoryName, item.Name.Replace("[SlotId]", slotId.ToString()), item.Display.Replace("[SlotId]", slotId.ToString()), true);
                    }
                    else
                    {
                        AddRadioAttribute(module, category.CategoryName, item.Name.Replace("[SlotId]", slotId.ToString()), item.Display.Replace("[SlotId]", slotId.ToString()), true);
                    }
                }
            }
        }

        /// <summary>
        /// Always adds a "Diagnostic Info" category, even when there are no diagnostic items. It
        /// then adds a visible attribute for each diagnostic item, for AssociationInfo when it is
        /// set, and for the dynamic radio name when DynamicRadio is on. AddRadioAttribute skips any
        /// name the module lacks.
        /// </summary>
        private void LoadDiagnosticAttributes(int slotId, IModule module)
        {
            RadioAttributeCategory category = new RadioAttributeCategory();
            category.CategoryName = "Diagnostic Info";
            category.CategoryCaption = "Diagnostic Info";
            Categorys.Add(category);

            foreach (DiagnosticItem item in this.DiagnosticItems)
            {
                AddRadioAttribute(module, category.CategoryName, item.Name.Replace("[SlotId]", slotId.ToString()), true);
            }

            // AssociationInfo starts as an empty string, so this runs only for SNMP templates that
            // set it.
            if (AssociationInfo != string.Empty)
            {
                AddRadioAttribute(module, category.CategoryName, AssociationInfo.Replace("[SlotId]", slotId.ToString()), true);
            }

            // DynamicRadioName is used verbatim, without [SlotId] replacement.
            if (DynamicRadio)
                if (DynamicRadioName != string.Empty)
                    AddRadioAttribute(module, category.CategoryName, DynamicRadioName, true);
        }

        /// <summary>
        /// Adds six hidden counter attributes per interface (tx and rx bytes, packets and errors)
        /// under the "Interfaces Info" category name. It substitutes the slot into each name, and
        /// AddRadioAttribute skips any counter the module does not know.
        /// </summary>
        private void LoadInterfaceAttributes(int slotId, IModule module)
        {
            RadioAttributeCategory category = new RadioAttributeCategory();
            category.CategoryName = "Interfaces Info";
            category.CategoryCaption = "Interfaces Info";

            foreach (ModInterface item in this.ModInterfaces)
            {
                AddRadioAttribute(module, category.CategoryName, item.TxBytesName.Replace("[SlotId]", slotId.ToString()), false);

                AddRadioAttribute(module, category.CategoryName, item.RxBytesName.Replace("[SlotId]", slotId.ToString()), false);

                AddRadioAttribute(module, category.CategoryName, item.TxPacketsName.Replace("[SlotId]", slotId.ToString()), false);

                AddRadioAttribute(module, category.CategoryName, item.RxPacketsName.Replace("[SlotId]", slotId.ToString()), false);

                AddRadioAttribute(module, category.CategoryName, item.TxErrorsName.Replace("[SlotId]", slotId.ToString()), false);

                AddRadioAttribute(module, category.CategoryName, item.RxErrorsName.Replace("[SlotId]", slotId.ToString()), false);

            }
        }

        /// <summary>
        /// When a NoiseRssi section was loaded, adds hidden attributes for the frequency range and
        /// the uplink and downlink tables. These names get no [SlotId] replacement.
        /// </summary>
        private void LoadNoiseRssiAttributes(IModule module)
        {
            if (this.NoiseRssi != null)
            {
                RadioAttributeCategory category = new RadioAttributeCategory();
                category.CategoryName = "Noise RSSI";
                category.CategoryCaption = "Noise RSSI";

                AddRadioAttribute(module, category.CategoryName, this.NoiseRssi.FreqRange, false);

                AddRadioAttribute(module, category.CategoryName, this.NoiseRssi.UplinkTable, false);

                AddRadioAttribute(module, category.CategoryName, this.NoiseRssi.DownlinkTable, false);
            }
        }

        /// <summary>
        /// A slotId of -1 adds a fixed, visible, read-only Uptime string attribute in
        /// "00_BasicInformation", with a fixed SNMP OID and "00:00:00" as its default. Any other
        /// slot adds nothing.
        /// </summary>
        private void LoadOtherAttributes(int slotId)
        {
            if (slotId == -1) // basic info attribute, used to be a stat
            {
                RadioAttribute attribute = new RadioAttribute();
                attribute.Category = "00_BasicInformation";
                attribute.AttributeName = "Uptime";
                attribute.DisplayCaption = "Uptime";
                attribute.HelpText = "Unit uptime";
                attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_STRING;
                attribute.DefaultValue = "00:00:00";
                attribute.getSNMP = ".1.3.6.1.2.1.1.3.0";
                attribute.ReadOnly = true;
                attribute.visible = true;
                RadioAttributes.Add(attribute);
            }
        }

        private void AddRadioAttribute(IModule module, string categoryName, string name, bool visible)
        {
            // The object name doubles as its own caption.
            AddRadioAttribute(module, categoryName, name, name, visible);
        }

        /// <summary>
        /// Turns one MIB object into a read-only attribute and appends it. It returns without
        /// change when the registry has no definition for the name in this module, or when the
        /// entity is not an object type. Integer32 yields a combo built from the MIB's enumerated
        /// values; every other type yields a string with an empty default. The help text comes from
        /// the object's MIB description.
        /// </summary>
        private void AddRadioAttribute(IModule module, string categoryName, string name, string display, bool visible)
        {
            IDefinition definition;
            if ((definition = DefaultObjectRegistry.Instance.Tree.Find(module.Name, name)) == null)
            {
                return;
            }

            // First throws InvalidOperationException if the registry resolved the name but the
            // module's entity list holds no entity with it.
            IEntity entity = module.Entities.First(entity1 => entity1.Name == name);
            if (!(entity is ObjectType))
            {
                return;
            }

            ObjectType type = entity as ObjectType;
            RadioAttribute attribute = new RadioAttribute();
            attribute.Category = categoryName;
            attribute.AttributeName = name;
            attribute.DisplayCaption = display;
            attribute.HelpText = type.Description;
            if (type.DataType == SnmpType.Integer32)
            {
                attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_COMBO;
                attribute.DefaultValue = "0";

                foreach (var item in type.IntegerOptions)
                {
                    RadioAttributeOption option = new RadioAttributeOption(name);
                    option.Display = item.Value;
                    option.Value = item.Key.ToString();
                    attribute.OptionList.Add(option);
                }
            }
            else
            {
                attribute.AttributeType = RadioAttribute.AttributeTypeEnum.A_STRING;
                attribute.DefaultValue = string.Empty;
            }
            // As in LoadReadOnlyMibAttributes, the instance suffix 0 is appended to the numeric
            // OID before it is stored as the get OID.
            attribute.getSNMP = ObjectIdentifier.Create(definition.GetNumericalForm(), 0).ToString();
            attribute.ReadOnly = true;
            attribute.visible = visible;

            RadioAttributes.Add(attribute);
        }
        #endregion
    }
}
