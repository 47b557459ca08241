using System;
using System.Collections;
using System.Reflection;
using System.Xml;
using System.ComponentModel;

namespace DalleTro.RadioNetworkEngine
{
	/// <summary>
	/// The base element of a radio network tree object.
	/// </summary>
	[Serializable]
	public abstract class RadioNetworkObject : IComparable
	{
		private const string TAG_ID = "ID";
		private const string TAG_PROPERTY = "Property";
		private const string TAG_PROPERTY_NAME = "Name";
		private const string TAG_PROPERTY_VALUE = "Value";

		private string id;
		private RadioNetwork radionetwork;
		private RadioNetworkObject parent = null;
		private RadioNetworkObjectCollection children = null;
		private object tag = null;
		protected double latitude = 51.14294907631988;
		protected double longitude = -114.07526135444641;
		private string ipAddress = string.Empty;
		private string subFolder = string.Empty;
		private bool local = false;
		private bool updated = false;

		/// <summary>
		/// All subclasses must implement a default constructor. It is used in the subclass serialization process.
		/// <P>It first creates an object using the default constructor. Then, it calls <see cref="Load">Load</see> method to load the properties
		/// from XML. Finally, the network will be updated.
		/// <P>The subclasses are suggested to set some default properties (such as <see cref="Latitude">Latitude</see>, etc.) in the default constructor.
		/// </summary>
		protected RadioNetworkObject()
		{
		}

		/// <summary>
		/// The preferred constructor. It indicates this object will be added to the tree under this <see cref="RadioNetwork">RadioNetwork</see>.
		/// </summary>
		/// <param name="radionetwork"></param>
		public RadioNetworkObject(RadioNetwork radionetwork)
		{
			this.radionetwork = radionetwork;
		}

		/// <summary>
		/// Get the identifier of this object. The ID must only have characters (a-z, A-Z), digits (0-9), '_', '(', ')', '-' and ','.
		/// <P>Note the ID should be as unique as possible inside the RadioNetworkObject tree.
		/// </summary>
		[RadioNetworkProperty]
		[Description("The identifier of this object. Note the ID should be as unique as possible inside the RadioNetworkObject tree.")]
		[Category("ID")]
		public virtual string ID
		{
			get { return id; }
			set
			{
				// The character check runs first. The sibling check applies only when Parent is
				// set, so an object with no parent yet, including one built by Create, accepts any
				// valid ID. The comparison is ordinal and case-sensitive.
				Utils.CheckValidID(value);
				if (Parent != null)
					foreach (RadioNetworkObject ro in Parent.Children)
						if (ro != this && ro.ID == value)
							throw new RadioNetworkEngineException("Duplicated ID");
				id = value;
			}
		}

		/// <summary>
		/// The <see cref="RadioNetwork">RadioNetwork</see> this radionetwork object belongs to
		/// </summary>
		[Browsable(false)]
		public RadioNetwork RadioNetwork
		{
			get { return radionetwork; }
			set { radionetwork = value; }
		}

		/// <summary>
		/// The parent of this RadioNetworkObject instance
		/// </summary>
		[Browsable(false)]
		public RadioNetworkObject Parent
		{
			get { return parent; }
		}

		/// <summary>
		/// Access the children of this RadioNetworkObject
		/// </summary>
		[Browsable(false)]
		public RadioNetworkObjectCollection Children
		{
			get
			{
				// Created on first access, so Children never returns null.
				if (children == null)
					children = new RadioNetworkObjectCollection();
				return children;
			}
		}

		//                                                          //
		//                  Serialization of object                 //
		//                                                          //

		internal class PropertyInfoWrap : IComparable
		{
			internal PropertyInfo info;
			internal int serializationPriority;
			internal PropertyInfoWrap(PropertyInfo info, int serializationPriority)
			{
				this.info = info;
				this.serializationPriority = serializationPriority;
			}
			public int CompareTo(object obj)
			{
				PropertyInfoWrap o = obj as PropertyInfoWrap;
				// The operands are reversed, so Array.Sort orders by descending priority. The cast
				// assumes obj is a PropertyInfoWrap.
				return o.serializationPriority.CompareTo(this.serializationPriority);
			}
		}	

