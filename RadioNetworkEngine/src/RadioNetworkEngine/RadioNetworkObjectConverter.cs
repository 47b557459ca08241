/*
 * Converts single properties of network objects to and from XML, and each converter reads or
 * writes one XmlElement. Primitives and enums use a "Value" attribute, and single references store
 * a path relative to the owner in "Value". Owned collections nest full "RadioNetworkObject"
 * elements, while reference lists nest "ObjectReference" elements whose "ID" holds a relative
 * path. Both collection converters refill the collection the property already holds rather than
 * creating a new one. RadioNetworkPropertyAttribute accepts only subclasses of the abstract base
 * as its converter type.
 */
using System;



using System.Xml;

using System.ComponentModel;

using System.Globalization;





namespace DalleTro.RadioNetworkEngine

{
/// <summary> Abstract interface for converting the one object from/to XML </summary>



public abstract class RadioNetworkObjectXmlConverter
{
    /// <summary> Convert the object from XML to object </summary>

    public abstract object ConvertFromXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, PropertyDescriptor propDesc);



    /// <summary> Convert the object to XML </summary>

    public abstract void ConvertToXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, object val, PropertyDescriptor propDesc);
}



public sealed class RadioNetworkPrimitiveXmlConverter : RadioNetworkObjectXmlConverter
{
    public override object ConvertFromXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, PropertyDescriptor propDesc)
    {



        // A missing attribute gives null, which ChangeType turns into null for reference types and
        // rejects for value types.
        string strvalue = xmlElement.HasAttribute("Value") ? xmlElement.GetAttribute("Value") : null;



        // The invariant culture keeps numbers the same across locales, e.g. 1.5 is read and
        // written as "1.5" and never "1,5".
        return Convert.ChangeType(strvalue, propDesc.PropertyType,



            CultureInfo.InvariantCulture);

    }



    public override void ConvertToXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, object val, PropertyDescriptor propDesc)
    {

        XmlAttribute attr = xmlElement.OwnerDocument.CreateAttribute("Value");



        // Null is written as an empty string, so a null string property reads back as "".
        attr.Value = val == null ? "" :



            Convert.ToString(val, CultureInfo.InvariantCulture);



        xmlElement.Attributes.Append(attr);

    }
}



public sealed class RadioNetworkEnumXmlConverter : RadioNetworkObjectXmlConverter
{
    public override object ConvertFromXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, PropertyDescriptor propDesc)
    {



        string strvalue = xmlElement.HasAttribute("Value") ? xmlElement.GetAttribute("Value") : null;



        // Parses case-sensitively; a missing attribute passes null, which Enum.Parse rejects.
        return Enum.Parse(propDesc.PropertyType, strvalue, false);

    }



    public override void ConvertToXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, object val, PropertyDescriptor propDesc)
    {

        XmlAttribute attr = xmlElement.OwnerDocument.CreateAttribute("Value");



        // Writes the member name, e.g. RoleType.RemoteRole becomes "RemoteRole", which is what
        // Enum.Parse reads back.
        attr.Value = val.ToString();



        xmlElement.Attributes.Append(attr);

    }
}



public sealed class RadioNetworkObjectCollectionXmlConverter : RadioNetworkObjectXmlConverter
{
    public override object ConvertFromXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, PropertyDescriptor propDesc)
    {



        RadioNetworkObject parentObj = (RadioNetworkObject)instance;



        RadioNetworkObjectCollection coll =



            propDesc.GetValue(parentObj) as RadioNetworkObjectCollection;



        // Empties the collection the property already holds before refilling it from the child
        // elements.
        coll.Clear();



        object[] args = new object[] { parentObj.RadioNetwork };



        XmlElement[] XmlObjectElements =



            Utils.GetOnlyChildElementsByTagName(xmlElement, "RadioNetworkObject");



        foreach (XmlElement xmlObj in XmlObjectElements)
        {



            // Create builds the object from its element, and it is added to the collection before
            // Load fills in its properties.
            RadioNetworkObject obj = RadioNetworkObject.Create(parentObj.RadioNetwork, xmlObj);



            coll.Add(obj);

            obj.Load(xmlObj);

        }



        // Returns the same collection instance the property held on entry.
        return coll;

    }



    public override void ConvertToXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, object val, PropertyDescriptor propDesc)
    {



        RadioNetworkObjectCollection coll = (RadioNetworkObjectCollection)val;



        foreach (RadioNetworkObject obj in coll)
        {

            // Each object writes its own XML into this element; ConvertFromXml reads back only the
            // direct children named "RadioNetworkObject".
            obj.ToXml(xmlElement);

        }

    }
}



