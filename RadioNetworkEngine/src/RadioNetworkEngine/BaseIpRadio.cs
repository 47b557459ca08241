using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace DalleTro.RadioNetworkEngine
{
    /// <summary>
    /// An IP radio, read and written over SNMP with its sub-template; it may hold dynamic radios in its slots.
    /// </summary>
    [Serializable]
    public class BaseIpRadio : NodeElement
    {
        private string mac_address = string.Empty;
        private string embedded_in = string.Empty;
        private string sub_template_file = string.Empty;
        private ushort ua = 0;
        private List<CustomizedAttribute> customized_attributes = new List<CustomizedAttribute>();
        private List<DynamicRadio> dynamic_radios = new List<DynamicRadio>();

        public BaseIpRadio() : base() { }

        /// <summary>
        /// These overrides only add the attributes. Browsable(false) keeps them out of the property
        /// grid.
        /// </summary>
        [RadioNetworkProperty]
        [Browsable(false)]
        public override double Latitude
        {
            get { return base.Latitude; }
            set { base.Latitude = value; }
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

        [RadioNetworkProperty]
        [Browsable(false)]
        public override string SubFolder
        {
            get { return base.SubFolder; }
            set { base.SubFolder = value; }
        }

        [RadioNetworkProperty]
        [Browsable(false)]
        public string MacAddress
        {
            get { return mac_address; }
            set { mac_address = value; }
        }

        /// <summary>The MAC address of the IP radio this one is embedded in, or empty.</summary>
        [RadioNetworkProperty]
        [Browsable(false)]
        public string EmbeddedIn
        {
            get { return embedded_in; }
            set { embedded_in = value; }
        }

        [RadioNetworkProperty]
        [Browsable(false)]
        public ushort UA
        {
            get { return ua; }
            set { ua = value; }
        }

        [RadioNetworkProperty]
        [Browsable(false)]
        public string SubTemplateFile
        {
            get { return sub_template_file; }
            set { sub_template_file = value; }
        }

        /// <summary>The unit address of the master this radio last reported a link beat to.</summary>
        [Browsable(false)]
        public ushort UAImmediateMaster { get; set; }

        /// <summary>Link beat periods left before UAImmediateMaster is dropped.</summary>
        [Browsable(false)]
        public int Age { get; set; }

        [Browsable(false)]
        public bool Accessible { get; set; } = true;

        [Browsable(false)]
        public RadioTemplate SubTemplate { get; set; }

        [Browsable(false)]
        public List<CustomizedAttribute> CustomizedAttributes
        {
            get { return customized_attributes; }
        }

        [Browsable(false)]
        public List<DynamicRadio> DynamicRadios
        {
            get { return dynamic_radios; }
        }

        /// <summary>
        /// Reads the dynamic radios of this radio over SNMP with the options' community and timeout.
        /// The sub-template's DynamicRadio attribute lists them, one per line: slot, the file name of
        /// the radio's (DynTemplate) sub-template and MAC address, separated by blanks or tabs.
        /// </summary>
        public void LoadDynamicRadios(Options options)
        {
            // Leaves DynamicRadios unchanged when there is no dynamic radio attribute or the SNMP
            // read fails.
            if (SubTemplate == null || !SubTemplate.DynamicRadio || SubTemplate.DynamicRadioName == string.Empty)
                return;
            string list = string.Empty;
            SnmpInterface snmp = new SnmpInterface(this, options.ReadCommunity, options.WriteCommunity, options.Timeout);
            if (!snmp.ReadAttribute(ref list, IpAddress, SubTemplate.DynamicRadioName))
                return;
            // The raw list is kept as a customized attribute, added or replaced, so
            // UpdateDyanmicRadios rebuilds from it.
            CustomizedAttribute ca = customized_attributes.Find(x => x.AttributeName == SubTemplate.DynamicRadioName);
            if (ca == null)
                customized_attributes.Add(new CustomizedAttribute(SubTemplate.DynamicRadioName, list));
            else
                ca.Value = list;
            UpdateDyanmicRadios();
        }

        /// <summary>Rebuilds DynamicRadios from the last value read of the sub-template's DynamicRadio attribute.</summary>
        public void UpdateDyanmicRadios()
        {
            if (SubTemplate == null || !SubTemplate.DynamicRadio)
                return;
            CustomizedAttribute ca = customized_attributes.Find(x => x.AttributeName == SubTemplate.DynamicRadioName);
            if (ca == null || ca.Value == null)
                return;
            // The list is cleared only once a stored value exists; with none, the earlier dynamic
            // radios are kept.
            dynamic_radios.Clear();
            foreach (string line in ca.Value.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] words = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int slot;
                // Lines with fewer than three words, a non-numeric slot or a template that does
                // not load are skipped. Words after the third are ignored.
                if (words.Length < 3 || !int.TryParse(words[0], out slot))
                    continue;
                RadioTemplate template = RadioTemplate.LoadRadioTemplate(words[1]);
                if (template == null)
                    continue;
                DynamicRadio dr = new DynamicRadio();
                dr.SlotId = slot;
                dr.RadioType = template.RadioTemplateName;
                dr.MacAddress = words[2].ToUpper();
                // Slots are zero-based in the list but one-based in the ID: slot 0 of radio "R1"
                // becomes "R1:1".
                dr.ID = string.Format("{0}:{1}", ID, slot + 1);
                dr.SubTemplateFile = words[1];
                dr.SubTemplate = template;
                dr.SubTemplate.LoadAttributes(slot);
                dr.Parent = this;
                Utils.PopulateDynTemplateAttribute(dr);
                dynamic_radios.Add(dr);
            }
        }
    }

    /// <summary>A radio in a slot of an IP radio.</summary>
    [Serializable]
    public class DynamicRadio
    {
        private List<string> attribute_names = new List<string>();

        public string ID { get; set; }
        public string RadioType { get; set; }
        public int SlotId { get; set; }
        public string MacAddress { get; set; }
        public string SubTemplateFile { get; set; }
        public RadioTemplate SubTemplate { get; set; }
        public List<string> AttributeNames { get { return attribute_names; } }
        public BaseIpRadio Parent { get; set; }
    }
}
