/*
 * Builds and runs the editing side of the property panel: it fills the property grid with items
 * that describe the object picked in the explorer, and it carries edits back into that object. The
 * explorer's selection is the link throughout. The PropGridAdd methods build one item per template
 * attribute, keyed by attribute name, and hook each item to a change handler. Each handler finds
 * the edited item's key by scanning the grid, looks up `_SelectedObject` on the explorer, and
 * writes the new value into that object's attribute store. The main form must be assigned to
 * `_MainForm` before any data is loaded or any event fires, because every path goes through it.
 * The context menu turns the selected grid item into a read or write task for the radio.
 */
namespace DalleTro.RadioNetworkEditor
{
    using global::DalleTro.RadioNetworkEngine;
    using global::System;
    using global::System.Collections;
    using global::System.ComponentModel;
    using global::System.Data;
    using global::System.Drawing;
    using global::System.IO.Ports;
    using global::System.Text;
    using global::System.Windows.Forms;
    using global::mbrPropertyGrid; /// <summary>
                                   /// Property panel
                                   /// </summary>
    public partial class PropertyPanel: UserControl
    {
        /// <summary>
        /// The designer builds the child controls first, so the style flags below are applied to a
        /// control that already holds its panels, combo box and grid.
        /// </summary>
        public PropertyPanel()
        {
            this.InitializeComponent();
            // With UserPaint, AllPaintingInWmPaint and OptimizedDoubleBuffer all set, WinForms
            // paints this control through an off-screen buffer during WM_PAINT only, which cuts
            // flicker when the grid is rebuilt.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }
        /// <summary>
        /// Owner form, reached by every handler and load method to get to the explorer and its
        /// current selection. It is not set in the constructor, so it has to be assigned before
        /// `_SetObjects` or any grid event runs, or those calls throw a NullReferenceException.
        /// </summary>
        public MainForm _MainForm;
        /// <summary>
        /// Set the Array of objects in the roll down list
        /// </summary>
        /// <param name="objects">The combo box items</param>
        /// <param name="selected">The currently selected item</param>
        public void _SetObjects(object[] objects, object selected)
        {
            // The box is cleared even when `objects` is null, so a null call leaves it empty and
            // does not touch the grid. Otherwise the caller's array is sorted in place with
            // Array.Sort, which needs the elements to be mutually comparable. Setting SelectedItem
            // can raise SelectedIndexChanged, which the designer wires to
            // `_ObjectBox_SelectedValueChanged`, and that calls back into the main form.
            this._ObjectBox.Items.Clear();
            if (objects != null)
            {
                Array.Sort(objects);
                this._ObjectBox.Items.AddRange(objects);
                this._ObjectBox.SelectedItem = selected;
                // After the combo box is filled, the explorer is asked to push the selected
                // object's values into the grid items. The grid is then redrawn so those values
                // show.
                this._MainForm._RadioNetworkPackExplorer._SetObjectPropertyValue(selected);
                this._PropertyGrid.RefreshControl(true);
            }
        }
        /// <summary>
        /// This function will put the RadioNetwork items in the PropertyGrid
        /// </summary>
        public void PropGridAddNetworkItems(RadioNetwork rn)
        {
            // Builds the grid for a network. It starts with three fixed header items and adds a
            // communication category only when the template does not use SNMP. After that come the
            // template's network-level categories and attributes. This one string is reused as
            // scratch space for every pipe-separated option list built below, so it is reset
            // before each use.
            string Serial_Ports = "";
            // The grid is cleared first, so any category and item keys left from an earlier
            // selection cannot clash with the keys added here.
            this._PropertyGrid.ItemsClear();
            PropertyItemCategory Category = new PropertyItemCategory("Radio Network");
            this._PropertyGrid.CategoryAdd("NC01", Category);
            PropertyItemString PropStr = new PropertyItemString("Name", "", "");
            PropStr.HelpCaption = "Name";
            PropStr.HelpText = "Name assigned to the network";
            PropStr.Enabled = false;
            // The name item is disabled, and `_StringPropertyValue_Changed` returns early for
            // disabled items. Values shown here come from the explorer, not from typing in the
            // grid.
            PropStr.ValueChanged += new PropertyItemString.ValueChangedHandle(this._NetworkName_Changed);
            this._PropertyGrid.ItemAdd("NC01", "N01_NetworkName", PropStr);
            // The read-only name is preselected, so the context-menu code and MouseDown see a
            // non-null SelectedItem right after a rebuild.
            this._PropertyGrid.SelectedItem = PropStr;
            PropStr = new PropertyItemString("Description", "", "");
            PropStr.HelpCaption = "Network Description";
            PropStr.HelpText = "This field can be empty";
            PropStr.ValueChanged += new PropertyItemString.ValueChangedHandle(this._NetworkDescription_Changed);
            this._PropertyGrid.ItemAdd("NC01", "N02_Description", PropStr);
            PropStr = new PropertyItemString("Template", "", "");
            PropStr.HelpCaption = "Template";
            PropStr.HelpText = "Radio Template Used";
            PropStr.Enabled = false;
            this._PropertyGrid.ItemAdd("NC01", "N03_Template", PropStr);
            // Serial and IP settings are offered only when the template does not use SNMP.
            // `_CommunicationMethod_Changed` looks these items up by their N2x keys, so the keys
            // added here must match the ones it indexes.
            if (!rn._RadioTemplate.UseSnmp)
            {
                Category = new PropertyItemCategory("Radio Communication");
                this._PropertyGrid.CategoryAdd("NC02", Category);
                PropertyItemDropDownList PropDrop;
                // UAV6 templates get a single-choice list. The method index sent to
                // `_CommunicationMethod_Changed` is therefore always 0 for them. Other templates
                // can pick index 0, 1 or 2 in the order listed.
                if (rn._RadioTemplate.UseUAV6)
                    PropDrop = new PropertyItemDropDownList("Method", "Diagnostic Port", "Diagnostic Port");
                else
                    PropDrop = new PropertyItemDropDownList("Method", "Diagnostic Port", "Diagnostic Port|AT Command|IP Diagnostic");
                PropDrop.HelpCaption = "Communication Method";
                PropDrop.HelpText = "Method to communicate with the radio";
                PropDrop.ValueChanged += new PropertyItemString.ValueChangedHandle(this._CommunicationMethod_Changed);
                this._PropertyGrid.ItemAdd("NC02", "N20_Method", PropDrop);
                // The available COM ports are joined with '|' into the list format the drop-down
                // expects. For ports COM1 and COM3 the loop builds "COM1|COM3|", and the trim
                // below leaves "COM1|COM3". With no ports the string stays empty.
                string[] ports = SerialPort.GetPortNames();
                Serial_Ports = "";
                foreach (string port in ports)
                {
                    Serial_Ports += port + "|";
                }
                if (Serial_Ports.Length > 0) Serial_Ports = Serial_Ports.Remove(Serial_Ports.Length - 1);//remove tail
                // The default is "COM1" whether or not that port is in the list just built.
                PropDrop = new PropertyItemDropDownList("Port", "COM1", Serial_Ports);
                PropDrop.HelpCaption = "Serial Port";
                PropDrop.HelpText = "Using which serial port to reach the radio";
                PropDrop.ValueChanged += new PropertyItemString.ValueChangedHandle(this._CommunicationPort_Changed);
                this._PropertyGrid.ItemAdd("NC02", "N21_Port", PropDrop);
                Serial_Ports = "";
                // Baud choices come from the BaudRate enum names. Each name loses its first
                // character, so the rest matches numeric text such as the "9600" default.
                // `_CommunicationBaudRate_Changed` casts the chosen list index straight back to
                // BaudRate. The list order from Enum.GetNames must therefore line up with the
                // enum's numeric values.
                string[] baudnames = Enum.GetNames(typeof(BaudRate));
                Serial_Ports = "";
                foreach (string name in baudnames)
                {
                    Serial_Ports += name.Remove(0, 1) + "|";
                }
                if (Serial_Ports.Length > 0) Serial_Ports = Serial_Ports.Remove(Serial_Ports.Length - 1);//remove tail
                PropDrop = new PropertyItemDropDownList("BaudRate", "9600", Serial_Ports);
                PropDrop.HelpCaption = "Baud Rate";
                // All AT-command serial settings start hidden. `_CommunicationMethod_Changed`
                // shows them only when "AT Command" is chosen.
                PropDrop.Visible = false;
                PropDrop.HelpText = "AT Command Baud Rate:must match the radio internal setting";
                PropDrop.ValueChanged += new PropertyItemString.ValueChangedHandle(this._CommunicationBaudRate_Changed);
                this._PropertyGrid.ItemAdd("NC02", "N22_BaudRate", PropDrop);
                PropDrop = new PropertyItemDropDownList("DataBit", "8", "7|8");
                PropDrop.HelpCaption = "DataBit";
                PropDrop.Visible = false;
                PropDrop.HelpText = "Serial Port Setting for AT Command Mode";
                PropDrop.ValueChanged += new PropertyItemString.ValueChangedHandle(this._CommunicationDataBits_Changed);
                this._PropertyGrid.ItemAdd("NC02", "N23_DataBits", PropDrop);
                PropDrop = new PropertyItemDropDownList("Parity", "None", "None|Odd|Even");
                PropDrop.HelpCaption = "Parity";
                PropDrop.Visible = false;
                PropDrop.HelpText = "Serial Port Setting for AT Command Mode";
                PropDrop.ValueChanged += new PropertyItemString.ValueChangedHandle(this._CommunicationParity_Changed);
                this._PropertyGrid.ItemAdd("NC02", "N24_Parity", PropDrop);
                PropDrop = new PropertyItemDropDownList("StopBit", "One", "One|Two");
                PropDrop.HelpCaption = "StopBit";
                PropDrop.Visible = false;
                PropDrop.HelpText = "Serial Port Setting for AT Command Mode";
                PropDrop.ValueChanged += new PropertyItemString.ValueChangedHandle(this._CommunicationStopBits_Changed);
                this._PropertyGrid.ItemAdd("NC02", "N25_StopBits", PropDrop);
                // The IP address and port items start hidden too and are shown only for the "IP
                // Diagnostic" method.
                PropStr = new PropertyItemString("IP Address", "127.0.0.1");
                PropStr.HelpCaption = "IP Address";
                PropStr.Visible = false;
                PropStr.HelpText = "IP Address for Diagnostic Port routing";
                PropStr.ValueChanged += new PropertyItemString.ValueChangedHandle(this._CommunicationIpAddress_Changed);
                this._PropertyGrid.ItemAdd("NC02", "N26_IpAddress", PropStr);
                PropertyItemInt32 PropInt32 = new PropertyItemInt32("IP Port", 20001);
                // The port is limited to 1 to 65535, so `_CommunicationIpPort_Changed` only ever
                // receives a value in that range.
                PropInt32.SetValidationRange(1, ushort.MaxValue, 1);
                PropInt32.HelpCaption = "IP Port";
                PropInt32.Visible = false;
                PropInt32.HelpText = "IP Port for Diagnostic Port routing";
                PropInt32.ValueChanged += new PropertyItemInt32.ValueChangedHandle(this._CommunicationIpPort_Changed);
                this._PropertyGrid.ItemAdd("NC02", "N27_IpPort", PropInt32);
            }
            // Only categories marked as network level are added here. Attributes whose category
            // key was not added still go to ItemAdd below with that key.
            foreach (RadioAttributeCategory cat in rn._RadioTemplate.Categorys)
            {
                if (cat.IsNetworkLevel)
                {
                    Category = new PropertyItemCategory(cat.CategoryCaption);
                    this._PropertyGrid.CategoryAdd(cat.CategoryName, Category);
                }
            }
            // Only attributes that are both visible and network level become items. Each item is
            // keyed by AttributeName, and the change handlers later use that key to index
            // CustomizedAttribute.
            foreach (RadioAttribute item in rn._RadioTemplate.RadioAttributes)
            {
                if (item.visible && item.IsNetworkLevel)
                {
                    if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT)
                    {
                        // Integers whose maximum is above 65535 use a UInt32 item. Others use
                        // Int32. For example, MaxValue 100000 takes the first branch, while
                        // MaxValue 255 takes the second, where the (int) casts of Min and Max are
                        // safe.
                        if (item.MaxValue > ushort.MaxValue)
                        {
                            // The UInt32 item starts at 0 and the Int32 item below starts at -1.
                            // These are only placeholders until the explorer fills in real values.
                            PropertyItemUInt32 propUInt32 = new PropertyItemUInt32(item.DisplayCaption, (uint)0);
                            propUInt32.SetValidationRange((uint)item.MinValue, (uint)item.MaxValue, 1);
                            propUInt32.SetHelpCaptionText(item.DisplayCaption, item.HelpText);
                            propUInt32.Enabled = !item.ReadOnly;
                            propUInt32.TemplateAttribute = item;
                            propUInt32.ValueChanged += new PropertyItemUInt32.ValueChangedHandle(this._UIntPropertyValue_Changed);
                            this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propUInt32);
                        }
                        else
                        {
                            PropertyItemInt32 propIn32 = new PropertyItemInt32(item.DisplayCaption, (int)-1);
                            propIn32.SetValidationRange((int)item.MinValue, (int)item.MaxValue, 1);
                            propIn32.SetHelpCaptionText(item.DisplayCaption, item.HelpText);
                            propIn32.Enabled = !item.ReadOnly;
                            propIn32.TemplateAttribute = item;
                            propIn32.ValueChanged += new PropertyItemInt32.ValueChangedHandle(this._IntPropertyValue_Changed);
                            this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propIn32);
                        }
                    }
                    else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_STRING)
                    {
                        // Add Property items
                        PropStr = new PropertyItemString(item.DisplayCaption, "", "");
                        PropStr.HelpCaption = item.DisplayCaption;
                        PropStr.HelpText = item.HelpText;
                        PropStr.Enabled = !item.ReadOnly;
                        PropStr.TemplateAttribute = item;
                        PropStr.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                        this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, PropStr);
                    }
                    else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_COMBO)
                    {
                        Serial_Ports = "";
                        // The option list is turned into an array of RadioAttributeOption, and
                        // each option's Display text is joined with '|'. For options "A", "B", "C"
                        // the result is "A|B|C".
                        RadioAttributeOption[] radioChoice = item.OptionList.ToArray(typeof(RadioAttributeOption)) as RadioAttributeOption[];
                        foreach (RadioAttributeOption rao in radioChoice)
                        {
                            Serial_Ports += rao.Display + "|";
                        }
                        if (Serial_Ports.Length > 0) Serial_Ports = Serial_Ports.Remove(Serial_Ports.Length - 1);//remove tail
                        PropertyItemDropDownList propDrop = new PropertyItemDropDownList(item.DisplayCaption, "", "", Serial_Ports);
                        // The full option string is stored in Tag. When the link rate changes,
                        // `_StringPropertyValue_Changed` copies this Tag back into the HopInterval
                        // drop-down's list. Only combos built by this method carry a Tag.
                        propDrop.Tag = Serial_Ports;
                        propDrop.HelpCaption = item.DisplayCaption;
                        propDrop.HelpText = item.HelpText;
                        propDrop.Enabled = !item.ReadOnly;
                        propDrop.TemplateAttribute = item;
                        propDrop.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                        // Country-code and network-type combos are always disabled in this view,
                        // whatever the template's ReadOnly flag says.
                        if (item.AttributeName.Contains("CountryCode") || item.AttributeName.Contains("NetworkType"))
                        {
                            propDrop.Enabled = false;
                        }
                        // When the template uses a channel map, link-rate and occupied-bandwidth
                        // combos are also disabled.
                        if (rn._RadioTemplate.UseChannelMap && (item.AttributeName.Contains("_LinkRate") || item.AttributeName.Contains("_OccupiedBandwidth")))
                        {
                            propDrop.Enabled = false;

                        }
                        this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propDrop);
                    }
                    else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_HEX)
                    {
                        // Add Property items
                        PropStr = new PropertyItemString(item.DisplayCaption, "", "");
                        PropStr.HelpCaption = item.DisplayCaption;
                        PropStr.HelpText = item.HelpText;
                        PropStr.Enabled = !item.ReadOnly;
                        PropStr.TemplateAttribute = item;
                        PropStr.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                        this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, PropStr);
                    }
                }

            }
            // One refresh after all items are added redraws the grid with the full set.
            this._PropertyGrid.RefreshControl(true);
        }
        /// <summary>
        /// This function will put the Radio device's items in the PropertyGrid
        /// </summary>
        public void PropGridAddRadioItems(BaseRadio radio)
        {
            // Builds the grid for a serial radio. All template categories are added, not just
            // network-level ones. Attributes are then filtered by visibility and by the disabled
            // flag for the radio's role (master, repeater or remote). Values start at the template
            // defaults until the explorer loads the radio's own values.
            RadioNetwork rn = radio.RadioNetwork;
            this._PropertyGrid.ItemsClear();
            foreach (RadioAttributeCategory dcat in rn._RadioTemplate.Categorys)
            {
                PropertyItemCategory PropCat = new PropertyItemCategory(dcat.CategoryCaption);
                this._PropertyGrid.CategoryAdd(dcat.CategoryName, PropCat);
            }
            foreach (object PointerTemp in rn._RadioTemplate.RadioAttributes)
            {
                RadioAttribute item = (RadioAttribute)PointerTemp;
                // Hidden attributes are skipped first. Then each role test skips attributes
                // disabled for that role, so a remote never shows a RemoteDisabled attribute.
                if (!item.visible)
                    continue;
                if (radio is MasterRadio && item.MasterDisabled)
                    continue;
                if (radio is RepeaterRadio && item.RepeaterDisabled)
                    continue;
                if (radio is RemoteRadio && item.RemoteDisabled)
                    continue;
                else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT)
                {
                    if (item.MaxValue > ushort.MaxValue)
                    {
                        // Convert.ToUInt32 and Convert.ToInt32 parse DefaultValue as text. A
                        // default that is not numeric throws here and stops the whole grid build.
                        PropertyItemUInt32 propUInt32 = new PropertyItemUInt32(item.DisplayCaption, Convert.ToUInt32(item.DefaultValue));
                        propUInt32.SetValidationRange((uint)item.MinValue, (uint)item.MaxValue, 1);
                        propUInt32.SetHelpCaptionText(item.DisplayCaption, item.HelpText);
                        propUInt32.Enabled = !item.ReadOnly;
                        propUInt32.TemplateAttribute = item;
                        propUInt32.ValueChanged += new PropertyItemUInt32.ValueChangedHandle(this._UIntPropertyValue_Changed);
                        this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propUInt32);
                    }
                    else
                    {
                        // Add Property items
                        PropertyItemInt32 propInt32 = new PropertyItemInt32(item.DisplayCaption, Convert.ToInt32(item.DefaultValue));
                        propInt32.SetValidationRange((int)item.MinValue, (int)item.MaxValue, 1);
                        propInt32.SetHelpCaptionText(item.DisplayCaption, item.HelpText);
                        // An Int32 item is editable only if it is not read-only, not network
                        // level, and not the roaming address. On a master radio the unit address
                        // is also locked. Network-level values are shown but edited only from the
                        // network grid. The UInt32 branch above tests only ReadOnly.
                        propInt32.Enabled = !item.ReadOnly && !item.IsNetworkLevel && item.AttributeName != radio.RoamingAddressKey &&
                                            !(radio is MasterRadio && item.AttributeName == radio.UnitAddressKey);
                        propInt32.TemplateAttribute = item;
                        propInt32.ValueChanged += new PropertyItemInt32.ValueChangedHandle(this._IntPropertyValue_Changed);
                        this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propInt32);
                    }
                }
                else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_STRING)
                {
                    // Add Property items
                    PropertyItemString PropStr = new PropertyItemString(item.DisplayCaption, item.DefaultValue, "");
                    PropStr.HelpCaption = item.DisplayCaption;
                    PropStr.HelpText = item.HelpText;
                    // Network-level strings and combos are shown but disabled here, so their
                    // change handler returns at once.
                    PropStr.Enabled = !item.ReadOnly && !item.IsNetworkLevel;
                    PropStr.TemplateAttribute = item;
                    PropStr.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                    this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, PropStr);
                }
                else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_COMBO)
                {
                    // Add Property items
                    string PropList = "";
                    RadioAttributeOption[] RadioChoice = item.OptionList.ToArray(typeof(RadioAttributeOption)) as RadioAttributeOption[];
                    foreach (RadioAttributeOption rao in RadioChoice)
                    {
                        PropList += rao.Display + "|";
                    }
                    if (PropList.Length > 0) PropList = PropList.Remove(PropList.Length - 1);//remove tail
                    PropertyItemDropDownList propDrop = new PropertyItemDropDownList(item.DisplayCaption, item.DefaultValue, "", PropList);
                    propDrop.HelpCaption = item.DisplayCaption;
                    propDrop.HelpText = item.HelpText;
                    propDrop.Enabled = !item.ReadOnly && !item.IsNetworkLevel;
                    propDrop.TemplateAttribute = item;
                    propDrop.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                    this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propDrop);
                }
            }
            // The Device header category is built only when the template lists basic-information
            // keys. It holds the disabled name item, one read-only copy of each listed attribute,
            // and the latitude and longitude items.
            if (rn._RadioTemplate.BasicInformationKeys.Count > 0)
            {
                string ksubcat = "00_BasicInformation";
                PropertyItemCategory PropCat = new PropertyItemCategory("Device");
                this._PropertyGrid.CategoryAdd(ksubcat, PropCat);
                PropertyItemString PropStr = new PropertyItemString("Name", "", "");
                PropStr.HelpCaption = "Name";
                PropStr.HelpText = "Name assigned to the device";
                PropStr.Enabled = false;
                this._PropertyGrid.ItemAdd(ksubcat, "00__RadioName", PropStr);
                // The disabled name item is made the grid's selection so that a selection always
                // exists after the rebuild.
                this._PropertyGrid.SelectedItem = PropStr;
                foreach (string item in rn._RadioTemplate.BasicInformationKeys)
                {
                    RadioAttribute propAtt = null;
                    // A linear scan finds the attribute with the matching name. A match disabled
                    // for this radio's role is skipped, and if several match, the last enabled one
                    // wins. If none qualifies, propAtt stays null and no item is added for that
                    // key.
                    foreach (object PointerTemp in rn._RadioTemplate.RadioAttributes)
                    {
                        RadioAttribute radioAttribute = (RadioAttribute)PointerTemp;
                        if (radioAttribute.AttributeName == item)
                        {

                            if (radio is MasterRadio && radioAttribute.MasterDisabled)
                                continue;
                            if (radio is RepeaterRadio && radioAttribute.RepeaterDisabled)
                                continue;
                            if (radio is RemoteRadio && radioAttribute.RemoteDisabled)
                                continue;
                            propAtt = radioAttribute;
                        }
                    }
                    if (propAtt != null)
                    {
                        PropStr = new PropertyItemString(propAtt.DisplayCaption, propAtt.DefaultValue, "");
                        PropStr.HelpCaption = propAtt.DisplayCaption;
                        PropStr.HelpText = propAtt.HelpText;
                        PropStr.Enabled = false;
                        PropStr.TemplateAttribute = propAtt;
                        // The "00_" prefix gives the header copy a key different from the editable
                        // item already added under the attribute's own name. Because the copy is
                        // disabled, it never feeds the change handlers.
                        this._PropertyGrid.ItemAdd(ksubcat, "00_" + item, PropStr);
                    }
                }
                PropStr = new PropertyItemString("Latitude", "0.0", "0.0");
                PropStr.HelpCaption = "Latitude";
                PropStr.HelpText = "Latitude";
                PropStr.Enabled = false;
                this._PropertyGrid.ItemAdd(ksubcat, "01_Latitude", PropStr);
                PropStr = new PropertyItemString("Longitude", "0.0", "0.0");
                PropStr.HelpCaption = "Longitude";
                PropStr.HelpText = "Longitude";
                PropStr.Enabled = false;
                this._PropertyGrid.ItemAdd(ksubcat, "01_Longitude", PropStr);
            }
        }
        /// <summary>
        /// This function will put the BaseIpRadio device's items in the PropertyGrid
        /// </summary>
        public void PropGridAddIpRadioItems(BaseIpRadio radio)
        {
            // Builds the grid for an IP radio. The attributes come from the radio's own
            // SubTemplate and from each dynamic radio's SubTemplate rather than from the network
            // template. A fixed Device category with disabled identity items is added first.
            // Unlike the serial view, every integer becomes an Int32 item whatever its range.
            RadioNetwork rn = radio.RadioNetwork;
            this._PropertyGrid.ItemsClear();
            string ksubcat = "00_BasicInformation";
            PropertyItemCategory PropCat = new PropertyItemCategory("Device");
            this._PropertyGrid.CategoryAdd(ksubcat, PropCat);
            PropertyItemString PropStr = new PropertyItemString("Name", "", "");
            PropStr.HelpCaption = "Name";
            PropStr.HelpText = "Name assigned to the device";
            PropStr.Enabled = false;
            this._PropertyGrid.ItemAdd(ksubcat, "00__RadioName", PropStr);
            this._PropertyGrid.SelectedItem = PropStr;
            PropStr = new PropertyItemString("MAC Address", "", "");
            PropStr.HelpCaption = "MAC Address";
            PropStr.HelpText = "MAC Address on the device";
            PropStr.Enabled = false;
            this._PropertyGrid.ItemAdd(ksubcat, "01_MacAddress", PropStr);
            PropStr = new PropertyItemString("IP Address", "", "");
            PropStr.HelpCaption = "IP Address";
            PropStr.HelpText = "IP Address assigned to the device";
            PropStr.Enabled = false;
            this._PropertyGrid.ItemAdd(ksubcat, "02_IpAddress", PropStr);
            PropStr = new PropertyItemString("Latitude", "0.0", "0.0");
            PropStr.HelpCaption = "Latitude";
            PropStr.HelpText = "Latitude";
            PropStr.Enabled = false;
            this._PropertyGrid.ItemAdd(ksubcat, "03_Latitude", PropStr);
            PropStr = new PropertyItemString("Longitude", "0.0", "0.0");
            PropStr.HelpCaption = "Longitude";
            PropStr.HelpText = "Longitude";
            PropStr.Enabled = false;
            this._PropertyGrid.ItemAdd(ksubcat, "04_Longitude", PropStr);
            // The type item is added last but keyed "00_Type", so it shares the "00_" prefix with
            // the name item.
            PropStr = new PropertyItemString("Type", "", "");
            PropStr.HelpCaption = "Radio Type";
            PropStr.HelpText = "Radio Type";
            PropStr.Enabled = false;
            this._PropertyGrid.ItemAdd(ksubcat, "00_Type", PropStr);

            foreach (RadioAttributeCategory dcat in radio.SubTemplate.Categorys)
            {
                PropCat = new PropertyItemCategory(dcat.CategoryCaption);
                this._PropertyGrid.CategoryAdd(dcat.CategoryName, PropCat);
            }
            foreach (object PointerTemp in radio.SubTemplate.RadioAttributes)
            {
                RadioAttribute item = (RadioAttribute)PointerTemp;
                if (!item.visible)
                    continue;
                else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT)
                {
                    // Add Property items
                    PropertyItemInt32 propInt32 = new PropertyItemInt32(item.DisplayCaption, Convert.ToInt32(item.DefaultValue));
                    propInt32.SetValidationRange((int)item.MinValue, (int)item.MaxValue, 1);
                    propInt32.SetHelpCaptionText(item.DisplayCaption, item.HelpText);
                    // Here only the template's ReadOnly flag decides whether an item can be
                    // edited. Network-level and role flags are not consulted.
                    propInt32.Enabled = !item.ReadOnly;
                    propInt32.TemplateAttribute = item;
                    propInt32.ValueChanged += new PropertyItemInt32.ValueChangedHandle(this._IntPropertyValue_Changed);
                    this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propInt32);
                }
                else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_STRING)
                {
                    // Add Property items
                    PropStr = new PropertyItemString(item.DisplayCaption, item.DefaultValue, "");
                    PropStr.HelpCaption = item.DisplayCaption;
                    PropStr.HelpText = item.HelpText;
                    PropStr.Enabled = !item.ReadOnly;
                    PropStr.TemplateAttribute = item;
                    PropStr.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                    this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, PropStr);
                }
                else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_COMBO)
                {
                    // Add Property items
                    string PropList = "";
                    RadioAttributeOption[] RadioChoice = item.OptionList.ToArray(typeof(RadioAttributeOption)) as RadioAttributeOption[];
                    foreach (RadioAttributeOption rao in RadioChoice)
                    {
                        PropList += rao.Display + "|";
                    }
                    if (PropList.Length > 0) PropList = PropList.Remove(PropList.Length - 1);//remove tail
                    PropertyItemDropDownList propDrop = new PropertyItemDropDownList(item.DisplayCaption, item.DefaultValue, "", PropList);
                    propDrop.HelpCaption = item.DisplayCaption;
                    propDrop.HelpText = item.HelpText;
                    propDrop.Enabled = !item.ReadOnly;
                    propDrop.TemplateAttribute = item;
                    propDrop.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                    this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propDrop);
                }
            }
            // Each dynamic radio gets its own category named from its slot, counted from one:
            // SlotId 0 gives "Radio1" and SlotId 2 gives "Radio3". Its items go under that
            // category regardless of the category named in the attribute.
            foreach (DynamicRadio dr in radio.DynamicRadios)
            {
                string catKey = string.Format("Radio{0}", dr.SlotId + 1);
                PropCat = new PropertyItemCategory(catKey);
                this._PropertyGrid.CategoryAdd(catKey, PropCat);
                foreach (object PointerTemp in dr.SubTemplate.RadioAttributes)
                {
                    RadioAttribute item = (RadioAttribute)PointerTemp;
                    if (!item.visible)
                        continue;
                    else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT)
                    {
                        // Add Property items
                        PropertyItemInt32 propInt32 = new PropertyItemInt32(item.DisplayCaption, Convert.ToInt32(item.DefaultValue));
                        propInt32.SetValidationRange((int)item.MinValue, (int)item.MaxValue, 1);
                        propInt32.SetHelpCaptionText(item.DisplayCaption, item.HelpText);
                        propInt32.Enabled = !item.ReadOnly;
                        propInt32.TemplateAttribute = item;
                        propInt32.ValueChanged += new PropertyItemInt32.ValueChangedHandle(this._IntPropertyValue_Changed);
                        // Items are keyed by AttributeName alone, not by slot. When edited,
                        // `_IntPropertyValue_Changed` and `_StringPropertyValue_Changed` look that
                        // name up in the IP radio's CustomizedAttributes list.
                        this._PropertyGrid.ItemAdd(catKey, item.AttributeName, propInt32);
                    }
                    else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_STRING)
                    {
                        // Add Property items
                        PropStr = new PropertyItemString(item.DisplayCaption, item.DefaultValue, "");
                        PropStr.HelpCaption = item.DisplayCaption;
                        PropStr.HelpText = item.HelpText;
                        PropStr.Enabled = !item.ReadOnly;
                        PropStr.TemplateAttribute = item;
                        PropStr.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                        this._PropertyGrid.ItemAdd(catKey, item.AttributeName, PropStr);
                    }
                    else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_COMBO)
                    {
                        // Add Property items
                        string PropList = "";
                        RadioAttributeOption[] RadioChoice = item.OptionList.ToArray(typeof(RadioAttributeOption)) as RadioAttributeOption[];
                        foreach (RadioAttributeOption rao in RadioChoice)
                        {
                            PropList += rao.Display + "|";
                        }
                        if (PropList.Length > 0) PropList = PropList.Remove(PropList.Length - 1);//remove tail
                        PropertyItemDropDownList propDrop = new PropertyItemDropDownList(item.DisplayCaption, item.DefaultValue, "", PropList);
                        propDrop.HelpCaption = item.DisplayCaption;
                        propDrop.HelpText = item.HelpText;
                        propDrop.Enabled = !item.ReadOnly;
                        propDrop.TemplateAttribute = item;
                        propDrop.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                        this._PropertyGrid.ItemAdd(catKey, item.AttributeName, propDrop);
                    }
                }
            }
        }
        /// <summary>
        /// This function will put the BasePicoRadio device's items in the PropertyGrid
        /// </summary>
        public void PropGridAddPicoRadioItems(BasePicoRadio radio)
        {
            // Builds the grid for a pico radio from the network template. Unless advanced mode is
            // on, attributes are first filtered by their Shown code. Struct attributes are shown
            // as a string plus one read-only number per sub-attribute. Editing is allowed only
            // when the radio's Updated flag is set.
            RadioNetwork rn = radio.RadioNetwork;
            this._PropertyGrid.ItemsClear();
            foreach (RadioAttributeCategory dcat in rn._RadioTemplate.Categorys)
            {
                PropertyItemCategory PropCat = new PropertyItemCategory(dcat.CategoryCaption);
                this._PropertyGrid.CategoryAdd(dcat.CategoryName, PropCat);
            }


            foreach (object PointerTemp in rn._RadioTemplate.RadioAttributes)
            {
                RadioAttribute item = (RadioAttribute)PointerTemp;
                // Filtering by Shown applies only when the main form's options are not in advance
                // mode. Code 1 is always hidden. Code 2 is hidden on "Mesh" networks, and code 3
                // on "PP" or "PMP" networks. Code 4 is hidden unless the modem type is "Freq Hop
                // 900MHz". Any other code passes.
                if (!_MainForm.Options.Advance)
                {
                    if (1 == item.Shown) continue;
                    if (2 == item.Shown && radio.RadioNetwork.NetworkType == "Mesh") continue;
                    if (3 == item.Shown && (radio.RadioNetwork.NetworkType == "PP" || radio.RadioNetwork.NetworkType == "PMP"))
                        continue;
                    if (4 == item.Shown && radio.RadioNetwork.ModemType != "Freq Hop 900MHz") continue;
                }
                // Struct attributes are handled before the visibility test. The parent string is
                // added only if it is visible, but its sub-attributes are added either way.
                if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_STRUCT)
                {
                    if (item.visible)
                    {
                        PropertyItemString propStr = new PropertyItemString(item.DisplayCaption, item.DefaultValue, "");
                        propStr.HelpCaption = item.DisplayCaption;
                        propStr.HelpText = item.HelpText;
                        // ReadOnly and Enabled are set apart here. ReadOnly marks template or
                        // network-level locks, and MouseDown reads it to grey out Write Attribute.
                        // Enabled also needs radio.Updated, and it gates the change handlers.
                        propStr.ReadOnly = item.ReadOnly || item.IsNetworkLevel;
                        propStr.Enabled = radio.Updated && !item.ReadOnly;
                        propStr.TemplateAttribute = item;
                        propStr.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                        this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propStr);
                    }
                    foreach (RadioAttribute subItem in item.SubAttributes)
                    {
                        // Each sub-attribute becomes a read-only UInt32 item over the full 0 to
                        // 4294967295 range with no change handler. It can only be filled by the
                        // explorer or refreshed through Read Attribute, which reads the parent
                        // instead.
                        PropertyItemUInt32 propUint32 = new PropertyItemUInt32(subItem.DisplayCaption, 0);
                        propUint32.SetValidationRange((uint)0, uint.MaxValue, 1);
                        propUint32.SetHelpCaptionText(subItem.DisplayCaption, subItem.HelpText);
                        propUint32.ReadOnly = true; // sub Attribute is read only item
                        // The sub-items take their Enabled state from the parent's ReadOnly flag
                        // and the radio's Updated flag, not from their own flags.
                        propUint32.Enabled = radio.Updated && !item.ReadOnly;
                        propUint32.TemplateAttribute = subItem;
                        this._PropertyGrid.ItemAdd(subItem.Category, subItem.AttributeName, propUint32);
                    }
                    // After a struct is handled, the loop moves on, so the type branches below
                    // never see A_STRUCT.
                    continue;
                }
                else
                {
                    if (!item.visible)
                        continue;
                }
                if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_INT)
                {
                    // The same 65535 split as the other views is used. An attribute with MaxValue
                    // 70000 becomes a UInt32 item bounded by its own Min and Max.
                    if (item.MaxValue > ushort.MaxValue)
                    {
                        PropertyItemUInt32 propUInt32 = new PropertyItemUInt32(item.DisplayCaption, Convert.ToUInt32(item.DefaultValue));
                        propUInt32.SetValidationRange((uint)item.MinValue, (uint)item.MaxValue, 1);
                        propUInt32.SetHelpCaptionText(item.DisplayCaption, item.HelpText);
                        propUInt32.ReadOnly = item.ReadOnly || item.IsNetworkLevel;
                        propUInt32.Enabled = radio.Updated && !item.ReadOnly && !item.IsNetworkLevel;
                        propUInt32.TemplateAttribute = item;
                        propUInt32.ValueChanged += new PropertyItemUInt32.ValueChangedHandle(this._UIntPropertyValue_Changed);
                        this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propUInt32);
                    }
                    else
                    {
                        // Add Property items
                        PropertyItemInt32 propInt32 = new PropertyItemInt32(item.DisplayCaption, Convert.ToInt32(item.DefaultValue));
                        propInt32.SetValidationRange((int)item.MinValue, (int)item.MaxValue, 1);
                        propInt32.SetHelpCaptionText(item.DisplayCaption, item.HelpText);
                        propInt32.ReadOnly = item.ReadOnly || item.IsNetworkLevel;
                        propInt32.Enabled = radio.Updated && !item.ReadOnly && !item.IsNetworkLevel;
                        propInt32.TemplateAttribute = item;
                        propInt32.ValueChanged += new PropertyItemInt32.ValueChangedHandle(this._IntPropertyValue_Changed);
                        this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propInt32);
                    }
                }
                else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_STRING)
                {
                    // Add Property items
                    PropertyItemString PropStr = new PropertyItemString(item.DisplayCaption, item.DefaultValue, "");
                    PropStr.HelpCaption = item.DisplayCaption;
                    PropStr.HelpText = item.HelpText;
                    PropStr.ReadOnly = item.ReadOnly || item.IsNetworkLevel;
                    PropStr.Enabled = radio.Updated && !item.ReadOnly && !item.IsNetworkLevel;
                    PropStr.TemplateAttribute = item;
                    PropStr.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                    this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, PropStr);
                }
                else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_COMBO)
                {
                    // Add Property items
                    string PropList = "";
                    RadioAttributeOption[] RadioChoice = item.OptionList.ToArray(typeof(RadioAttributeOption)) as RadioAttributeOption[];
                    foreach (RadioAttributeOption rao in RadioChoice)
                    {
                        PropList += rao.Display + "|";
                    }
                    if (PropList.Length > 0) PropList = PropList.Remove(PropList.Length - 1);//remove tail
                    PropertyItemDropDownList propDrop = new PropertyItemDropDownList(item.DisplayCaption, item.DefaultValue, "", PropList);
                    // Pico combos are forced to the DROPDOWNLIST style, so only listed options can
                    // be chosen.
                    propDrop.DropDownStyle = DropDownStyleType.DROPDOWNLIST;
                    propDrop.HelpCaption = item.DisplayCaption;
                    propDrop.HelpText = item.HelpText;
                    propDrop.ReadOnly = item.ReadOnly || item.IsNetworkLevel;
                    propDrop.Enabled = radio.Updated && !item.ReadOnly && !item.IsNetworkLevel;
                    propDrop.TemplateAttribute = item;
                    propDrop.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                    this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, propDrop);
                }
                else if (item.AttributeType == RadioAttribute.AttributeTypeEnum.A_HEX)
                {
                    // Add Property items
                    PropertyItemString PropStr = new PropertyItemString(item.DisplayCaption, item.DefaultValue, "");
                    PropStr.HelpCaption = item.DisplayCaption;
                    PropStr.HelpText = item.HelpText;
                    PropStr.ReadOnly = item.ReadOnly || item.IsNetworkLevel;
                    PropStr.Enabled = radio.Updated && !item.ReadOnly && !item.IsNetworkLevel;
                    PropStr.TemplateAttribute = item;
                    PropStr.ValueChanged += new PropertyItemString.ValueChangedHandle(this._StringPropertyValue_Changed);
                    this._PropertyGrid.ItemAdd(item.Category, item.AttributeName, PropStr);
                }
            }
            // The Device header is built the same way as in the serial view. Here the name scan
            // does not filter by role, so the last attribute with a matching name is used.
            if (rn._RadioTemplate.BasicInformationKeys.Count > 0)
            {
                string ksubcat = "00_BasicInformation";
                PropertyItemCategory PropCat = new PropertyItemCategory("Device");
                this._PropertyGrid.CategoryAdd(ksubcat, PropCat);
                PropertyItemString PropStr = new PropertyItemString("Name", "", "");
                PropStr.HelpCaption = "Name";
                PropStr.HelpText = "Name assigned to the device";
                PropStr.ReadOnly = true;
                PropStr.Enabled = false;
                this._PropertyGrid.ItemAdd(ksubcat, "00__RadioName", PropStr);
                this._PropertyGrid.SelectedItem = PropStr;
                foreach (string item in rn._RadioTemplate.BasicInformationKeys)
                {
                    RadioAttribute propAtt = null;
                    foreach (object PointerTemp in rn._RadioTemplate.RadioAttributes)
                    {
                        RadioAttribute radAtt = (RadioAttribute)PointerTemp;
                        if (radAtt.AttributeName == item)
                        {
                            propAtt = radAtt;
                        }
                    }
                    if (propAtt != null)
                    {
                        PropStr = new PropertyItemString(propAtt.DisplayCaption, propAtt.DefaultValue, "");
                        PropStr.HelpCaption = propAtt.DisplayCaption;
                        PropStr.HelpText = propAtt.HelpText;
                        PropStr.ReadOnly = true;
                        PropStr.Enabled = false;
                        PropStr.TemplateAttribute = propAtt;
                        this._PropertyGrid.ItemAdd(ksubcat, "00_" + item, PropStr);
                    }
                }
                PropStr = new PropertyItemString("Latitude", "0.0", "0.0");
                PropStr.HelpCaption = "Latitude";
                PropStr.HelpText = "Latitude";
                PropStr.ReadOnly = true;
                PropStr.Enabled = false;
                this._PropertyGrid.ItemAdd(ksubcat, "01_Latitude", PropStr);
                PropStr = new PropertyItemString("Longitude", "0.0", "0.0");
                PropStr.HelpCaption = "Longitude";
                PropStr.HelpText = "Longitude";
                PropStr.ReadOnly = true;
                PropStr.Enabled = false;
                this._PropertyGrid.ItemAdd(ksubcat, "01_Longitude", PropStr);
            }
        }
        /// <summary>
        /// This function will put the Folder device's items in the PropertyGrid
        /// </summary>
        public void PropGridAddFolderItems(string folderPath)
        {
            // Builds a fixed grid for a folder: a disabled name item and a disabled device count,
            // both shown under the "FC01" category.
            this._PropertyGrid.ItemsClear();
            PropertyItemCategory Category = new PropertyItemCategory("Folder");
            this._PropertyGrid.CategoryAdd("FC01", Category);
            PropertyItemString PropStr = new PropertyItemString("Name", "", "");
            PropStr.HelpCaption = "Name";
            PropStr.HelpText = "Name assigned to the folder";
            PropStr.Enabled = false;
            this._PropertyGrid.ItemAdd("FC01", "F01_FolderName", PropStr);
            // The device count starts at 0. It is disabled, so it only displays whatever the
            // explorer puts in it.
            PropertyItemInt32 PropInt32 = new PropertyItemInt32("Devices", 0, 0);
            PropInt32.HelpCaption = "Devices";
            PropInt32.HelpText = "Number of devices";
            PropInt32.Enabled = false;
            this._PropertyGrid.ItemAdd("FC01", "F02_NumDevices", PropInt32);
        }
        private void _ObjectBox_SelectedValueChanged(object sender, EventArgs e)
        {
            // This handler is wired to the combo box's SelectedIndexChanged in the designer. It
            // hands the newly chosen object to the main form, which decides what to load next.
            this._MainForm._ObjectSelectedInProperty(this._ObjectBox.SelectedItem);
        }
        private void _PropertyGrid_Leave(object sender, EventArgs e)
        {
            // When focus leaves the grid, the explorer reads the items back through
            // `_GetObjectPropertyValue`, and the grid is then redrawn.
            this._MainForm._RadioNetworkPackExplorer._GetObjectPropertyValue();
            this._PropertyGrid.RefreshControl(true);
        }
        private void _StringPropertyValue_Changed(object sender, string value)
        {
            // Shared change handler for string, combo and hex items in every view. Disabled items
            // are ignored. An item that is not found in the grid leaves ValueKey empty, and the
            // method then does nothing.
            PropertyItemGeneric propertyItem = sender as PropertyItemGeneric;
            string ValueKey = "";
            if (!propertyItem.Enabled) return;

            // The grid passes the item itself as sender, not its key, so the key is found by
            // matching references across all items. For a grid of N items this costs up to N steps
            // on each edit.
            for (int i = 0; i < this._PropertyGrid.ItemsCount; i++)
            {
                if (this._PropertyGrid.GetItemByIndex(i) == propertyItem)
                {
                    ValueKey = this._PropertyGrid.GetItemKeyByIndex(i);
                    break;
                }
            }
            if (ValueKey.Length > 0)
            {
                object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
                if (SelectedObject is RadioNetwork)
                {
                    RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                    // On a network, a change is stored only for template-backed items, and only
                    // when the text really differs from what is stored. A change sets
                    // NetworkParamChanged and shows Apply, which runs
                    // `_PropertyGrid_ApplyButtonPressed`.
                    if (propertyItem.TemplateAttribute != null && (string)radioNetwork.CustomizedAttribute[ValueKey] != value)
                    {
                        radioNetwork.CustomizedAttribute[ValueKey] = value;
                        radioNetwork.NetworkParamChanged = true;
                        this._PropertyGrid.ButtonApplyVisible = true;
                    }
                    // Changing the network type or link rate recomputes the default model from two
                    // flags: point-to-point and slow rate. Each flag starts from the current
                    // state, and then the changed setting overrides one of them.
                    if (ValueKey.Contains("NetworkType") || ValueKey.Contains("LinkRate"))
                    {
                        bool isp2p = radioNetwork.IsPoint2Point;
                        bool is9k6Rate = radioNetwork.SelectedDefaultModel == RadioNetwork.DEFAULT_MODEL.SLOWMODE_POINT_MULTI ||
                                radioNetwork.SelectedDefaultModel == RadioNetwork.DEFAULT_MODEL.SLOWMODE_POINT_POINT;
                        // A network-type change sets point-to-point from the chosen value and
                        // keeps the slow-rate flag from the current model. For example, choosing
                        // "Point_Point" while the model is SLOWMODE_POINT_MULTI gives
                        // SLOWMODE_POINT_POINT.
                        if (ValueKey.Contains("NetworkType"))
                            isp2p = value == "Point_Point";
                        else if (ValueKey.Contains("LinkRate"))
                        {
                            // For templates whose names contain L400, L200 or L100, any link-rate
                            // change counts as slow rate. Other templates count as slow rate only
                            // when "19.2 Kbps" is picked.
                            if(radioNetwork._RadioTemplate.RadioTemplateName.Contains("L400")||
                               radioNetwork._RadioTemplate.RadioTemplateName.Contains("L200")||
                               radioNetwork._RadioTemplate.RadioTemplateName.Contains("L100"))
                                is9k6Rate = true;
                            else
                                is9k6Rate = value == "19.2 Kbps";

                            PropertyItemDropDownList propDrop = null;
                            // The first item whose key contains "HopInterval" gets its option list
                            // restored from the Tag set in `PropGridAddNetworkItems`. If that item
                            // is not a drop-down, the cast throws. If no item matches, nothing
                            // happens.
                            for (int i = 0; i < this._PropertyGrid.ItemsCount; i++)
                            {
                                if (this._PropertyGrid.GetItemKeyByIndex(i).Contains("HopInterval"))
                                {
                                    propDrop = (PropertyItemDropDownList)this._PropertyGrid.GetItemByIndex(i);
                                    break;
                                }
                            }
                            if (propDrop != null)
                            {
                                string originalValue = propDrop.Tag as string;
                                propDrop.DropDownList = originalValue;
                            }
                        }
                        // The new point-to-point flag is stored first, and the branch below reads
                        // it back to choose one of the four models.
                        radioNetwork.IsPoint2Point = isp2p;

                        if (radioNetwork.IsPoint2Point)
                        {
                            if (is9k6Rate)
                            {
                                radioNetwork.SelectedDefaultModel = RadioNetwork.DEFAULT_MODEL.SLOWMODE_POINT_POINT;
                            }
                            else
                            {
                                radioNetwork.SelectedDefaultModel = RadioNetwork.DEFAULT_MODEL.NORMAL_POINT_POINT;
                            }
                        }
                        else
                        {
                            if (is9k6Rate)
                            {
                                radioNetwork.SelectedDefaultModel = RadioNetwork.DEFAULT_MODEL.SLOWMODE_POINT_MULTI;
                            }
                            else
                            {
                                radioNetwork.SelectedDefaultModel = RadioNetwork.DEFAULT_MODEL.NORMAL_POINT_MULTI;
                            }
                        }
                    }
                }
                else if (SelectedObject is BaseRadio)
                {
                    BaseRadio radio = SelectedObject as BaseRadio;
                    // A serial radio always takes the value under its key, with no change check
                    // and no Apply step.
                    radio.CustomizedAttribute[ValueKey] = value;
                }
                else if (SelectedObject is BasePicoRadio)
                {
                    BasePicoRadio pioRadio = SelectedObject as BasePicoRadio;
                    // A pico radio keeps the value only if the key exists in its own store.
                    // Otherwise the value goes to the network store if the key is there, and a key
                    // in neither store is dropped.
                    if (pioRadio.CustomizedAttribute.Contains(ValueKey))
                        pioRadio.CustomizedAttribute[ValueKey] = value;
                    else if (pioRadio.RadioNetwork.CustomizedAttribute.Contains(ValueKey))
                        pioRadio.RadioNetwork.CustomizedAttribute[ValueKey] = value;
                }
                else if (SelectedObject is BaseIpRadio)
                {
                    // An IP radio stores attributes as a list, so the entry is found by name. If
                    // no entry has that name, the edit is ignored.
                    CustomizedAttribute ipAttribute = (SelectedObject as BaseIpRadio).CustomizedAttributes.Find(a => a.AttributeName == ValueKey);
                    if (ipAttribute != null)
                        ipAttribute.Value = value;
                }
            }
        }
        private void _IntPropertyValue_Changed(object sender, int value)
        {
            // Shared change handler for Int32 items. It finds the key the same way as the string
            // handler. For serial radios it also checks the unit address before storing.
            PropertyItemInt32 propertyItem = sender as PropertyItemInt32;
            string ValueKey = "";
            if (!propertyItem.Enabled) return;
            for (int i = 0; i < this._PropertyGrid.ItemsCount; i++)
            {
                if (this._PropertyGrid.GetItemByIndex(i) == propertyItem)
                {
                    ValueKey = this._PropertyGrid.GetItemKeyByIndex(i);
                    break;
                }
            }
            if (ValueKey.Length > 0)
            {
                object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
                if (SelectedObject is RadioNetwork)
                {
                    RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                    // The value is compared as text, because every attribute store holds strings.
                    // A network is flagged as changed only when the text differs.
                    if (propertyItem.TemplateAttribute != null && (string)radioNetwork.CustomizedAttribute[ValueKey] != value.ToString())
                    {
                        radioNetwork.CustomizedAttribute[ValueKey] = value.ToString();
                        radioNetwork.NetworkParamChanged = true;
                        this._PropertyGrid.ButtonApplyVisible = true;
                    }
                }
                else
                {
                    if (SelectedObject is BaseRadio)
                    {
                        BaseRadio radio = SelectedObject as BaseRadio;
                        // A new unit address must pass Utils.CheckValidUnitAddress. If it fails,
                        // an error box is shown, the item goes back to OldValue and is marked
                        // unchanged, and the method returns before anything is stored.
                        if (ValueKey == radio.UnitAddressKey)
                        {
                            if (!Utils.CheckValidUnitAddress(value.ToString(), radio))
                            {
                                MessageBox.Show(string.Format("Unit Address of {0} cannot be used for this radio.", value), "Error");
                                propertyItem.ValueString = propertyItem.OldValue.ToString();
                                propertyItem.Changed = false;
                                return;
                            }
                            // UnitAddressChanged runs while the store still holds the old address.
                            // Only after that is the new value written, so the helper can see both
                            // values.
                            if ((string)radio.CustomizedAttribute[radio.UnitAddressKey] != value.ToString())
                            {
                                Utils.UnitAddressChanged(radio, value.ToString());
                            }
                        }
                        radio.CustomizedAttribute[ValueKey] = value.ToString();
                    }
                    else if (SelectedObject is BasePicoRadio)
                    {
                        BasePicoRadio pioRadio = SelectedObject as BasePicoRadio;
                        pioRadio.CustomizedAttribute[ValueKey] = value.ToString();
                    }
                    else if (SelectedObject is BaseIpRadio)
                    {
                        CustomizedAttribute ipAttribute = (SelectedObject as BaseIpRadio).CustomizedAttributes.Find(a => a.AttributeName == ValueKey);
                        if (ipAttribute != null)
                            ipAttribute.Value = value.ToString();
                    }
                }
            }
        }
        private void _UIntPropertyValue_Changed(object sender, UInt32 value)
        {
            // Shared change handler for UInt32 items. It follows the same key lookup as the other
            // handlers, but it has no IP-radio branch.
            PropertyItemGeneric propertyItem = sender as PropertyItemGeneric;
            string ValueKey = "";
            if (!propertyItem.Enabled) return;
            for (int i = 0; i < this._PropertyGrid.ItemsCount; i++)
            {
                if (this._PropertyGrid.GetItemByIndex(i) == propertyItem)
                {
                    ValueKey = this._PropertyGrid.GetItemKeyByIndex(i);
                    break;
                }
            }
            if (ValueKey.Length > 0)
            {
                object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
                if (SelectedObject is RadioNetwork)
                {
                    RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                    // The differs test runs before the store is updated. Running it after the
                    // write would always find the values equal and never show Apply. The write
                    // itself happens for network items even when they have no template attribute.
                    if (propertyItem.TemplateAttribute != null && (string)radioNetwork.CustomizedAttribute[ValueKey] != value.ToString())
                    {
                        radioNetwork.NetworkParamChanged = true;
                        this._PropertyGrid.ButtonApplyVisible = true;
                    }
                    radioNetwork.CustomizedAttribute[ValueKey] = value.ToString();
                }
                else if (SelectedObject is BaseRadio)
                {
                    BaseRadio radio = SelectedObject as BaseRadio;
                    radio.CustomizedAttribute[ValueKey] = value.ToString();
                }
                else if (SelectedObject is BasePicoRadio)
                {
                    BasePicoRadio pioRadio = SelectedObject as BasePicoRadio;
                    pioRadio.CustomizedAttribute[ValueKey] = value.ToString();
                }
            }
        }
        private void _NetworkName_Changed(object sender, String value)
        {
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetwork)
            {
                RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
            }
        }
        private void _NetworkDescription_Changed(object sender, String value)
        {
            // The description edit goes straight to the network object and does not show the Apply
            // button.
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetwork)
            {
                RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                radioNetwork.Description = value;
            }
        }
        private void _CommunicationMethod_Changed(object sender, string value)
        {
            // The choice of method sets which connection items are visible. AT Command shows the
            // port and all serial settings. Diagnostic Port shows only the port. IP Diagnostic
            // shows only the IP address and port. The tests use Contains and run in this order. A
            // value matching none leaves visibility as it is.
            if (value.Contains("AT Command"))
            {
                this._PropertyGrid["N21_Port"].Visible = true;
                this._PropertyGrid["N22_BaudRate"].Visible = true;
                this._PropertyGrid["N23_DataBits"].Visible = true;
                this._PropertyGrid["N24_Parity"].Visible = true;
                this._PropertyGrid["N25_StopBits"].Visible = true;
                this._PropertyGrid["N26_IpAddress"].Visible = false;
                this._PropertyGrid["N27_IpPort"].Visible = false;
            }
            else if (value.Contains("Diagnostic Port"))
            {
                this._PropertyGrid["N21_Port"].Visible = true;
                this._PropertyGrid["N22_BaudRate"].Visible = false;
                this._PropertyGrid["N23_DataBits"].Visible = false;
                this._PropertyGrid["N24_Parity"].Visible = false;
                this._PropertyGrid["N25_StopBits"].Visible = false;
                this._PropertyGrid["N26_IpAddress"].Visible = false;
                this._PropertyGrid["N27_IpPort"].Visible = false;
            }
            else if (value.Contains("IP Diagnostic"))
            {
                this._PropertyGrid["N21_Port"].Visible = false;
                this._PropertyGrid["N22_BaudRate"].Visible = false;
                this._PropertyGrid["N23_DataBits"].Visible = false;
                this._PropertyGrid["N24_Parity"].Visible = false;
                this._PropertyGrid["N25_StopBits"].Visible = false;
                this._PropertyGrid["N26_IpAddress"].Visible = true;
                this._PropertyGrid["N27_IpPort"].Visible = true;
            }
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetwork)
            {
                RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                // The drop-down's index is cast straight to CommunicationMethod. The enum's values
                // must therefore follow the list order "Diagnostic Port|AT Command|IP Diagnostic",
                // starting at 0.
                radioNetwork.SerialMethod = (CommunicationMethod)((PropertyItemDropDownList)sender).ValueIndex;
            }
            // The grid is redrawn so the visibility changes above take effect.
            this._PropertyGrid.RefreshControl(true);
        }
        private void _CommunicationPort_Changed(object sender, string value)
        {
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetwork)
            {
                RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                // The port is read from the sender's Value rather than from the `value` argument.
                radioNetwork.SerialPort = ((PropertyItemDropDownList)sender).Value;
            }
        }
        private void _CommunicationBaudRate_Changed(object sender, string value)
        {
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetwork)
            {
                RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                // The index is cast to BaudRate, relying on the list order built from
                // Enum.GetNames in `PropGridAddNetworkItems`.
                radioNetwork.SerialBaudRate = (BaudRate)((PropertyItemDropDownList)sender).ValueIndex;
            }
        }
        private void _CommunicationDataBits_Changed(object sender, string value)
        {
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetwork)
            {
                RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                // The list offers only "7" and "8", so Convert.ToInt32 always gets digits here.
                radioNetwork.SerialDataBits = Convert.ToInt32(value);
            }
        }
        private void _CommunicationParity_Changed(object sender, string value)
        {
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetwork)
            {
                RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                // "None", "Odd" and "Even" are member names of System.IO.Ports.Parity, so
                // Enum.Parse maps them directly.
                radioNetwork.SerialParity = (Parity)Enum.Parse(typeof(Parity), value);
            }
        }
        private void _CommunicationStopBits_Changed(object sender, string value)
        {
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetwork)
            {
                RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                // "One" and "Two" are member names of System.IO.Ports.StopBits, so Enum.Parse maps
                // them directly.
                radioNetwork.SerialStopBits = (StopBits)Enum.Parse(typeof(StopBits), value);
            }
        }
        private void _CommunicationIpAddress_Changed(object sender, string value)
        {
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetwork)
            {
                RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                // The address is stored only if Utils.IsValidIP accepts it. Otherwise the network
                // keeps its previous address, even though the grid still shows the typed text.
                if (Utils.IsValidIP(value)) radioNetwork.IpAddress = value;
            }
        }
        private void _CommunicationIpPort_Changed(object sender, int value)
        {
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetwork)
            {
                RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                // The grid's validation range of 1 to 65535 bounds this value before it arrives.
                radioNetwork.IpPort = value;
            }
        }
        /// <summary>
        /// Apply writes the network settings through the explorer's write-network menu action,
        /// passing null sender and args. It then clears the changed flag and hides the button. The
        /// `cancel` argument is left untouched, and for any selection other than a network, nothing
        /// happens.
        /// </summary>
        private void _PropertyGrid_ApplyButtonPressed(object sender, ref bool cancel)
        {
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetwork)
            {
                RadioNetwork radioNetwork = SelectedObject as RadioNetwork;
                this._MainForm._RadioNetworkPackExplorer._OnPopMenuWriteRadioNetwork(null, null);
                radioNetwork.NetworkParamChanged = false;
                this._PropertyGrid.ButtonApplyVisible = false;
            }
        }
        public void _Close()
        {
            // Clears both the object list and the grid. Event wiring on the grid items disappears
            // with the items.
            this._ObjectBox.Items.Clear();
            this._PropertyGrid.ItemsClear();
        }
        private void readAttributeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Queues a read of the selected grid item's attribute for the selected radio or
            // network object. Items with no template attribute, such as the name or latitude
            // items, queue nothing.
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetworkObject)
            {
                if (_PropertyGrid.SelectedItem.TemplateAttribute != null)
                {
                    RadioNetworkObject radio = SelectedObject as RadioNetworkObject;

                    RadioTask task = new RadioTask(radio, RadioTask.TaskType.ReadAttribute);
                    // A sub-attribute is read through its parent. The parent is found by name in
                    // the network template, and if no parent is found, nothing is queued.
                    if (_PropertyGrid.SelectedItem.TemplateAttribute.ParentAttribute != null)
                    {
                        foreach (RadioAttribute radioAttribute in radio.RadioNetwork._RadioTemplate.RadioAttributes)
                        {
                            if (_PropertyGrid.SelectedItem.TemplateAttribute.ParentAttribute == radioAttribute.AttributeName)
                            {
                                task.TaskObject = radioAttribute;
                                break;
                            }
                        }
                        if (task.TaskObject == null) return;
                    }
                    else
                    {
                        task.TaskObject = _PropertyGrid.SelectedItem.TemplateAttribute;
                    }
                    // The main form takes the task. The read runs there, not in this panel.
                    this._MainForm.AddRadioTask(task);
                }
            }
        }

        private void writeAttributeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Queues an upload of the selected item's attribute to the radio. Unit-address writes
            // first need the address the radio currently answers to.
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetworkObject)
            {
                if (_PropertyGrid.SelectedItem.TemplateAttribute != null)
                {

                    RadioNetworkObject radio = SelectedObject as RadioNetworkObject;
                    bool bOK = true;
                    // The value 65535 is left as is when no dialog runs, and it is passed
                    // unchanged to the task.
                    ushort origUA = ushort.MaxValue;
                    // On templates without UAV6, writing any attribute whose name contains
                    // "UnitAddress" opens a dialog seeded with the stored unit address, and
                    // cancelling it aborts the write. The radio is cast to BaseRadio for that
                    // lookup, so any other object type throws an InvalidCastException.
                    if (!radio.RadioNetwork._RadioTemplate.UseUAV6)
                    {
                        if (_PropertyGrid.SelectedItem.TemplateAttribute.AttributeName.Contains("UnitAddress"))
                        {
                            bOK = false;
                            frmOrigUA frm = new frmOrigUA(Convert.ToUInt16(((BaseRadio)radio).CustomizedAttribute[((BaseRadio)radio).UnitAddressKey]));
                            if (DialogResult.OK == frm.ShowDialog())
                            {
                                origUA = frm.OrigUA();
                                bOK = true;
                            }
                        }
                    }
                    if (bOK)
                    {
                        // The task carries the original address and the template attribute. The
                        // value itself is read from the object's store when the task runs, not
                        // from this call.
                        RadioTask task = new RadioTask(radio, RadioTask.TaskType.UploadAttribute, origUA);
                        task.TaskObject = _PropertyGrid.SelectedItem.TemplateAttribute;
                        this._MainForm.AddRadioTask(task);
                    }
                }
            }
        }
        private void _PropertyGrid_MouseDown(object sender, MouseEventArgs e)
        {
            // The menu is detached and Write is re-enabled on every click. The checks below then
            // decide afresh whether to attach it, so no state carries over from the previous
            // click.
            this.ContextMenuStrip = null;
            writeAttributeToolStripMenuItem.Enabled = true;
            object SelectedObject = this._MainForm._RadioNetworkPackExplorer._SelectedObject;
            if (SelectedObject is RadioNetworkObject)
            {
                if(_PropertyGrid.SelectedItem != null)
                {
                    // The menu is offered only for template-backed items that are not network
                    // level. Header items and network settings get no read or write menu.
                    if (_PropertyGrid.SelectedItem.TemplateAttribute != null && !_PropertyGrid.SelectedItem.TemplateAttribute.IsNetworkLevel)
                    {
                        this.ContextMenuStrip = contextMenuStrip;
                        // Write is greyed out for read-only or invalid items. On pico radios it is
                        // also greyed out until the radio's Updated flag is set, which matches the
                        // Enabled rule used when the pico grid is built.
                        if (_PropertyGrid.SelectedItem.ReadOnly || !_PropertyGrid.SelectedItem.Valid)
                            writeAttributeToolStripMenuItem.Enabled = false;
                        if (SelectedObject is BasePicoRadio)
                        {
                            if (!(SelectedObject as BasePicoRadio).Updated)
                                writeAttributeToolStripMenuItem.Enabled = false;
                        }
                    }
                }
            }
        }
    }
}