public sealed class RadioNetworkReferenceObjectXmlConverter : RadioNetworkObjectXmlConverter
{
    /// <summary> Convert the object from XML </summary>

    public override object ConvertFromXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, PropertyDescriptor propDesc)
    {
        object result = null;



        string xmlvalue = xmlElement.HasAttribute("Value") ? xmlElement.GetAttribute("Value") : null;



        // A missing or empty Value means no reference and yields null.
        if (xmlvalue != null && xmlvalue.Length > 0)
        {

            RadioNetworkObject org_obj = instance as RadioNetworkObject;

            result = Utils.GetRadioNetworkObjectFromRelativeRadioNetworkPath(org_obj, xmlvalue);

        }

        return result;

    }



    /// <summary> Convert the object to XML </summary>

    public override void ConvertToXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, object val, PropertyDescriptor propDesc)
    {



        RadioNetworkObject org_obj = (RadioNetworkObject)instance;



        XmlAttribute attr = xmlElement.OwnerDocument.CreateAttribute("Value");



        // Stores the target as a path relative to the owning object; null becomes an empty string,
        // which ConvertFromXml reads back as null.
        attr.Value = val == null ? "" : Utils.GetRelativeRadioNetworkPath(org_obj, (RadioNetworkObject)val);



        xmlElement.Attributes.Append(attr);

    }
}



public sealed class RadioNetworkObjectListXmlConverter : RadioNetworkObjectXmlConverter
{
    public override object ConvertFromXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, PropertyDescriptor propDesc)
    {



        RadioNetworkObject parentObj = (RadioNetworkObject)instance;



        RadioNetworkObjectCollection targetCollection =



            propDesc.GetValue(parentObj) as RadioNetworkObjectCollection;



        // Empties the held collection, then resolves each ObjectReference's ID path against the
        // owner.
        targetCollection.Clear();



        XmlElement[] XmlObjectElements =



            Utils.GetOnlyChildElementsByTagName(xmlElement, "ObjectReference");






        foreach (XmlElement xmlObj in XmlObjectElements)
        {



            RadioNetworkObject obj =



                Utils.GetRadioNetworkObjectFromRelativeRadioNetworkPath(parentObj, xmlObj.GetAttribute("ID"));



            // References that resolve to null are dropped, so the loaded list can be shorter than
            // the saved one.
            if (obj != null)
                targetCollection.Add(obj);

        }



        return targetCollection;

    }



    public override void ConvertToXml(RadioNetwork radionetwork,

        XmlElement xmlElement, object instance, object val, PropertyDescriptor propDesc)
    {



        RadioNetworkObject org_obj = (RadioNetworkObject)instance;



        RadioNetworkObjectCollection coll = val as RadioNetworkObjectCollection;



        foreach (RadioNetworkObject obj in coll)
        {



            // Writes one ObjectReference child per object, with its ID attribute holding the path
            // relative to the owner.
            XmlElement xmlTypeElement = xmlElement.OwnerDocument.CreateElement("ObjectReference");



            xmlElement.AppendChild(xmlTypeElement);



            XmlAttribute attr = xmlElement.OwnerDocument.CreateAttribute("ID");



            attr.Value = val == null ? "" : Utils.GetRelativeRadioNetworkPath(org_obj, obj);



            xmlTypeElement.Attributes.Append(attr);

        }

    }
}
}