		private RadioNetworkObjectXmlConverter GetDefaultXmlConverter(Type propertyType)
		{
			// For example, int, double and bool use the primitive converter. Decimal, DateTime and
			// other non-primitive types get null here and need a converter type named on the
			// attribute, or Load and ToXml throw.
			RadioNetworkObjectXmlConverter conv = null;
			// hard coded for certain type(s)
			if(	propertyType.IsPrimitive ||
				propertyType == typeof(string)) {
				conv = primitiveConverter;
			} else if(propertyType.IsEnum) {
				conv = enumConverter;
			} else if(propertyType == typeof(RadioNetworkObjectCollection)) {
				conv = objCollConverter;
			}
			return conv;
		}

		private RadioNetworkObjectXmlConverter GetXmlConverter(PropertyInfo info)
		{
			Type xmlConverterType = null;
			Attribute[] attributes = Attribute.GetCustomAttributes(info);
			// Only the first RadioNetworkPropertyAttribute counts. This test uses "is", so
			// attribute subclasses match here, unlike Load and ToXml, which require the exact
			// attribute type.
			foreach(Attribute att in attributes) 
				if(att is RadioNetworkPropertyAttribute) {
					RadioNetworkPropertyAttribute upa = att as RadioNetworkPropertyAttribute;
					xmlConverterType = upa.XmlConverterType;
					break;
				}

			// If user doesn't specify customized converter, use default one!
			RadioNetworkObjectXmlConverter conv = null;
			if(xmlConverterType == null)
				conv = this.GetDefaultXmlConverter(info.PropertyType);
			else
				conv = (RadioNetworkObjectXmlConverter)Activator.CreateInstance(xmlConverterType);
			return conv;
		}

		/// <summary>
		/// This method is used to load the properties from a XmlElement. In the subclass must call base's <code>Load</code> method.
		/// </summary>
		/// <param name="ele">Specify the XmlElement to load from</param>
		public virtual void Load(XmlElement ele)
		{
			// Map PropertyName to PropertyInfo
			Hashtable map = new Hashtable();
			PropertyInfo[] infos = this.GetType().GetProperties();
			ArrayList list = new ArrayList();
			foreach(PropertyInfo info in infos) {
				Attribute[] attributes = Attribute.GetCustomAttributes(info);
				foreach(Attribute att in attributes) 
					if(att.GetType() == typeof(RadioNetworkPropertyAttribute)) {
						RadioNetworkPropertyAttribute upa = att as RadioNetworkPropertyAttribute;
						PropertyInfoWrap piw = new PropertyInfoWrap(info, upa.SerializationPriority);
						list.Add(piw);
						// Hashtable.Add throws ArgumentException if two marked properties share a
						// name.
						map.Add(info.Name, piw);
						break;
					}
			}
			// Sort the properties by serializationPriority
			PropertyInfoWrap[] piws = list.ToArray(typeof(PropertyInfoWrap)) as PropertyInfoWrap[];
			// Example: priorities 3, 1, 3, 2 sort to 3, 3, 2, 1 and yield the distinct levels [3,
			// 2, 1]. Every level-3 property is set before any level-2 one, so a setter can rely on
			// higher-priority values already being present. Within one level the XML order
			// decides.
			Array.Sort(piws);
			// Collect the piw by descendent priority. i.e. the first piw has the highest priority
			int lastPriority = int.MaxValue;
			ArrayList prioritiesList = new ArrayList();
			for(int i = 0 ; i < piws.Length ; i++)
				if(piws[i].serializationPriority != lastPriority) {
					lastPriority = piws[i].serializationPriority;
					prioritiesList.Add(lastPriority);
				}
			int[] priorities = prioritiesList.ToArray(typeof(int)) as int[];
			// Deserialize properies one by one and update property
			
			// Get all the children elements
			XmlElement[] eles = Utils.GetOnlyChildElementsByTagName(ele, RadioNetworkObject.TAG_PROPERTY);
			// Each level rescans all Property elements. Elements whose Name matches no marked
			// property are ignored.
			for(int i = 0 ; i < priorities.Length ; i++) {
				foreach(XmlElement e in eles) {
					// Get the property by its name
					string propName = e.GetAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);
					PropertyInfoWrap piw = map[propName] as PropertyInfoWrap;
					// If found, do things
					if(piw != null) {
						if(piw.serializationPriority == priorities[i]) {
							PropertyInfo prop = piw.info;

							RadioNetworkObjectXmlConverter conv = this.GetXmlConverter(prop);
							object val = null;
							if(conv != null) {
								PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this);
								PropertyDescriptor descriptor = props.Find(prop.Name, false);
								val = conv.ConvertFromXml(this.RadioNetwork, e, this, descriptor);
							} else {
								throw new Exception(string.Format("Can't find XML converter for type<{0}>!", prop.PropertyType.FullName));
							}

							// A read-only property is still converted, but the value is discarded.
							if(prop.CanWrite)
								prop.SetValue(this, val, null);
						}
					}
				}
			}
			//load radio attributes
			if(this is BaseRadio)
			{
				// Saved values go in first, so the template defaults below fill only the names
				// still missing. A saved attribute whose name is no longer in the network template
				// is dropped.
				BaseRadio curRadio = this as BaseRadio;
				XmlElement[] attributeEls = Utils.GetOnlyChildElementsByTagName(ele, "Attribute");
				foreach(XmlElement el in attributeEls)
				{
					XmlElement attributeEl = el;
					if(attributeEl.HasAttribute(RadioNetworkObject.TAG_PROPERTY_NAME)
						&& attributeEl.HasAttribute(RadioNetworkObject.TAG_PROPERTY_VALUE))
					{
						string name = attributeEl.GetAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);
						string value = attributeEl.GetAttribute(RadioNetworkObject.TAG_PROPERTY_VALUE);
						//may have radio template been changed , check if attribute can be found
						bool valid = false;
						foreach(RadioAttribute ra in curRadio.RadioNetwork._RadioTemplate.RadioAttributes)
						{
							if(ra.AttributeName == name)
							{
								valid = true;
								break;
							}
						}
						if(valid) curRadio.CustomizedAttribute.Add(name,value);
					}
				}
				//to insure all existing attibutes are customized,especialy when there're updated in RadioTemplate
				foreach(RadioAttribute ra in curRadio.RadioNetwork._RadioTemplate.RadioAttributes)
				{
					// Network-level attributes are never stored per radio. An attribute disabled
					// for this radio kind gets no default.
					if(!ra.IsNetworkLevel && !curRadio.CustomizedAttribute.Contains(ra.AttributeName))
					{
						if(curRadio is MasterRadio)
						{
							if(ra.MasterDisabled)
								continue;
						}
						if(curRadio is RepeaterRadio)
						{
							if(ra.RepeaterDisabled)
								continue;
						}
						if(curRadio is RemoteRadio)
						{
							if(ra.RemoteDisabled)
								continue;
						}
						curRadio.CustomizedAttribute.Add(ra.AttributeName, ra.DefaultValue);
					}
				}
				//load keys
				Utils.GetVitalKeys(curRadio);
			}
			if(this is BasePicoRadio)
			{
				// Same steps as for BaseRadio, but without any per-kind disabling of defaults.
				BasePicoRadio curRadio = this as BasePicoRadio;
				XmlElement[] attributeEls = Utils.GetOnlyChildElementsByTagName(ele, "Attribute");
				foreach(XmlElement el in attributeEls)
				{
					XmlElement attributeEl = el;
					if(attributeEl.HasAttribute(RadioNetworkObject.TAG_PROPERTY_NAME)
						&& attributeEl.HasAttribute(RadioNetworkObject.TAG_PROPERTY_VALUE))
					{
						string name = attributeEl.GetAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);
						string value = attributeEl.GetAttribute(RadioNetworkObject.TAG_PROPERTY_VALUE);
						//may have radio template been changed , check if attribute can be found
						bool valid = false;
						foreach(RadioAttribute ra in curRadio.RadioNetwork._RadioTemplate.RadioAttributes)
						{
							if(ra.AttributeName == name)
							{
								valid = true;
								break;
							}
						}
						if(valid) curRadio.CustomizedAttribute.Add(name,value);
					}
				}
				//to insure all existing attibutes are customized,especialy when there're updated in RadioTemplate
				foreach(RadioAttribute ra in curRadio.RadioNetwork._RadioTemplate.RadioAttributes)
				{
					if(!ra.IsNetworkLevel && !curRadio.CustomizedAttribute.Contains(ra.AttributeName))
					{						
						curRadio.CustomizedAttribute.Add(ra.AttributeName, ra.DefaultValue);
					}
				}
				//load keys
				Utils.GetPicoVitalKeys(curRadio);
			}
			if(this is BaseIpRadio)
			{
                BaseIpRadio curRadio = this as BaseIpRadio;
                // The sub template must be loaded before the dynamic radios and the attributes,
                // because both validation passes below read its attribute list. The base template
                // loads with -1, and each dynamic radio loads with its own slot id.
                curRadio.SubTemplate = RadioTemplate.LoadRadioTemplate(curRadio.SubTemplateFile);
                curRadio.SubTemplate.LoadAttributes(-1);

                XmlElement[] dynradios = Utils.GetOnlyChildElementsByTagName(ele, "DynRadio");
                foreach(XmlElement radio in dynradios)
                {
                    DynamicRadio curDynRadio = new DynamicRadio();                    
                    curDynRadio.ID = radio.GetAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);
                    curDynRadio.RadioType = radio.GetAttribute("RadioType");
                    // GetAttribute returns an empty string for a missing SlotId, and
                    // Convert.ToInt32 rejects that with a FormatException.
                    curDynRadio.SlotId = Convert.ToInt32(radio.GetAttribute("SlotId"));
                    curDynRadio.MacAddress = radio.GetAttribute("MacAddress");
                    curDynRadio.SubTemplateFile = radio.GetAttribute("SubTemplateFile");
                    curDynRadio.SubTemplate = RadioTemplate.LoadRadioTemplate(curDynRadio.SubTemplateFile);
                    curDynRadio.SubTemplate.LoadAttributes(curDynRadio.SlotId);
            

                    // Dynamic radios store attribute names only. The values live in the parent's
                    // CustomizedAttributes.
                    XmlElement[] attributeEls = Utils.GetOnlyChildElementsByTagName(radio, "Attribute");
				    foreach(XmlElement el in attributeEls)
				    {
					    XmlElement attributeEl = el;
					    if(attributeEl.HasAttribute(RadioNetworkObject.TAG_PROPERTY_NAME))
					    {
						    string name = attributeEl.GetAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);						    
						    //may have radio template been changed , check if attribute can be found
						    bool valid = false;
						    foreach(RadioAttribute ra in curDynRadio.SubTemplate.RadioAttributes)
						    {
							    if(ra.AttributeName == name)
							    {
								    valid = true;
								    break;
							    }
						    }
						    if(valid) curDynRadio.AttributeNames.Add(name);
					    }
				    }
				    //to insure all existing attibutes are customized,especialy when there're updated in RadioTemplate
				    foreach(RadioAttribute ra in curDynRadio.SubTemplate.RadioAttributes)
				    {
					    // Saved names come first, then template names not yet present.
					    if(!curDynRadio.AttributeNames.Exists(delegate(string x){return x == ra.AttributeName;}))
					    {
						    curDynRadio.AttributeNames.Add(ra.AttributeName);
					    }
				    }
                    curDynRadio.Parent = curRadio;
                    curRadio.DynamicRadios.Add(curDynRadio);
                }
                // This pass must follow the DynRadio loop. A saved value is kept if its name is in
                // the base template or in any dynamic radio's template.
                XmlElement[] attributes = Utils.GetOnlyChildElementsByTagName(ele, "Attribute");
                foreach(XmlElement el in attributes)
                {
                    XmlElement attributeEl = el;
                    if(attributeEl.HasAttribute(RadioNetworkObject.TAG_PROPERTY_NAME)
                        && attributeEl.HasAttribute(RadioNetworkObject.TAG_PROPERTY_VALUE))
                    {
                        string name = attributeEl.GetAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);
                        string value = attributeEl.GetAttribute(RadioNetworkObject.TAG_PROPERTY_VALUE);
                        //may have radio template been changed , check if attribute can be found
                        bool valid = false;
                        foreach(RadioAttribute ra in curRadio.SubTemplate.RadioAttributes)
                        {
                            if(ra.AttributeName == name)
                            {
                                valid = true;
                                break;
                            }
                        }
                        if(!valid)
                        {
                            foreach(DynamicRadio dyn in curRadio.DynamicRadios)
                            {
                                DynamicRadio t = dyn;
                                foreach(RadioAttribute ra in t.SubTemplate.RadioAttributes)
                                {
                                    if(ra.AttributeName == name)
                                    {
                                        valid = true;
                                        break;
                                    }
                                }
                                if(valid)
                                {
                                    break;
                                }
                            }
                        }
                        if(valid) curRadio.CustomizedAttributes.Add(new CustomizedAttribute(name,value));
                    }
                }
                //to insure all existing attibutes are customized,especialy when there're updated in RadioTemplate
                foreach(RadioAttribute ra in curRadio.SubTemplate.RadioAttributes)
                {
                    // Base template defaults come first, then each dynamic radio's defaults in
                    // list order. When a name appears in several templates, the first entry wins,
                    // and saved values count as entries.
                    if(!curRadio.CustomizedAttributes.Exists(delegate(CustomizedAttribute x){return x.AttributeName == ra.AttributeName;}))
                    {
                        curRadio.CustomizedAttributes.Add(new CustomizedAttribute(ra.AttributeName, ra.DefaultValue));
                    }
                }

                foreach(DynamicRadio curDynRadio in curRadio.DynamicRadios)
                {
                    foreach(RadioAttribute ra in curDynRadio.SubTemplate.RadioAttributes)
                    {
                        if(!curRadio.CustomizedAttributes.Exists(delegate(CustomizedAttribute x){return x.AttributeName == ra.AttributeName;}))
                        {
                            curRadio.CustomizedAttributes.Add(new CustomizedAttribute(ra.AttributeName, ra.DefaultValue));
                        }
                    }
                }
                    
                // A sub template with Id 0 marks the radio inaccessible. Nothing here sets it back
                // to true.
                if(curRadio.SubTemplate.Id == 0)
                curRadio.Accessible = false;
            }
		}

		/// <summary>
		/// Create a RadioNetworkObject instance based on the specified <code>XmlElement</code>. The XmlElement
		/// must be the root element of a subclass of RadioNetworkObject happen to be in an element as
		/// <code>&lt;RadioNetworkObject type="your.RadioNetworkObject.Subclass"&gt;your.RadioNetworkObject.Subclass's properties in element&lt;/RadioNetworkObject&gt;</code> with the namespace
		/// of this class.
		/// </summary>
		/// <param name="radionetwork">The RadioNetwork this Radionetworkbject belongs to</param>
		/// <param name="curRadioNetworkObjectEle">The serialized XmlElement of a subclass of RadioNetworkObject</param>
		/// <returns>A RadioNetworkObject instance</returns>
		/// <exception cref="RadioNetworkEngineException">Thrown if the subclass type can't be found</exception>
		public static RadioNetworkObject Create(RadioNetwork radionetwork, XmlElement curRadioNetworkObjectEle)
		{
			// Deserialize Instance type
			string subClassTypeStr = curRadioNetworkObjectEle.GetAttribute("Type");
			// The Type attribute holds the FullName that ToXml writes.
			Type subClassType = RadioNetworkObjectCache.GetType(subClassTypeStr);
			if(subClassType == null) {
				throw new RadioNetworkEngineException(string.Format("Unknown type {0} in RadioNetwork", subClassTypeStr));
			}
			// This needs a public parameterless constructor. Only RadioNetwork is set; Parent and
			// all properties stay at their defaults until Load is called, as Clone does.
			RadioNetworkObject obj = Activator.CreateInstance(subClassType) as RadioNetworkObject;
            obj.RadioNetwork = radionetwork;
			return obj;
		}

		/// <summary>
		/// This method provides a cloning feature. It will create a new RadioNetworkObject based on the current object's configuration. By the way, all the properties
		/// annotated as <code>RadioNetworkProperty</code> will be cloned.
		/// </summary>
		/// <returns>The cloned RadioNetworkObject</returns>
		public RadioNetworkObject Clone(RadioNetwork radionetwork)
		{
			// The copy round-trips through a throwaway document, so only what ToXml writes
			// survives: marked properties, attributes and dynamic radios. Parent, Tag, Local and
			// Updated are not carried over.
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("RadioNetworkObject");
			document.AppendChild(root);
			
			// ToXml appends its element under root and returns it; that returned element is what
			// Create and Load read.
			XmlElement e = this.ToXml(root);

			RadioNetworkObject obj = Create(radionetwork, e);
			
			obj.Load(e);
			return obj;
		}

		/// <summary>
		/// <P>Convert the RadioNetworkObject to a XmlElement serialized element.</P>
		/// <P>In this base implementation, this method serializes all of the existing properties in subclasses with the <code>RadioNetworkProperty</code>.</P>
		/// <P>A serialized element looks like:</P>
		/// <P><code>
		/// &lt;RadioNetworkObject Type="whole.class.Name"&gt;<br>
		/// &nbsp;&nbsp;&nbsp;&nbsp;&lt;Property Name="PropertyName"&gt;<br>
		/// &nbsp;&nbsp;&nbsp;&nbsp;Serialized value goes here...<br>
		/// &nbsp;&nbsp;&nbsp;&nbsp;&lt;/Property&gt;<br>
		/// &nbsp;&nbsp;&nbsp;&nbsp;<br>
		/// &lt;/RadioNetworkObject&gt;
		/// </code></P>
		/// <P>The example above assume the name of the subclass is "whole.class.Name" and it has the property annotated as <code>RadioNetworkProperty</code> named "PropertyName"</P>
		/// <P>As a summary, this method will convert the object to XML and save that XML to the
		/// sent XML element.  This is also called serialization.</P>
		/// </summary>
		/// <param name="parentElement">The parent XmlElement to which the new serialized element will be attached.</param>
		/// <returns>The serialized XmlElement of this RadioNetworkObject</returns>
		public virtual XmlElement ToXml(XmlElement parentElement)
		{
			XmlElement retVal = parentElement.OwnerDocument.CreateElement("RadioNetworkObject");
			// The element is attached before it is filled, so the caller's document already
			// contains it when this returns.
			parentElement.AppendChild(retVal);

			// For Radionetwork object, the Type attribute is needed.
			XmlAttribute type = parentElement.OwnerDocument.CreateAttribute("Type");
			// Create resolves this FullName back to a type.
			type.Value = this.GetType().FullName;
			retVal.Attributes.Append(type);

			PropertyInfo[] infos = this.GetType().GetProperties();
			foreach(PropertyInfo info in infos) {
				Attribute[] attributes = Attribute.GetCustomAttributes(info);
				foreach(Attribute att in attributes) 
					if(att.GetType() == typeof(RadioNetworkPropertyAttribute)) {
						RadioNetworkObjectXmlConverter conv = this.GetXmlConverter(info);
						if(conv != null) {
							PropertyDescriptorCollection props = TypeDescriptor.GetProperties(this);
							PropertyDescriptor descriptor = props.Find(info.Name, false);
							XmlElement prop = parentElement.OwnerDocument.CreateElement(RadioNetworkObject.TAG_PROPERTY);
							XmlAttribute name = parentElement.OwnerDocument.CreateAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);
							// The descriptor was found by the exact property name, so this matches
							// the key Load builds from PropertyInfo.Name.
							name.Value = descriptor.Name;
							prop.Attributes.Append(name);
							conv.ConvertToXml(this.RadioNetwork, prop, this, info.GetValue(this, null), descriptor);
							retVal.AppendChild(prop);
						} else {
							throw new Exception(string.Format("Can't find XML converter for type<{0}>!", info.PropertyType.FullName));
						}
						break;
					}
			}

			// Attribute elements follow the Property elements. Load finds them by tag name, not by
			// position.
			if(this is BaseRadio) {
				BaseRadio curRadio = this as BaseRadio;
				for(int i = 0; i < curRadio.CustomizedAttribute.Count; i++)
				{					
					XmlElement attributeEl = parentElement.OwnerDocument.CreateElement("Attribute");
					XmlAttribute nameAttri = parentElement.OwnerDocument.CreateAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);
					// Name and value pairs are written in the collection's index order.
					nameAttri.Value = curRadio.CustomizedAttribute.GetKey(i) as string;
					attributeEl.Attributes.Append(nameAttri);				
					XmlAttribute valueAttri = parentElement.OwnerDocument.CreateAttribute(RadioNetworkObject.TAG_PROPERTY_VALUE);
					valueAttri.Value = curRadio.CustomizedAttribute.GetByIndex(i) as string;
					attributeEl.Attributes.Append(valueAttri);				
					retVal.AppendChild(attributeEl);
				}
			}
			if(this is BasePicoRadio) {
				BasePicoRadio curRadio = this as BasePicoRadio;
				for(int i = 0; i < curRadio.CustomizedAttribute.Count; i++)
				{					
					XmlElement attributeEl = parentElement.OwnerDocument.CreateElement("Attribute");
					XmlAttribute nameAttri = parentElement.OwnerDocument.CreateAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);
					nameAttri.Value = curRadio.CustomizedAttribute.GetKey(i) as string;
					attributeEl.Attributes.Append(nameAttri);				
					XmlAttribute valueAttri = parentElement.OwnerDocument.CreateAttribute(RadioNetworkObject.TAG_PROPERTY_VALUE);
					valueAttri.Value = curRadio.CustomizedAttribute.GetByIndex(i) as string;
					attributeEl.Attributes.Append(valueAttri);				
					retVal.AppendChild(attributeEl);
				}
			}
			if(this is BaseIpRadio) {
				BaseIpRadio curRadio = this as BaseIpRadio;
				for(int i = 0; i < curRadio.CustomizedAttributes.Count; i++)
				{					
					CustomizedAttribute ca = curRadio.CustomizedAttributes[i];
					XmlElement attributeEl = parentElement.OwnerDocument.CreateElement("Attribute");
					XmlAttribute nameAttri = parentElement.OwnerDocument.CreateAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);
					nameAttri.Value = ca.AttributeName;
					attributeEl.Attributes.Append(nameAttri);				
					XmlAttribute valueAttri = parentElement.OwnerDocument.CreateAttribute(RadioNetworkObject.TAG_PROPERTY_VALUE);
					valueAttri.Value = ca.Value;
					attributeEl.Attributes.Append(valueAttri);				
					retVal.AppendChild(attributeEl);
				}
                //childradio
                for(int i = 0; i < curRadio.DynamicRadios.Count; i++)
                {
                    DynamicRadio curDynRadio = curRadio.DynamicRadios[i];                    
                    XmlElement radioEl = parentElement.OwnerDocument.CreateElement("DynRadio");
                    XmlAttribute nameAttri = parentElement.OwnerDocument.CreateAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);
                    nameAttri.Value = curDynRadio.ID;
                    radioEl.Attributes.Append(nameAttri);
                    XmlAttribute radioTypeAttri = parentElement.OwnerDocument.CreateAttribute("RadioType");
                    radioTypeAttri.Value = curDynRadio.RadioType;
                    radioEl.Attributes.Append(radioTypeAttri);
                    XmlAttribute slotIdAttri = parentElement.OwnerDocument.CreateAttribute("SlotId");
                    slotIdAttri.Value = curDynRadio.SlotId.ToString();
                    radioEl.Attributes.Append(slotIdAttri);
                    XmlAttribute macAddressAttri = parentElement.OwnerDocument.CreateAttribute("MacAddress");
                    macAddressAttri.Value = curDynRadio.MacAddress;
                    radioEl.Attributes.Append(macAddressAttri);
                    XmlAttribute subTemplateFileAttri = parentElement.OwnerDocument.CreateAttribute("SubTemplateFile");
                    subTemplateFileAttri.Value = curDynRadio.SubTemplateFile;
                    radioEl.Attributes.Append(subTemplateFileAttri);
                    // Only names are written for dynamic radio attributes, which matches the
                    // name-only check in Load.
                    for(int j = 0; j < curDynRadio.AttributeNames.Count; j++)
                    {
                        XmlElement attributeEl = parentElement.OwnerDocument.CreateElement("Attribute");
                        XmlAttribute atriNameAttri = parentElement.OwnerDocument.CreateAttribute(RadioNetworkObject.TAG_PROPERTY_NAME);
                        atriNameAttri.Value = curDynRadio.AttributeNames[j];
                        attributeEl.Attributes.Append(atriNameAttri);				
                        radioEl.AppendChild(attributeEl);
                    }
                    retVal.AppendChild(radioEl);
                }
			}
			return retVal;
		}
		
		//----------------------------------------------
		//               User roperties     
		//----------------------------------------------

		/// <summary>
		/// The tag object that allows application to store any extra information. This property is used together with the <code>RadioNetworkObjectEventArgs</code>
		/// when there is a RadioNetworkListener. In the listener, the application can get the tag object via the parameter of the event.
		/// </summary>
		[Browsable(false)]
		public object Tag
		{
			get { return tag; }
			set { tag = value; }
		}

		/// <summary>
		/// This method returns the ID of this RadioNetworkObject.
		/// </summary>
		/// <returns>ID of this RadioNetworkObject</returns>
		public override string ToString()
		{
			// Format yields an empty string when ID is null.
			return string.Format("{0}", this.ID);
		}

		/// <summary>
		/// Set the parent of this Radionetworkbject
		/// </summary>
		public void SetParent(RadioNetworkObject parent)
		{
			// Sets only this reference. It does not add this object to parent.Children, and it
			// does not recheck the ID against new siblings.
			this.parent = parent;
		}

		/// <summary>
		/// Check wether this node is a local node or an importd node
		/// </summary>
		public bool Local
		{
			get {return this.local;}
			set {this.local = value;}
		}
		/// <summary>
		/// Has this node been updated (saved)
		/// </summary>
		public bool Updated
		{
			get {return this.updated;}
			set {this.updated = value;}
		}
		
		//----------------------------------------------
		//               Public roperties     
		//----------------------------------------------

		/// <summary>
		/// The latitude of this object. This property stores the latitude that
		/// was assigned to this object on a map.
		/// </summary>
		public virtual double Latitude
		{
			get { return latitude; }
			set { latitude = value; }
		}

		/// <summary>
		/// The longitude of this object. This property stores the longitude that
		/// was assigned to this object on a map.
		/// </summary>
		public virtual double Longitude
		{
			get { return longitude; }
			set { longitude = value; }
		}

		/// <summary>
		/// The IP address of this RadioNetworkObject.
		/// </summary>
		public virtual string IpAddress
		{
			get { return ipAddress; }
			set { ipAddress = value; }
		}

		/// <summary>
		/// The subfolder for this object to store objects. This is useful when we want to organize the children in a structured way.
		/// </summary>
		public virtual string SubFolder
		{
			get { return subFolder; }
			set { subFolder = value; }
		}

		public static Random _randomGen = new Random();

        /// <summary>
        /// The same default converter instances serve every object and every property.
        /// </summary>
        private static RadioNetworkPrimitiveXmlConverter primitiveConverter = new RadioNetworkPrimitiveXmlConverter();
        private static RadioNetworkEnumXmlConverter enumConverter = new RadioNetworkEnumXmlConverter();
        private static RadioNetworkObjectCollectionXmlConverter objCollConverter = new RadioNetworkObjectCollectionXmlConverter();
		/// <summary>
		/// implement IComparable
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(object obj)
		{
			// Orders by ID using the culture-sensitive String.CompareTo. This object's ID must not
			// be null.
			RadioNetworkObject t = obj as RadioNetworkObject;
			if(t != null)
				return this.ID.CompareTo(t.ID);
			else
				throw new ArgumentException("Object is not a RadioNetworkObject");
		}

	}
}
